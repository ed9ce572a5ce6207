using System.Threading;

namespace WELNEVEL.SystemEx
{
    /// <summary>
    /// Thread worker thet runs on single thraed apartment thread with default priority
    /// </summary>
    public class STAThreadWorker : ThreadWorker
    {
        #region construct/destruct

        public STAThreadWorker() {}

        public STAThreadWorker(ThreadPriority priority) : base(priority) {}

        #endregion

        #region methods: protected/private

        protected override bool RunImpl(object arg)
        {
            // Run is handed to a new thread started here; the method returns true at once and does
            // not wait for the work to finish.
            Thread thread = new Thread(Run);
            // The apartment state must be set before Start, because it cannot be changed once the
            // thread is running.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(arg);

            return true;
        }

        #endregion
    }
}
