using System;

namespace WELNEVEL.SystemEx
{
    /// <summary>
    /// Provides a base implantation of the <see cref="IDisposable">IDispoable</see> interface and
    /// implements the <see cref="IDisposable.Dispose">Dispose</see> method for derived classes.
    /// </summary>
    public abstract class Disposable : IDisposable
    {
        /// <summary>
        /// Implements the <see cref="IDisposable.Dispose">Dispose</see> method.
        /// </summary>
        /// <param name="disposing">Indicates whether the object is disposing.</param>
        protected abstract void Dispose(bool disposing);


        /// <summary>
        /// Destructor
        /// </summary>
        ~Disposable()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization;
            // derived classes must not touch managed objects when disposing is false.
            DisposeImpl(false);
        }

        /// <summary>
        /// Releases any unmanaged resources allocated by the object.
        /// </summary>
        public void Dispose()
        {
            DisposeImpl(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Indicates whether the object has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return disposed; }
        }
        private bool disposed = false;

        /// <summary>
        /// The finally block marks the object disposed even if Dispose(bool) throws, so a failed
        /// dispose is never retried.
        /// </summary>
        private void DisposeImpl(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                    Dispose(disposing);
                }
            }
            finally
            {
                this.disposed = true;
            }
        }
    }
}
