/*
 * Converts two NMEA positions to coordinates and prints them in degrees, minutes and seconds, with
 * the distance and bearing between them. It then prints a greeting, a day name and the ShipState
 * descriptions in English and then in German. DictionaryProvider holds the texts by two-letter
 * language name, and ExampleTranslator hands that provider to its base. Setting
 * TranslationManager.CurrentLanguage changes the thread's UI culture, which the provider reads, so
 * the same calls give different texts in each pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WELNEVEL.SystemEx;
using WELNEVEL.SystemEx.Extension.NMEAExtensions;
using WELNEVEL.SystemEx.Localization;
using WELNEVEL.SystemEx.Localization.XamlMarkupExtension;

namespace Example
{
    /// <summary>
    /// Texts of the example, by language and key.
    /// </summary>
    public class DictionaryProvider : ITranslationProvider
    {
        /// <summary>
        /// The outer key is the two-letter ISO language name, and the inner key is the translation
        /// key.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Texts = new Dictionary<string, Dictionary<string, string>>
        {
            { "en", new Dictionary<string, string> { { "Hello", "Hello" }, { "Monday", "Monday" }, { "Sea", "At sea" }, { "Port", "In port" } } },
            { "de", new Dictionary<string, string> { { "Hello", "Hallo" }, { "Monday", "Montag" }, { "Sea", "Auf See" }, { "Port", "Im Hafen" } } }
        };

        public object Translate(string key)
        {
            Dictionary<string, string> texts;
            string text;
            // "en-GB" and "de-DE" reduce to "en" and "de". Any other language, or a key missing
            // from its table, falls through to null.
            if (Texts.TryGetValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out texts) && texts.TryGetValue(key, out text))
                return text;
            // Null means there is no text, so TranslationManager.Translate gives back the key
            // itself.
            return null;
        }
    }

    public class ExampleTranslator : ATranslator<ExampleTranslator>
    {
        private readonly ITranslationProvider _provider = new DictionaryProvider();

        public override ITranslationProvider Provider
        {
            get { return _provider; }
        }
    }

    public enum ShipState
    {
        [LocalizedDescription("Sea", typeof(ExampleTranslator))]
        Sea,
        [LocalizedDescription("Port", typeof(ExampleTranslator))]
        Port,
        Dock
    }

    public static class Program
    {
        public static void Main()
        {
            // Two NMEA positions, as in a $GPGLL sentence.
            var from = new Coordinate("00959.5000".PositionToDecimalDegrees("E"), "5332.5000".PositionToDecimalDegrees("N"));
            // Worked example: "01007.2500" is 10 degrees and 7.25 minutes, so 10 + 7.25/60 ≈
            // 10.1208 east. The char overload reads the direction the same way as the string
            // overload above.
            var to = new Coordinate("01007.2500".PositionToDecimalDegrees('E'), "5419.7500".PositionToDecimalDegrees('N'));
            Console.WriteLine("From {0}", from.ToString("DMS", CultureInfo.InvariantCulture));
            Console.WriteLine("To   {0}", to.ToString("DMS", CultureInfo.InvariantCulture));
            // The distance is in metres, and F0 rounds it to whole metres.
            Console.WriteLine("Distance: {0} m", from.Distance(to).ToString("F0", CultureInfo.InvariantCulture));
            Console.WriteLine("Bearing:  {0}°", from.Bearing(to).ToString("F1", CultureInfo.InvariantCulture));

            TranslationManager manager = Singleton<TranslationManager>.Instance;
            var states = new TranslationEnumData(typeof(ShipState));
            foreach (string language in new[] { "en-GB", "de-DE" })
            {
                manager.CurrentLanguage = new CultureInfo(language);
                Console.WriteLine("[{0}] {1}, {2}; {3}", language, ExampleTranslator.Localise("Hello"),
                    ExampleTranslator.Localise(DayOfWeek.Monday), string.Join(", ", (string[])states.Value));
            }
            states.Dispose();
        }
    }
}
