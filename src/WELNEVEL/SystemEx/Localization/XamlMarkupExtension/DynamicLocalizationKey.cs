using System;

namespace WELNEVEL.SystemEx.Localization.XamlMarkupExtension
{
    /// <summary>
    /// Gives the translation key at the time of reading.
    /// </summary>
    /// <returns>Translation key.</returns>
    public delegate string DynamicLocalizationKey();
}
