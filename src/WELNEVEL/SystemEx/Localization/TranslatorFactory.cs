/*
 * Turns a translator type into a live ITranslator instance, first confirming that the type
 * implements ITranslator and then instantiating it by reflection.
 */
using System;

namespace WELNEVEL.SystemEx.Localization
{
	internal static class TranslatorFactory
	{
		public static ITranslator CreateTranslator(this Type translator)
		{
			translator.ThrowIfNull(
				() => translator);

			// check if translator implements interface ITranslator
			if (translator.GetInterface(typeof (ITranslator).FullName) == null)
			{
				throw new ArgumentException(string.Format("Translator type '{0}' doesn't implements '{1}'", translator.FullName, typeof (ITranslator).Name),
				                            Property.GetPropertyName(() => translator));
			}

			// Activator.CreateInstance needs a public parameterless constructor on the type and
			// throws if there is none.
			return (ITranslator)Activator.CreateInstance(translator);
		}
	}
}
