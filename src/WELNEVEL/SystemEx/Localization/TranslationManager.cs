using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Keeps the translation providers by resource and the current language.
    /// Used through Singleton&lt;TranslationManager&gt;.Instance.
    /// </summary>
    public class TranslationManager
    {
        #region Private fields

        private readonly Dictionary<string, ITranslationProvider> _providers = new Dictionary<string, ITranslationProvider>();

        #endregion Private fields

        #region Language

        /// <summary>
        /// Raised when CurrentLanguage is set to another culture.
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// The language of the translations: the current thread's UI culture.
        /// </summary>
        public CultureInfo CurrentLanguage
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (!value.Equals(Thread.CurrentThread.CurrentUICulture))
                {
                    Thread.CurrentThread.CurrentUICulture = value;
                    EventHandler languageChanged = LanguageChanged;
                    if (languageChanged != null)
                    {
                        languageChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion Language

        #region Providers

        /// <summary>
        /// Registers the provider under the resource key; a later one replaces the earlier.
        /// </summary>
        /// <param name="resource">Resource key.</param>
        /// <param name="provider">Translation provider.</param>
        public void AddTranslationProvider(string resource, ITranslationProvider provider)
        {
            _providers[resource] = provider;
        }

        /// <summary>
        /// Removes the provider registered under the resource key.
        /// </summary>
        /// <param name="resource">Resource key.</param>
        public void RemoveTranslationProvider(string resource)
        {
            _providers.Remove(resource);
        }

        /// <summary>
        /// Find and return localised value for a given key.
        /// </summary>
        /// <param name="key">String key.</param>
        /// <param name="resource">Resource key.</param>
        /// <returns>The provider's text, or the key itself when there is none.</returns>
        public object Translate(string key, string resource)
        {
            ITranslationProvider provider;
            if (_providers.TryGetValue(resource, out provider))
            {
                object value = provider.Translate(key);
                if (value != null)
                {
                    return value;
                }
            }
            return key;
        }

        #endregion Providers
    }
}
