/*
 * Thread-safe FIFO queue: Enqueue adds an item under a lock and wakes one waiting consumer, and
 * Consume blocks until an item exists. Both signal CountChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class ProducerConsumer<T>
{
    private readonly Queue<T> queue = new Queue<T>();
    private readonly Object listLock = new Object();
    public int Count()
    {
        int result;
        lock (listLock)
        {
            result = queue.Count;
        }
        return result;
    }
    public void Enqueue(T data)
    {
        lock (listLock)
        {
            queue.Enqueue(data);
            Monitor.Pulse(listLock);
            CountChangedEvent.Set();
        }
    }
    public T Consume()
    {
        lock (listLock)
        {
            // The count is checked again after each wake-up, because another consumer may have
            // taken the item first.
            while (queue.Count == 0)
            {
                Monitor.Wait(listLock);
            }

            var result = queue.Dequeue();
            CountChangedEvent.Set();
            return result;
        }
    }
    /// <summary>
    /// Auto-reset: each Set releases one waiter, and several changes before a wait collapse into a
    /// single signal.
    /// </summary>
    public readonly AutoResetEvent CountChangedEvent = new AutoResetEvent(false);
}
