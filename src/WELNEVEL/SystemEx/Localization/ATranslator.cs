using System;

namespace WELNEVEL.SystemEx.Localization
{
    /// <summary>
    /// Absctract class base for Translator.
    /// Need to be used to define Provider and Resource properties.
    /// </summary>
    /// <typeparam name="T">Child class of ATranslator.</typeparam>
    public abstract class ATranslator<T> : Singleton<T>, ITranslator where T : ATranslator<T>
    {
        /// <summary>
        /// Its Disposing event undoes the registration made in the static constructor.
        /// </summary>
        private static readonly StaticDestructorHelper staticDestructor;

        #region Constructors

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ATranslator()
        {
            // Runs once per closed type T, so each translator registers its provider under its
            // Resource key once.
            staticDestructor = new StaticDestructorHelper();
            staticDestructor.Disposing += staticDestructor_Disposing;

            TranslationManager manager = Singleton<TranslationManager>.Instance;

            // Creates the T instance; the overridden Resource and Provider are read from it during
            // this first static access.
            T translation = Singleton<T>.Instance;
            manager.AddTranslationProvider(translation.Resource, translation.Provider);
        }

        #endregion Constructors

        #region Destructors

        static void staticDestructor_Disposing(object sender, EventArgs e)
        {
            TranslationManager manager = Singleton<TranslationManager>.Instance;

            T translation = Singleton<T>.Instance;
            manager.RemoveTranslationProvider(translation.Resource);
        }

        #endregion Destructors

        #region Lozalisation methods

        /// <summary>
        /// Find and return localised sring for a given key.
        /// </summary>
        /// <param name="key">String key.</param>
        /// <returns>Localised string.</returns>
        public static string Localise(string key)
        {
            T translation = Singleton<T>.Instance;
            return translation.Translate(key);
        }

        /// <summary>
        /// Find and return localised sring for a given enum.
        /// </summary>
        /// <param name="key">Enum key.</param>
        /// <returns>Localised string.</returns>
        public static string Localise(Enum key)
        {
            string value;
            T translation = Singleton<T>.Instance;
            // Enums are looked up by member name, e.g. DayOfWeek.Monday uses key "Monday". A null
            // key throws.
            value = translation.Translate(key.ToString());

            return value;
        }

        #endregion Lozalisation methods

        #region ITranslation

        /// <summary>
        /// Need be redefined to get localization value for key.
        /// </summary>
        public abstract ITranslationProvider Provider { get; }

        /// <summary>
        /// ITranslator.Translate
        /// </summary>
        /// <param name="key">String key.</param>
        /// <returns>Localised string.</returns>
        public virtual string Translate(String key)
        {
            // Lookup goes through the manager under this translator's Resource key.
            return (string)Singleton<TranslationManager>.Instance.Translate(key, this.Resource);
        }

        /// <summary>
        /// Key of current resource.
        /// </summary>
        public virtual string Resource
        {
            // The default key is the namespace of the concrete type, so two translators in one
            // namespace share a key unless one overrides Resource.
            get { return this.GetType().Namespace; }
        }
        #endregion ITranslation
    }
}
