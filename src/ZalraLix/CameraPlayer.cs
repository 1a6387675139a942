/*
 * Drives the camera on each Apply call from the camera moves in a choreography at its playback
 * position. The moves are kept in a list sorted by start time, and that list is reloaded whenever
 * the choreography adds or removes a camera cue. The first move whose span contains the time is
 * current; if none does, FindNextCameraMove picks one. A second FindNextCameraMove call, excluding
 * the current move, picks the move passed to ApplyBlended as the next one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace ZalraLix
{
    /// <summary>
    /// This class stores a list of all camera movements that are applicable at the moment. 
    /// The camera movements are prioritized based on begin time and can influence each other. If the current time
    /// is inside a CameraMoveBase object, the CameraMoveBase::ApplyBlended method is invoked, which computes the next step of the
    /// camera.
    /// </summary>
    public class CameraPlayer
    {
        Choreography choreo;
        /// <summary>
        /// Sorted ascending by StartTime.
        /// </summary>
        List<CameraMoveBase> moves = new List<CameraMoveBase>();

        public CameraPlayer()
        {
        }

        /// <summary>
        /// Needs a non-empty list. It starts from the first element and switches to any other move
        /// that started strictly before the time, more recently than the candidate so far. For a
        /// time of 10 and starts of 2, 5 and 12, the result is 5, because 12 gives a negative
        /// difference.
        /// </summary>
        static CameraMoveBase FindNextCameraMove(List<CameraMoveBase> movesAtCurrentTime, float time, CameraMoveBase currentMove)
        {
            CameraMoveBase firstMove = null;

            CameraMoveBase nextMove = movesAtCurrentTime[0];

            foreach (CameraMoveBase move in movesAtCurrentTime)
            {
                if (move.StartTime < nextMove.StartTime)
                    nextMove = move;

                if (firstMove == null)
                {
                    firstMove = move;
                }
                else
                {
                    float diff = time - move.StartTime;
                    if (move != currentMove && diff > 0 && diff < time - firstMove.StartTime)
                        firstMove = move;
                }
            }

            if (firstMove == null)
            {
                if (nextMove == null)
                    throw new InvalidOperationException(L.Get("No moves found", String.Empty));

                return nextMove;
            }

            return firstMove;
        }

        internal void Apply(Choreography choreo, global::SceneRenderer2 gH)
        {
            if (choreo != this.choreo)
            {
                // Unsubscribing from the old choreography stops its edits from reloading this
                // list.
                if (this.choreo != null)
                {
                    this.choreo.ItemAdded -= RefreshMoves;
                    this.choreo.ItemRemoved -= RefreshMoves;
                }
                choreo.ItemAdded += RefreshMoves;
                choreo.ItemRemoved += RefreshMoves;

                this.choreo = choreo;

                LoadMoves();
            }

            float time = choreo.PlaybackPosition;

            if (moves.Count > 0)
            {
                CameraMoveBase currentMove = null;

                // Because the list is sorted, the earliest-starting move wins when active moves
                // overlap.
                foreach (CameraMoveBase move in moves)
                {
                    if (move.IsActiveAt(time))
                    {
                        currentMove = move;
                        break;
                    }
                }

                if (currentMove == null)
                    currentMove = FindNextCameraMove(moves, time, null);

                CameraMoveBase nextMove = FindNextCameraMove(moves, time, currentMove);

                // ApplyBlended expects the time relative to the move's own start.
                currentMove.ApplyBlended(gH, time - currentMove.StartTime, nextMove);
            }
        }

        private void LoadMoves()
        {
            // Clearing first stops repeated reloads from duplicating entries.
            moves.Clear();
            choreo.GetAllElements<CameraMoveBase>(moves);
            moves.Sort(CompareMoves);
        }

        private void RefreshMoves(Cue obj)
        {
            // Other cue types cannot change the move list, so they skip the reload.
            if (obj is CameraMoveBase)
                LoadMoves();
        }

        static int CompareMoves(CameraMoveBase a, CameraMoveBase b)
        {
            return a.StartTime.CompareTo(b.StartTime);
        }
    }
}
