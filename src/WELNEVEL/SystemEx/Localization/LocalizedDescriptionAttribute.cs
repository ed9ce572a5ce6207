using System;
using System.ComponentModel;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Description of an enum member, translated by the given translator in the current language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _key;
        private readonly Type _translator;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="key">Translation key.</param>
        /// <param name="translator">Translator type, implementing ITranslator.</param>
        public LocalizedDescriptionAttribute(string key, Type translator)
        {
            _key = key;
            _translator = translator;
        }

        /// <summary>
        /// The key translated at each read.
        /// </summary>
        public override string Description
        {
            get { return TranslatorFactory.CreateTranslator(_translator).Translate(_key); }
        }
    }
}
