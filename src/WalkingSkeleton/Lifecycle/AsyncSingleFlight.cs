/*
 * One-at-a-time gate: TryEnter atomically flips a shared flag from 0 to 1 and returns a Lease, or
 * null while another lease is held, and disposing that Lease clears the flag.
 */
using System;
using System.Threading;

namespace WalkingSkeleton.Lifecycle
{
    /// <summary>
    /// Allows only one owner at a time. Dropping the lease releases the gate.
    /// </summary>
    public sealed class AsyncSingleFlight
    {
        private int _active;

        public bool IsActive => Volatile.Read(ref _active) != 0;

        public Lease TryEnter()
        {
            return Interlocked.CompareExchange(ref _active, 1, 0) == 0
                ? new Lease(this)
                : null;
        }

        private void Exit()
        {
            Volatile.Write(ref _active, 0);
        }

        public sealed class Lease : IDisposable
        {
            private AsyncSingleFlight _owner;

            internal Lease(AsyncSingleFlight owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                // Swapping the owner to null makes a second Dispose do nothing, so it cannot
                // reopen a gate a later caller now holds.
                Interlocked.Exchange(ref _owner, null)?.Exit();
            }
        }
    }
}
