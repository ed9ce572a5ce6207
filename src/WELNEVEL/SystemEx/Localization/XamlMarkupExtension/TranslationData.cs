using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WELNEVEL.SystemEx.Localization.XamlMarkupExtension
{
    /// <summary>
    /// TranslationData class to support binding.
    /// </summary>
    public class TranslationData : Disposable, IWeakEventListener, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Translation string key</param>
        /// <param name="resourceID">Translation categorization string key</param>
        public TranslationData(string key, string resourceID)
        {

            // The fixed key is wrapped in a delegate; Value calls the key delegate on every read,
            // so a dynamic key can change between reads.
            _getLocalizationKey = new DynamicLocalizationKey(() => key);
            _resourceID = resourceID;
            // Registers as a weak-event listener on the TranslationManager singleton, and stays
            // registered until Dispose(true) runs.
            LanguageChangedEventManager.AddListener(Singleton<TranslationManager>.Instance, this);
        }

        private string _prefix = null;
        private string _suffix = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Translation key as delegate</param>
        /// <param name="resourceID">Translation categorization string key</param>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        public TranslationData(DynamicLocalizationKey key, string resourceID, string prefix, string suffix )
        {
            _getLocalizationKey = key;
            _resourceID = resourceID;
            _prefix = prefix;
            _suffix = suffix;
            LanguageChangedEventManager.AddListener(Singleton<TranslationManager>.Instance, this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Translation key as delegate</param>
        /// <param name="translator">Translator class holding the translations</param>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        public TranslationData(DynamicLocalizationKey key, Type translator, string prefix, string suffix)
        {
            _getLocalizationKey = key;
            // The resource ID is taken from the Resource of the translator that TranslatorFactory
            // creates for the given type.
            _resourceID = TranslatorFactory.CreateTranslator(translator).Resource;
            _prefix = prefix;
            _suffix = suffix;
            LanguageChangedEventManager.AddListener(Singleton<TranslationManager>.Instance, this);
        }

        public TranslationData(DynamicLocalizationKey key, Type translator) : this(key, translator, null, null) { }


        /// <summary>
        /// This property binds to the TextBlock
        /// Calls the specific Translation Resources, which has the
        /// translation key, and the resourceID 
        /// and also current language to display the translation.
        /// </summary>
        public object Value
        {
            get
            {
                // Translates on every read using the current language, and a null or empty prefix
                // or suffix is left out. For example, "(" + "Open" + ")" gives "(Open)".
                return (string.IsNullOrEmpty(_prefix) ? string.Empty : _prefix) + Singleton<TranslationManager>.Instance.Translate(_getLocalizationKey(), _resourceID) + (string.IsNullOrEmpty(_suffix) ? string.Empty : _suffix); 
            }
        }


        /// <summary>
        /// For disposing the event from memory,
        /// provided by LanguageDispatcher
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //To un subscribe the event listening.
            if (disposing)
            {
                // Only the explicit dispose path removes the listener.
                LanguageChangedEventManager.RemoveListener(Singleton<TranslationManager>.Instance, this);
            }
        }


        /// <summary>
        /// Snippet for receiving the correct event from listenening
        /// LanguageDispatcher.
        /// To check whether the event is LanguageChanegdEventManager,
        /// if it's true, the OnLanguageChanged method will be fired.
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning false tells the event manager that this listener did not handle the event.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// INotifyPropertyChanged member raised whenever 
        /// the language is changing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnLanguageChanged event will provide the notification, when ever 
        /// the language changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // The local copy keeps the delegate from becoming null if the last handler is removed
            // between the check and the call.
            PropertyChangedEventHandler PropertyChanged = this.PropertyChanged;
            if (PropertyChanged != null)
            {
                // "Value" must match the property name, or bindings to it will not refresh.
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }


        DynamicLocalizationKey _getLocalizationKey = null;
        string _resourceID = string.Empty;
    }
}
