/*
 * Tracks a world session's state and hands out numbered connection leases whose tokens are
 * cancelled when superseded, suspended or shut down. Each BeginConnect bumps a generation counter
 * and links a fresh entry token to the active-period token. Callers pass that generation back to
 * IsCurrent, TryMarkOnline or MarkOffline, so calls from stale attempts are ignored. Suspend and
 * Shutdown also bump the generation and cancel both sources outside the lock, and Resume opens a
 * new period and returns the state to Offline.
 */
using System;
using System.Threading;

namespace WalkingSkeleton.Lifecycle
{
    public enum WorldSessionState
    {
        Offline,
        Connecting,
        Online,
        Suspended,
        ShuttingDown
    }

    public readonly struct WorldSessionLease
    {
        internal WorldSessionLease(int generation, CancellationToken token)
        {
            Generation = generation;
            Token = token;
        }

        public int Generation { get; }
        public CancellationToken Token { get; }
        public bool IsValid => Generation > 0;
    }

    public sealed class WorldSessionLifecycle : IDisposable
    {
        /// <summary>
        /// ActiveToken returns this already-cancelled token while no period exists, that is after
        /// Suspend or Shutdown.
        /// </summary>
        private static readonly CancellationToken CancelledToken =
            new CancellationToken(true);
        private readonly object _gate = new object();
        /// <summary>
        /// Parent of each entry source, so cancelling it also cancels the current connect attempt.
        /// It is nulled by Suspend and Shutdown and recreated by Resume.
        /// </summary>
        private CancellationTokenSource _activePeriod =
            new CancellationTokenSource();
        private CancellationTokenSource _entry;
        private WorldSessionState _state;
        /// <summary>
        /// Starts at 0, so the first lease gets 1, while a refused connect's default lease keeps 0
        /// and reports IsValid as false.
        /// </summary>
        private int _generation;

        public WorldSessionState State
        {
            get { lock (_gate) return _state; }
        }

        public int CurrentGeneration
        {
            get { lock (_gate) return _generation; }
        }

        public bool CanConnect
        {
            get
            {
                lock (_gate)
                {
                    return _state != WorldSessionState.Suspended
                        && _state != WorldSessionState.ShuttingDown;
                }
            }
        }

        /// <summary>
        /// The token of the current active period. It is cancelled at suspend
        /// and shutdown, but remains live across reconnects while active.
        /// </summary>
        public CancellationToken ActiveToken
        {
            get
            {
                lock (_gate)
                {
                    return _activePeriod?.Token ?? CancelledToken;
                }
            }
        }

        public WorldSessionLease BeginConnect()
        {
            CancellationTokenSource previous;
            WorldSessionLease lease;
            lock (_gate)
            {
                if (_state == WorldSessionState.Suspended
                    || _state == WorldSessionState.ShuttingDown) return default;

                // The old entry is only captured here and is cancelled after the lock is released,
                // so its cancellation callbacks run without holding _gate.
                previous = _entry;
                _entry = CancellationTokenSource.CreateLinkedTokenSource(
                    _activePeriod.Token);
                _state = WorldSessionState.Connecting;
                // For example, with _generation at 3 the new lease carries 4, and a holder of 3
                // now fails IsCurrent and TryMarkOnline.
                lease = new WorldSessionLease(++_generation, _entry.Token);
            }

            CancelAndDispose(previous);
            return lease;
        }

        public bool IsCurrent(int generation)
        {
            lock (_gate)
            {
                return generation == _generation
                    && _state != WorldSessionState.Suspended
                    && _state != WorldSessionState.ShuttingDown;
            }
        }

        public bool IsOnline(int generation)
        {
            lock (_gate)
            {
                return generation == _generation
                    && _state == WorldSessionState.Online;
            }
        }

        public bool TryMarkOnline(int generation)
        {
            lock (_gate)
            {
                // Only the newest attempt that is still Connecting can go Online. A lease from
                // before a Suspend fails here because Suspend bumped the generation.
                if (generation != _generation
                    || _state != WorldSessionState.Connecting) return false;
                _state = WorldSessionState.Online;
                return true;
            }
        }

        public void MarkOffline(int generation)
        {
            lock (_gate)
            {
                // A stale generation, or a state of Suspended or ShuttingDown, leaves the state
                // untouched.
                if (generation == _generation
                    && (_state == WorldSessionState.Connecting
                        || _state == WorldSessionState.Online))
                {
                    _state = WorldSessionState.Offline;
                }
            }
        }

        public bool Suspend()
        {
            CancellationTokenSource entry, period;
            lock (_gate)
            {
                if (_state == WorldSessionState.Suspended
                    || _state == WorldSessionState.ShuttingDown) return false;
                _state = WorldSessionState.Suspended;
                // Bumping here makes the outstanding lease stale, so it cannot mark the session
                // Online or Offline after a later Resume.
                _generation++;
                entry = _entry;
                period = _activePeriod;
                _entry = null;
                _activePeriod = null;
            }

            CancelAndDispose(entry);
            CancelAndDispose(period);
            return true;
        }

        public bool Resume()
        {
            lock (_gate)
            {
                if (_state != WorldSessionState.Suspended) return false;
                // A fresh source is needed because Suspend cancelled and disposed the old one. No
                // entry exists until the next BeginConnect.
                _activePeriod = new CancellationTokenSource();
                _state = WorldSessionState.Offline;
                return true;
            }
        }

        public void Shutdown()
        {
            CancellationTokenSource entry, period;
            lock (_gate)
            {
                // Repeat calls, including through Dispose, stop here. Unlike Suspend, this still
                // proceeds from the Suspended state.
                if (_state == WorldSessionState.ShuttingDown) return;
                _state = WorldSessionState.ShuttingDown;
                _generation++;
                entry = _entry;
                period = _activePeriod;
                _entry = null;
                _activePeriod = null;
            }

            CancelAndDispose(entry);
            CancelAndDispose(period);
        }

        public void Dispose() => Shutdown();

        /// <summary>
        /// A null source is skipped. An ObjectDisposedException from Cancel is swallowed, and
        /// Dispose still runs.
        /// </summary>
        private static void CancelAndDispose(CancellationTokenSource source)
        {
            if (source == null) return;
            try
            {
                source.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                source.Dispose();
            }
        }
    }
}
