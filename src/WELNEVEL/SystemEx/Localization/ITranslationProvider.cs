using System;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Source of the translations of one resource; callers hand it in through their translator.
    /// </summary>
    public interface ITranslationProvider
    {
        /// <summary>
        /// Gives the text for a key in the current UI culture.
        /// </summary>
        /// <param name="key">String key.</param>
        /// <returns>Localised text, or null when there is none.</returns>
        object Translate(string key);
    }
}
