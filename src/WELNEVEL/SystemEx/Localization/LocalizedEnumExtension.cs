using System;
using System.Windows.Data;
using System.Windows.Markup;
using WELNEVEL.SystemEx.Localization.XamlMarkupExtension;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Alternative to local ObjectDataProvider for Enum with transalations.
    /// </summary>
    public class LocalizedEnumExtension : MarkupExtension
    {
        #region Private field

        /// <summary>
        /// Set by the constructor or through Type; null makes the source's Value throw when read.
        /// </summary>
        private Type _type;

        #endregion Private field

        #region Public property

        /// <summary>
       /// Enum type.
       /// </summary>
        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion Public property

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedEnumExtension"/> class.
        /// </summary>
        /// <param name="type">Enum type.</param>
        public LocalizedEnumExtension(Type type)
        {
            _type = type;
        }

        #endregion Constructors

        /// <summary>
        /// MarkupExtension.ProvideValue
        /// </summary>
        /// <param name="serviceProvider">Casted type.</param>
        /// <returns>Value that was obtained.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each use creates its own TranslationEnumData, so every target gets a list that
            // refreshes on language change. The Binding's ProvideValue returns the expression for
            // the target property.
            return new Binding("Value") { Source = new TranslationEnumData(_type) }.ProvideValue(serviceProvider);
        }
    }
}
