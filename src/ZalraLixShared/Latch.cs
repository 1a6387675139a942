using System;
using System.Threading;

namespace ZalraLixShared
{
    /// <summary>
    /// Re-entrancy guard. While a token from GetToken is held the latch is not free; code that
    /// reacts to events checks IsFree to ignore the events its own changes raise. Tokens may be
    /// nested: the latch is free again once every token has been disposed.
    /// </summary>
    public class Latch
    {
        private int holders;

        public bool IsFree
        {
            get { return Thread.VolatileRead(ref holders) == 0; }
        }

        /// <summary>
        /// A latch cast to bool is its IsFree: true while no token is held.
        /// </summary>
        public static explicit operator bool(Latch latch)
        {
            return latch.IsFree;
        }

        /// <summary>
        /// Holds the latch until the returned token is disposed; use it in a using block.
        /// </summary>
        public SuspendLatchToken GetToken()
        {
            return new SuspendLatchToken(this);
        }

        /// <summary>
        /// One hold on a Latch. Disposing it a second time does nothing.
        /// </summary>
        public sealed class SuspendLatchToken : IDisposable
        {
            private Latch latch;

            internal SuspendLatchToken(Latch latch)
            {
                this.latch = latch;
                Interlocked.Increment(ref latch.holders);
            }

            public void Dispose()
            {
                Latch held = Interlocked.Exchange(ref latch, null);
                if (held != null)
                {
                    Interlocked.Decrement(ref held.holders);
                }
            }
        }
    }
}
