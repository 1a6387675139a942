using System;
using SlimEngine;

namespace ZalraLix
{
    /// <summary>
    /// Passed down the cue tree on each playback tick. A music cue that starts playing marks
    /// itself as the sync point; the player then aligns its clock to the music through the
    /// synchronize callback.
    /// </summary>
    internal sealed class CuePlayingArgs
    {
        private readonly Action<Cue> synchronize;
        private readonly ITimer timer;
        private readonly bool doOnlySync;

        public bool SyncPointEncountered;

        public Cue CueToSyncTo;

        /// <param name="synchronize">Called with the cue to align to; may be null.</param>
        /// <param name="timer">The clock of this playback.</param>
        /// <param name="doOnlySync">When set, only music cues are performed.</param>
        public CuePlayingArgs(Action<Cue> synchronize, ITimer timer, bool doOnlySync)
        {
            this.synchronize = synchronize;
            this.timer = timer;
            this.doOnlySync = doOnlySync;
        }

        public bool DoOnlySync
        {
            get { return doOnlySync; }
        }

        /// <summary>
        /// Aligns the playback to the given cue. Does nothing without a synchronize callback.
        /// </summary>
        public void Synchro(Cue cue)
        {
            if (synchronize != null)
            {
                synchronize(cue);
            }
        }

        /// <summary>
        /// Handles a sync point met during the last tick: the playback is aligned to that cue
        /// once, and the mark is cleared.
        /// </summary>
        public void ResolveSyncPoint()
        {
            if (!SyncPointEncountered)
            {
                return;
            }
            SyncPointEncountered = false;
            if (CueToSyncTo != null)
            {
                Synchro(CueToSyncTo);
            }
        }
    }
}
