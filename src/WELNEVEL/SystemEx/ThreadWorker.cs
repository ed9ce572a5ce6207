/*
 * Runs a DoWork handler on a thread-pool thread and reports its result, error and cancellation
 * through RunWorkerCompleted, with blocking Wait, Cancel and Abort. IsBusy and CancellationPending
 * are shared between callers and the worker. Run clears both in its finally and then pulses
 * _abortLocker, which wakes every thread blocked in Wait, Cancel or Abort. RunWorkerAsync first
 * aborts and waits out any current run, so a new run starts after the old one ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace WELNEVEL.SystemEx
{
    public class ThreadWorker
    {
        /// <summary>
        /// The worker's thread, set when Run begins; it stays null while the item is still queued.
        /// </summary>
        private Thread _thread;

        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public ThreadPriority Priority { get; private set; }

        public bool IsBusy { get; private set; }

        public bool CancellationPending { get; private set; }

        /// <summary>
        /// Times only DoWork; it is reset at each run.
        /// </summary>
        private Stopwatch _sw = new Stopwatch();

        public long ElapsedMilliseconds { get { return _sw.ElapsedMilliseconds; } }

        private volatile object _abortLocker = new object();

        public ThreadWorker()
        {
            Priority = ThreadPriority.Normal;
        }

        public ThreadWorker(ThreadPriority priority)
        {
            Priority = priority;
        }



        /// <summary>
        /// Blocks until Run's finally clears IsBusy. The thread check skips the wait when the
        /// worker calls this itself, since it would wait on its own finish.
        /// </summary>
        public void Abort()
        {
            AbortAsync();

            if (IsBusy)
            {
                lock (_abortLocker)
                {
                    if (!Thread.CurrentThread.Equals(_thread))
                    {
                        while (IsBusy)
                        {
                            Monitor.Wait(_abortLocker);
                        }
                    }
                }
            }
        }

        public void AbortAsync()
        {
            Thread t = null;

            if (IsBusy)
            {
                CancellationPending = true;
                // If the run is still queued, _thread is null and nothing is aborted; Run then
                // sees CancellationPending and returns at once.
                t = _thread;
            }

            // The resulting ThreadAbortException is caught in OnDoWork, which marks the run
            // cancelled.
            if (t != null) t.Abort();
        }

        /// <summary>
        /// Cooperative: only sets the flag, which DoWork must poll, then waits as Abort does.
        /// </summary>
        public void Cancel()
        {
            CancelAsync();

            if (IsBusy)
            {
                lock(_abortLocker)
                {
                    if (!Thread.CurrentThread.Equals(_thread))
                    {
                        while (IsBusy)
                        {
                            Monitor.Wait(_abortLocker);
                        }
                    }
                }
            }
        }

        public void CancelAsync()
        {
            if (IsBusy)
            {
                CancellationPending = true;
            }
        }

        public bool RunWorkerAsync()
        {
            return RunWorkerAsync(null);
        }

        /// <summary>
        /// The earlier run must finish before the flags are reset, or its finally would clear the
        /// new run's IsBusy.
        /// </summary>
        public bool RunWorkerAsync(object arg)
        {
            Abort();

            CancellationPending = false;
            IsBusy = true;

            return RunImpl(arg);
        }


        public void Wait()
        {
            if (IsBusy)
            {
                lock (_abortLocker)
                {
                    if (!Thread.CurrentThread.Equals(_thread))
                    {
                        while (IsBusy)
                        {
                            Monitor.Wait(_abortLocker);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Protected virtual, so a subclass can start Run elsewhere; the result is returned to the
        /// caller.
        /// </summary>
        protected virtual bool RunImpl(object arg)
        {
            return ThreadPool.QueueUserWorkItem(Run, arg);
        }

        protected void OnDoWork(DoWorkEventArgs e)
        {
            try
            {
                _sw.Reset();
                _sw.Start();

                try
                {
                    if (DoWork != null)
                    {
                        DoWork(this, e);
                    }
                }
                finally
                {
                    // The reported Cancel comes from CancellationPending and overrides any value
                    // the handler set.
                    e.Cancel = CancellationPending;
                    _sw.Stop();
                }
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true;

                // Stops the abort from propagating, so Run's finally still raises
                // RunWorkerCompleted and clears the flags.
                Thread.ResetAbort();
            }
        }

        protected void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            if (RunWorkerCompleted != null)
            {
                RunWorkerCompleted(this, e);
            }
        }

        protected void Run(object arg)
        {
            try
            {
                if (CancellationPending) return;

                _thread = Thread.CurrentThread;
                _thread.Priority = Priority;

                Exception error = null;
                  
                var e = new DoWorkEventArgs(arg);

                try
                {
                    OnDoWork(e);
                }
                catch (Exception x)
                {
                    error = x;
                }
                finally
                {
                    var ee = new RunWorkerCompletedEventArgs(e.Result, error, e.Cancel);
                    // Raised on the worker thread, not the caller's thread.
                    OnRunWorkerCompleted(ee);
                }
            }
            finally
            {
                _thread = null;

                // Cleared before the pulse so the woken waiters' loops exit. Every waiter is woken.
                IsBusy = false;
                CancellationPending = false;

                // Monitor.PulseAll requires holding the lock.
                lock(_abortLocker)
                {
                    Monitor.PulseAll(_abortLocker);
                }
            }
        }
    }
}
