/*
 * Exercises ResourcePool, BlockingQueue, ThreadWorker and STAThreadWorker. Blocking calls run on
 * LongRunning tasks, and short sleeps give them time to block. Every wait is bounded by Timeout,
 * so a hang fails the test instead of stalling it. Run wires a worker's DoWork and
 * RunWorkerCompleted, starts it with 21 and waits until the work has begun. It then runs the given
 * action against the live worker and returns the completion arguments.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class ConcurrencyTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        [Fact]
        public void ResourcePoolHandsOutAndTakesBack()
        {
            var pool = new ResourcePool<string>();
            pool.Add("a");
            pool.Add("b");

            // Resources come out in the order they were added, so "a" is handed out first and
            // moves to the used list.
            Assert.Equal("a", pool.Get());
            Assert.Equal(new[] { "a" }, pool.GetUsed());
            Assert.Equal(1, pool.GetFreeCount());
            Assert.True(pool.Contains("a"));
            Assert.True(pool.Contains("b"));
            Assert.False(pool.Contains("c"));
            Assert.True(pool.Release("a"));
            // A second release of the same resource is refused.
            Assert.False(pool.Release("a"));
            Assert.Empty(pool.GetUsed());
            Assert.Equal(2, pool.GetFreeCount());
        }

        [Fact]
        public void WaitAndGetBlockUntilAdded()
        {
            var pool = new ResourcePool<string>();
            // One thread waits and one gets: an added resource must reach the getter, even though
            // the waiter blocked first. The waiter takes nothing and may see the pool empty again.
            Task waiting = Task.Factory.StartNew(pool.Wait, TaskCreationOptions.LongRunning);
            // Lets the waiter block before the getter starts, so both are waiting when "x"
            // arrives.
            Thread.Sleep(100);
            Task<string> getting = Task.Factory.StartNew(pool.Get, TaskCreationOptions.LongRunning);
            var queue = new BlockingQueue<int>();
            Task<int> queued = Task.Factory.StartNew(() => queue.Get(), TaskCreationOptions.LongRunning);

            Thread.Sleep(100);
            Assert.False(waiting.IsCompleted);
            Assert.False(getting.IsCompleted);
            Assert.False(queued.IsCompleted);
            pool.Add("x");
            queue.Enqueue(7);

            Assert.True(getting.Wait(Timeout));
            Assert.Equal("x", getting.Result);
            // Gives the waiter something to see, since the getter may already have taken "x".
            pool.Add("y");
            Assert.True(waiting.Wait(Timeout));
            Assert.True(queued.Wait(Timeout));
            Assert.Equal(7, queued.Result);
        }

        private static RunWorkerCompletedEventArgs Run(ThreadWorker worker, DoWorkEventHandler work, Action<ThreadWorker> whileRunning)
        {
            RunWorkerCompletedEventArgs completed = null;
            var started = new ManualResetEvent(false);
            // started is set before the work runs, so whileRunning acts on a worker that is
            // already inside DoWork.
            worker.DoWork += (sender, e) => { started.Set(); work(sender, e); };
            worker.RunWorkerCompleted += (sender, e) => completed = e;

            Assert.True(worker.RunWorkerAsync(21));
            Assert.True(started.WaitOne(Timeout));
            whileRunning(worker);
            // Expects each whileRunning action, including Cancel and Abort, to return only after
            // the worker has finished and completed has been set.
            Assert.False(worker.IsBusy);
            return completed;
        }

        [Fact]
        public void ThreadWorkerReportsResultAndError()
        {
            // 21 * 2 = 42, read back from RunWorkerCompletedEventArgs.Result.
            RunWorkerCompletedEventArgs done = Run(new ThreadWorker(), (s, e) => e.Result = (int)e.Argument * 2, w => w.Wait());
            Assert.Equal(42, done.Result);

            // The thrown exception is expected in Error rather than on the caller's thread.
            done = Run(new ThreadWorker(), (s, e) => { throw new InvalidOperationException("boom"); }, w => w.Wait());
            Assert.Equal("boom", done.Error.Message);
        }

        [Fact]
        public void ThreadWorkerWakesEveryWaiter()
        {
            var gate = new ManualResetEvent(false);
            Run(new ThreadWorker(), (s, e) => gate.WaitOne(), w =>
            {
                // Two threads block in Wait at the same time, and both must wake when the gate
                // lets the work end.
                Task[] waiters = { Task.Factory.StartNew(w.Wait, TaskCreationOptions.LongRunning), Task.Factory.StartNew(w.Wait, TaskCreationOptions.LongRunning) };
                Thread.Sleep(100);
                gate.Set();
                Assert.True(Task.WaitAll(waiters, Timeout));
            });
        }

        [Fact]
        public void ThreadWorkerCancelsAndAborts()
        {
            DoWorkEventHandler polling = (s, e) => { while (!((ThreadWorker)s).CancellationPending) Thread.Sleep(5); };
            Assert.True(Run(new ThreadWorker(), polling, w => w.Cancel()).Cancelled);

            // The sleep never ends by itself, so an aborted run is expected to report Cancelled
            // with no Error.
            RunWorkerCompletedEventArgs done = Run(new ThreadWorker(), (s, e) => Thread.Sleep(System.Threading.Timeout.Infinite), w => w.Abort());
            Assert.True(done.Cancelled);
            Assert.Null(done.Error);
        }

        [Fact]
        public void STAThreadWorkerRunsOnSTAThread()
        {
            ApartmentState state = ApartmentState.Unknown;
            Run(new STAThreadWorker(), (s, e) => state = Thread.CurrentThread.GetApartmentState(), w => w.Wait());
            Assert.Equal(ApartmentState.STA, state);
        }
    }
}
