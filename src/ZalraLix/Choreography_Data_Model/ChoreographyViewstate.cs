/*
 * Holds the view settings of the choreography editor and the current cue selection, and maps
 * between pixel rows and tracks. A single CueList serves as selection, focused cue and change
 * source. The constructor hooks OnNotifierChanged to it, and that method passes the list to every
 * handler added through AddChangeHandler or AddSelectionChangedHandler. Track geometry uses
 * TrackHeight, which is read from the user settings on each access, so results follow setting
 * changes without any reset.
 */
using System;
using System.Collections.Generic;

namespace ZalraLix.Choreography_Data_Model
{
    public class ChoreographyViewstate
    {
        [System.Xml.Serialization.XmlIgnore]
        internal readonly CueList changeNotifier = new CueList();

        private Action<CueList> changeHandlers;

        public ChoreographyViewstate()
        {
            SuspendComplexUpdates = true;
            Mode = ChoreographyViewMode.Tracks;
            // -1 marks that no zoom position is stored yet; HasZoomTrackbarSettingsStored tests
            // for it.
            ZoomTrackbarSetting = -1;

            changeNotifier.AddChangedHandler(OnNotifierChanged);
        }

        /// <summary>
        /// Adds the handler without a lock: it combines onto a snapshot and retries if another
        /// thread replaced changeHandlers before CompareExchange, so no concurrent add or remove is
        /// lost.
        /// </summary>
        internal void AddChangeHandler(Action<CueList> handler)
        {
            Action<CueList> original;
            Action<CueList> value;
            do
            {
                original = changeHandlers;
                value = (Action<CueList>)Delegate.Combine(original, handler);
            } while (System.Threading.Interlocked.CompareExchange(ref changeHandlers, value, original) != original);
        }

        /// <summary>
        /// Same retry loop as AddChangeHandler; removing a handler that was never added leaves the
        /// delegate unchanged.
        /// </summary>
        internal void RemoveChangeHandler(Action<CueList> handler)
        {
            Action<CueList> original;
            Action<CueList> value;
            do
            {
                original = changeHandlers;
                value = (Action<CueList>)Delegate.Remove(original, handler);
            } while (System.Threading.Interlocked.CompareExchange(ref changeHandlers, value, original) != original);
        }

        /// <summary>
        /// The selected cues; the same list that raises the change handlers.
        /// </summary>
        internal CueList Selection
        {
            get { return changeNotifier; }
        }

        internal CueList FocusedCue
        {
            // Returns the same list instance as Selection.
            get { return changeNotifier; }
        }

        internal IEnumerable<Cue> SelectedCues
        {
            get { return changeNotifier.Cues; }
        }

        internal void AddSelectionChangedHandler(Action<CueList> handler)
        {
            AddChangeHandler(handler);
        }

        internal void RemoveSelectionChangedHandler(Action<CueList> handler)
        {
            RemoveChangeHandler(handler);
        }

        private bool suspendComplexUpdates;

        public bool SuspendComplexUpdates
        {
            get { return suspendComplexUpdates; }
            set { suspendComplexUpdates = value; }
        }

        private ChoreographyViewMode _mode;

        public ChoreographyViewMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public int TrackHeight
        {
            get
            {
                // Adds one pixel per track on top of the converted cue height; for example, a cue
                // height of 20 gives a track height of 21.
                return GlobalSettings.CurrentUserSettings.CueHeightInPixelsConverted + 1;
            }
        }

        private int positiveAutoScrollPositionX;

        public int PositiveAutoScrollPositionX
        {
            get { return positiveAutoScrollPositionX; }
            set { positiveAutoScrollPositionX = value; }
        }

        private int zoomTrackbarSetting;

        public int ZoomTrackbarSetting
        {
            get { return zoomTrackbarSetting; }
            set { zoomTrackbarSetting = value; }
        }

        public bool HasZoomTrackbarSettingsStored
        {
            get
            {
                return ZoomTrackbarSetting != -1;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool DrawTracks
        {
            get
            {
                return Mode == ChoreographyViewMode.Tracks;
            }
        }

        private void OnNotifierChanged()
        {
            // Passes the notifier list itself to the handlers, so they can read the new selection
            // from their argument.
            ExtensionMethodsShared.Fire(changeHandlers, changeNotifier);
        }

        internal int GetTrackY(int trackNr)
        {
            // Top pixel of a track: with TrackHeight 21, track 2 starts at y = 2 * 21 + 1 = 43.
            return trackNr * TrackHeight + 1;
        }

        internal int GetTrackNr(int yCoordinate)
        {
            // Inverse of GetTrackY by floor division: with TrackHeight 21, y = 45 gives 2.14 and
            // so track 2. Negative y is clamped to track 0.
            return Math.Max(0, (int)Math.Floor((float)yCoordinate / (float)TrackHeight));
        }

        internal int GetCueY(Cue cue)
        {
            // In FreeMoving mode each cue keeps its own Y; other modes derive it from the cue's
            // track number.
            if (Mode == ChoreographyViewMode.FreeMoving)
            {
                CueViewstate viewState = cue.ViewState;
                return viewState.YCoordinate;
            }
            else
            {
                return GetTrackY(cue.ViewState.TrackNr);
            }
        }

        internal int GetVerticalPosition(Cue cue)
        {
            return GetCueY(cue);
        }

        internal void ClearChangeNotifierHandlers()
        {
            // Clears the handlers on the list itself, where the constructor hooked
            // OnNotifierChanged; the changeHandlers delegate is not changed by this call.
            changeNotifier.ClearChangedHandlers();
        }
    }
}
