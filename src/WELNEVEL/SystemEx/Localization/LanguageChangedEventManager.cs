using System;
using System.Windows;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Weak event manager for TranslationManager.LanguageChanged, so listeners are not kept alive.
    /// </summary>
    public class LanguageChangedEventManager : WeakEventManager
    {
        /// <summary>
        /// The one manager, kept here rather than through GetCurrentManager/SetCurrentManager.
        /// </summary>
        private static readonly LanguageChangedEventManager _manager = new LanguageChangedEventManager();

        /// <summary>
        /// Adds a listener for the source's LanguageChanged event.
        /// </summary>
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            _manager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Removes a listener for the source's LanguageChanged event.
        /// </summary>
        public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        {
            _manager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// WeakEventManager.StartListening
        /// </summary>
        protected override void StartListening(object source)
        {
            ((TranslationManager)source).LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// WeakEventManager.StopListening
        /// </summary>
        protected override void StopListening(object source)
        {
            ((TranslationManager)source).LanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }
    }
}
