using System;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// A translator: gives the text for a key from the resource it stands for.
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// Find and return localised string for a given key.
        /// </summary>
        /// <param name="key">String key.</param>
        /// <returns>Localised string.</returns>
        string Translate(string key);

        /// <summary>
        /// Key of the resource that the translations are registered under.
        /// </summary>
        string Resource { get; }
    }
}
