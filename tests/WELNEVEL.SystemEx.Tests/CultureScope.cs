/*
 * Swaps the current thread's CurrentCulture, which drives number formatting, for the named culture
 * until disposed.
 */
using System;
using System.Globalization;
using System.Threading;

namespace WELNEVEL.SystemEx.Tests
{
    /// <summary>
    /// Sets the current thread's culture until disposed.
    /// </summary>
    internal sealed class CultureScope : IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, before the constructor body replaces the culture.
        /// </summary>
        private readonly CultureInfo _original = Thread.CurrentThread.CurrentCulture;

        public CultureScope(string name)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _original;
        }
    }
}
