/*
 * Pools items of T: free items wait in a BlockingQueue and items handed out are tracked in a list.
 * Add puts an item in the free queue, Get blocks until one is there, takes it and records it as
 * used, and Release moves it from the used list back to the free queue and wakes waiters. The free
 * queue object is the monitor for waiting and pulsing, and the used list locks itself. Contains
 * takes the used lock before the free one. BlockingQueue locks its own inner queue on each call.
 */
using System.Collections.Generic;
using System.Threading;

namespace WELNEVEL.SystemEx
{
    public class ResourcePool<T>
    {
        /// <summary>
        /// Returns the free queue, the same object that Add, Wait and Get lock and wait on, so a
        /// caller holding it keeps those calls waiting.
        /// </summary>
        public object SyncRoot { get { return freeResource; } }
        public bool IsFree
        {
            // Count is read without taking the pool's lock, so another thread may change the
            // answer at once.
            get { return freeResource.Count > 0; }
        }
        private BlockingQueue<T> freeResource = new BlockingQueue<T> ();
        private List<T> usedResource = new List<T>();

        public void Add(T resource)
        { 
            Monitor.Enter (freeResource);    
            try
            {
                freeResource.Enqueue (resource);
                // Every thread blocked in Wait or Get is woken, since a woken Wait takes nothing.
                Monitor.PulseAll (freeResource);
            }
            finally
            {
                Monitor.Exit (freeResource);    
            }
        }
        /// <summary>
        /// Returns as soon as at least one item is free but takes none, so a later Get can still
        /// block if another thread takes that item first.
        /// </summary>
        public void Wait()
        {
            Monitor.Enter(freeResource);
            try
            {
                while (freeResource.Count==0)
                {
                    Monitor.Wait (freeResource);
                }
            }
            finally
            {
                Monitor.Exit(freeResource);
            }
        }

        public bool Contains(T resource)
        {
            bool lcContains=false;
            Monitor.Enter(usedResource);
            try
            {
                // The used list is locked before the free queue, so both checks see the same
                // moment.
                Monitor.Enter(freeResource);
                try
                {
                    if (usedResource.Contains(resource))
                    {
                        lcContains=true;
                    }
                    else if (freeResource.Contains(resource))
                    {
                        lcContains=true;
                    }
                }
                finally
                {
                    Monitor.Exit(freeResource);
                }
            }
            finally
            {
                Monitor.Exit(usedResource);
            }
            return lcContains;
        }

        public T Get()
        {
            T resultResource;
            Monitor.Enter(freeResource);
            try
            {
                while (freeResource.Count == 0)
                {
                    Monitor.Wait(freeResource);
                }
                // The loop above exits only once Count is above zero.
                resultResource = freeResource.Get();
            }
            finally
            {
                Monitor.Exit(freeResource);
            }
            // The item is recorded as used only after the free lock is released, so for a short
            // time it is in neither collection.
            Monitor.Enter(usedResource);
            try
            {
                usedResource.Add(resultResource);
            }
            finally
            {
                Monitor.Exit(usedResource);
            }
            return resultResource;
        }

        public bool Release(T resource)
        {
            bool exists=false;
            Monitor.Enter(usedResource);
            try
            {
                // Remove returns false for an item that was never taken by Get or was already
                // released. Such an item is not queued again and the method returns false.
                if (usedResource.Remove(resource))
                {
                    freeResource.Enqueue(resource);
                    exists=true;
                }
            }
            finally
            {
                Monitor.Exit(usedResource);
            }
            Monitor.Enter(freeResource);
            try
            {
                // The pulse happens whether or not anything was requeued, and wakes every waiter.
                Monitor.PulseAll(freeResource);
            }finally
            {
                Monitor.Exit(freeResource);
            }
            return exists;
        }

        public T[] GetUsed()
        {
            T[] array;
            Monitor.Enter(usedResource);
            try
            {
                // The copy is taken under the lock, so later Get or Release calls do not change
                // the returned array.
                array=usedResource.ToArray();
                return array;
            }
            finally
            {
                Monitor.Exit(usedResource);
            }
        }

        public int GetFreeCount()
        {
            return freeResource.Count;
        }
    }


    public class BlockingQueue<T>
    {
        /// <summary>
        /// The inner queue is both the data and the lock object for every method of this class.
        /// </summary>
        private volatile Queue<T> q = new Queue<T>();

        public void Enqueue(T element)
        {
            Monitor.Enter(q);
            try
            {
                q.Enqueue(element);
                // Pulse wakes only one thread waiting in Get, which matches the one item just
                // added.
                Monitor.Pulse(q);
            }finally
            {
                Monitor.Exit(q);
            }
        }

        public T Get()
        {
            Monitor.Enter(q);
            try
            {
                while (q.Count == 0)
                {
                    Monitor.Wait(q);
                }
                return q.Dequeue();
            }finally
            {
                Monitor.Exit(q);
            }
        }

        public void Clear()
        {
            Monitor.Enter(q);
            try
            {
                q.Clear();
            }
            finally
            {
                Monitor.Exit(q);
            }
        }

        public int Count
        {
            get
            {
                return q.Count;
            }
        }

        public bool Contains(T element)
        {
            Monitor.Enter(q);
            try
            {
                return q.Contains(element);
            }
            finally
            {
                Monitor.Exit(q);
            }
        }

        /// <summary>
        /// Works on a snapshot from ToArray, so the lock is not held while CompareTo runs. Returns
        /// true at the first element that compares as zero.
        /// </summary>
        public bool Contains(System.IComparable<T> comparator)
        {
            T[] array = this.ToArray();
            foreach (T element in array)
            {
                if (0 == comparator.CompareTo((T)element))
                {
                    return true;
                }
            }
            return false;
        }

        public T[] ToArray()
        {
            Monitor.Enter(q);
            try
            {
                return q.ToArray();
            }
            finally
            {
                Monitor.Exit(q);
            }
        }


    }



}
