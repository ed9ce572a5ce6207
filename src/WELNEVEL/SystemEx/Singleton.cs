using System;

namespace WELNEVEL.SystemEx
{
    /// <summary>
    /// Holds the one instance of T, created on first use through its parameterless constructor,
    /// public or not.
    /// </summary>
    /// <typeparam name="T">Type of the single instance.</typeparam>
    public class Singleton<T> where T : class
    {
        private static readonly object syncRoot = new object();
        private static volatile T instance;

        /// <summary>
        /// The single instance of T.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Creating T may read Instance again on this thread (ATranslator's static
                            // constructor does); the lock lets it in, and the instance stored first stays.
                            T created = (T)Activator.CreateInstance(typeof(T), true);
                            if (instance == null)
                            {
                                instance = created;
                            }
                        }
                    }
                }
                return instance;
            }
        }
    }
}
