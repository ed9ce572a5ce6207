/*
 * Tests localisation through the shared Singleton<TranslationManager>, with TestTranslator handing
 * TestProvider to its base. The tests check translation by key and by enum, fallback to the key,
 * the once-per-change LanguageChanged event, translator type checks, and the Value of
 * TranslationData and TranslationEnumData. Because the manager and the thread UI culture are
 * shared, InLanguage restores the earlier language in a finally block, and a removed provider is
 * put back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using WELNEVEL.SystemEx.Localization;
using WELNEVEL.SystemEx.Localization.XamlMarkupExtension;
using Xunit;

namespace WELNEVEL.SystemEx.Tests.Localization
{
    public class TestProvider : ITranslationProvider
    {
        public object Translate(string key)
        {
            // Outside German only "Sea" has a text. Null tells the manager to fall back to the
            // key.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "de")
                return key == "Sea" ? "At sea" : null;
            switch (key)
            {
                case "Hello": return "Hallo";
                case "Monday": return "Montag";
                case "Sea": return "Auf See";
                default: return null;
            }
        }
    }

    public class TestTranslator : ATranslator<TestTranslator>
    {
        private readonly ITranslationProvider _provider = new TestProvider();

        public override ITranslationProvider Provider
        {
            get { return _provider; }
        }
    }

    public enum TestState
    {
        [LocalizedDescription("Sea", typeof(TestTranslator))]
        Sea,
        Dock
    }

    public class LocalizationTests
    {
        /// <summary>
        /// Removing the provider under this key makes TestTranslator fall back to keys, so this is
        /// the resource TestTranslator is registered under.
        /// </summary>
        private const string Resource = "WELNEVEL.SystemEx.Tests.Localization";
        private static readonly CultureInfo German = new CultureInfo("de-DE");
        private static readonly CultureInfo English = new CultureInfo("en-US");

        private static TranslationManager Manager
        {
            get { return Singleton<TranslationManager>.Instance; }
        }

        private static void InLanguage(CultureInfo language, Action action)
        {
            CultureInfo original = Manager.CurrentLanguage;
            try
            {
                Manager.CurrentLanguage = language;
                action();
            }
            finally
            {
                // Restored even when an assertion fails, so later tests see the language they
                // started with.
                Manager.CurrentLanguage = original;
            }
        }

        [Fact]
        public void TranslatorLocalisesThroughManager()
        {
            InLanguage(German, () =>
            {
                Assert.Equal("Hallo", TestTranslator.Localise("Hello"));
                Assert.Equal("Montag", TestTranslator.Localise(DayOfWeek.Monday));
                Assert.Equal("Unknown", TestTranslator.Localise("Unknown"));
                // A resource with no provider gives back the key.
                Assert.Equal("Hello", Manager.Translate("Hello", "No.Such.Resource"));

                Manager.RemoveTranslationProvider(Resource);
                try
                {
                    Assert.Equal("Hello", TestTranslator.Localise("Hello"));
                }
                finally
                {
                    // Re-registers the provider of the TestTranslator singleton so that later
                    // tests translate again.
                    Manager.AddTranslationProvider(Resource, Singleton<TestTranslator>.Instance.Provider);
                }
                Assert.Equal("Hallo", TestTranslator.Localise("Hello"));
            });
        }

        [Fact]
        public void LanguageChangedOncePerChange()
        {
            int raised = 0;
            EventHandler handler = (sender, e) => raised++;
            InLanguage(English, () =>
            {
                Manager.LanguageChanged += handler;
                try
                {
                    Manager.CurrentLanguage = German;
                    // A new de-DE culture compares equal to the current one, so no event is
                    // raised. Only the two real changes count, giving 2.
                    Manager.CurrentLanguage = new CultureInfo("de-DE");
                    Assert.Equal(German, CultureInfo.CurrentUICulture);
                    Manager.CurrentLanguage = English;
                }
                finally
                {
                    // Removed before InLanguage restores the original language, so that change is
                    // not counted.
                    Manager.LanguageChanged -= handler;
                }
            });
            Assert.Equal(2, raised);
        }

        [Fact]
        public void TranslatorFactoryRejectsBadTypes()
        {
            DynamicLocalizationKey key = () => "Hello";
            Assert.Equal("translator", Assert.Throws<ArgumentNullException>(() => new TranslationData(key, (Type)null)).ParamName);
            // A null type and a type that is not a translator, such as string, are both expected
            // to fail on the translator parameter.
            Assert.Equal("translator", Assert.Throws<ArgumentException>(() => new TranslationData(key, typeof(string))).ParamName);
        }

        [Fact]
        public void TranslationDataValue()
        {
            string key = "Hello";
            // The key is read through the delegate at each Value read, so changing key below
            // changes the text. "(" and ")" wrap the result.
            using (var data = new TranslationData(() => key, typeof(TestTranslator), "(", ")"))
            using (var plain = new TranslationData("Hello", Resource))
            {
                InLanguage(German, () =>
                {
                    Assert.Equal("(Hallo)", data.Value);
                    Assert.Equal("Hallo", plain.Value);
                    key = "Monday";
                    Assert.Equal("(Montag)", data.Value);
                });
                // Back in the earlier language, which is expected not to be German, Hello has no
                // text and the key is returned.
                Assert.Equal("Hello", plain.Value);

                var changed = new List<string>();
                data.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                // Only an event from LanguageChangedEventManager is accepted: it returns true and
                // raises PropertyChanged for Value. Any other manager type returns false and
                // raises nothing.
                Assert.False(data.ReceiveWeakEvent(typeof(PropertyChangedEventManager), Manager, EventArgs.Empty));
                Assert.Empty(changed);
                Assert.True(data.ReceiveWeakEvent(typeof(LanguageChangedEventManager), Manager, EventArgs.Empty));
                Assert.Equal(new[] { "Value" }, changed);
            }
        }

        [Fact]
        public void TranslationEnumDataValue()
        {
            using (var data = new TranslationEnumData(typeof(TestState)))
            {
                // Members come out in declaration order. Dock has no attribute and keeps its own
                // name.
                InLanguage(English, () => Assert.Equal(new[] { "At sea", "Dock" }, (string[])data.Value));
                InLanguage(German, () => Assert.Equal(new[] { "Auf See", "Dock" }, (string[])data.Value));

                string changed = null;
                data.PropertyChanged += (sender, e) => changed = e.PropertyName;
                Assert.True(data.ReceiveWeakEvent(typeof(LanguageChangedEventManager), Manager, EventArgs.Empty));
                Assert.Equal("Value", changed);
            }
        }
    }
}
