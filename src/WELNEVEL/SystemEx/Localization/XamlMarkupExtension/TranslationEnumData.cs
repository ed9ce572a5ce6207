using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace WELNEVEL.SystemEx.Localization.XamlMarkupExtension
{
    /// <summary>
    /// Convert Enum and translations how ItemControl.
    /// </summary>
    public class TranslationEnumData : Disposable, IWeakEventListener, INotifyPropertyChanged
    {
        #region Private field

        /// <summary>
        /// Null here makes Value throw on read; the constructor does not check it.
        /// </summary>
        private Type _type;

        #endregion Private field

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationEnumData"/> class.
        /// </summary>
        /// <param name="type">Enum type.</param>
        public TranslationEnumData(Type type)
        {
            this._type = type;
            // The weak event manager lets the TranslationManager singleton notify this object
            // without keeping it alive; Dispose removes the registration.
            LanguageChangedEventManager.AddListener(Singleton<TranslationManager>.Instance, this);
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Get translation values list.
        /// </summary>
        public object Value
        {
            get
            {
                if (_type == null) 
                    throw new InvalidOperationException("Enum Type cannot be null");

                // GetNames and GetValues return members in the same order, so slot i matches
                // Enum.GetValues(_type) at i. LocalizedEnumComboBox relies on this to map
                // SelectedIndex back to a value.
                string[] array = new string[Enum.GetValues(this._type).Length];
                for (int i = 0; i < Enum.GetValues(_type).Length; i++)
                {
                    string name = Enum.GetNames(_type).GetValue(i).ToString();
                    FieldInfo field = _type.GetField(name);
                    // If no field is found, the slot stays null.
                    if (field != null)
                    {
                        LocalizedDescriptionAttribute[] result = (LocalizedDescriptionAttribute[])field.GetCustomAttributes(
                            typeof(LocalizedDescriptionAttribute), false);

                        // Falls back to the member name when the attribute is absent or its
                        // Description is null or empty.
                        if (result.Length > 0 && !string.IsNullOrEmpty(result[0].Description))
                            array[i] = result[0].Description;
                        else 
                            array[i] = name;
                    }

                }

                // The array is rebuilt on every read, so raising PropertyChanged for Value is
                // enough to refresh bindings.
                return array;
            }
        }

        #endregion Public properties

        #region Dispose

        /// <summary>
        /// Release all resource.
        /// </summary>
        /// <param name="disposing">Is disposing?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only explicit disposal unregisters; the weak registration does not keep this
                // object alive either way.
                LanguageChangedEventManager.RemoveListener(Singleton<TranslationManager>.Instance, this);
            }
        }

        #endregion Dispose

        #region IWeakEventListener

        /// <summary>
        /// IWeakEventListener.ReceiveWeakEvent
        /// </summary>
        /// <param name="managerType">Type of manager.</param>
        /// <param name="sender">Object that send evet.</param>
        /// <param name="e">Event.</param>
        /// <returns>Return fasle if event not processed, other wise - true.</returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only handle the Language Changed event
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                // True tells the weak event manager that the event was handled.
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion IWeakEventListener

        #region INotifyPropertyChanged

        /// <summary>
        ///  INotifyPropertyChanged.PropertyChangedEvent
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged

        #region Language changed

        /// <summary> 
        /// This method is called when the language changes.
        /// </summary>
        /// <param name="sender"> Object that send evet. </param>
        /// <param name="e"> Event.</param>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
            {
                // The name must match the Value property, which the bindings in this library use
                // as their path.
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        #endregion Language changed
    }
}
