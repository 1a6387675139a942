/*
 * Snaps timeline times to beat or phrase events of music cues, using the owning choreography to
 * find which music plays at a given time. GetSnapPosition serves interactive dragging: it turns a
 * pixel radius into a time radius, so the snap feels the same at any zoom. SnapStepper instead
 * snaps a stepper's start and end to the nearest events at any distance. It then derives the
 * stepper's count from the phrase's beat length.
 */
using System;
using ZalraLix;

namespace ZalraLix.UI
{
	public class TimelineSnapping
	{
		private Choreography _choreography;
		private int _pixels_radius_to_accept_snap = 8;

		public TimelineSnapping(Choreography choreography)
		{
			_choreography = choreography;
		}

		/// <summary>
		/// Turns the pixel radius into seconds, searches in cue-relative time, and converts a hit
		/// back to absolute time. With 8 px at 100 px/s the radius is 0.08 s; on a miss the target
		/// comes back unchanged.
		/// </summary>
		private static float SnapTo_internal(MusicCue cue, float targetTimeAbsolute, float pixelsPerSecond, float SnapCuesWithinPixel, out CueEvent snappedCueEvent)
		{
			float timeRadius = (float)SnapCuesWithinPixel / pixelsPerSecond;
			if (cue.TryGetNearestEvent(targetTimeAbsolute - cue.StartTime, timeRadius, out snappedCueEvent))
			{
				return cue.StartTime + snappedCueEvent.StartTime;
			}

			return targetTimeAbsolute;
		}

		/// <summary>
		/// StartTime is assigned before the end is computed, so the end is the new start plus the
		/// old duration. Count is set only when both snapped events belong to a phrase: a 2 s
		/// duration with 0.5 s beats gives round(4) + 1 = 5.
		/// </summary>
		internal void SnapStepper(Stepper stepper, MusicCue cue)
		{
			stepper.StartTime = SnapToCueEvent(stepper.StartTime, cue, out CueEvent cueEvent);
			stepper.SetFireDuration(SnapToCueEvent(stepper.StartTime + stepper.GetFireDuration(), cue, out var cueEvent2) - stepper.StartTime);
			PhraseInfo phraseInfo;
			if (cueEvent.BelongsToMusicPhrase && cueEvent2.BelongsToMusicPhrase && Cue.TryFindNearest<PhraseInfo, BeatInfo>(cue.Beats, stepper.StartTime - cue.StartTime, float.MaxValue, TimeSearchDirection.Both, out phraseInfo, null))
			{
				stepper.Count = checked((int)Math.Round(stepper.GetFireDuration() / phraseInfo.DurationOfOneBeat) + 1);
			}
		}

		/// <summary>
		/// A scale of 1 px/s with a radius of float.MaxValue makes the time radius unbounded, so
		/// the nearest event is taken however far away it is.
		/// </summary>
		private static float SnapToCueEvent(float targetTimeAbsolute, MusicCue cue, out CueEvent foundCueEvent)
		{
			return SnapTo_internal(cue, targetTimeAbsolute, 1f, float.MaxValue, out foundCueEvent);
		}

		public float GetSnapPosition(float desiredTime, float pixelsPerSecond)
		{
			// When several cues play at once, the loop keeps the last one that has beat
			// information; without such a cue the desired time is returned unsnapped.
			if (_choreography.GetMusicPlayingAt(desiredTime).Count > 0)
			{
				MusicCue musicCue = null;
				foreach (MusicCue item in _choreography.GetMusicPlayingAt(desiredTime))
				{
					if (item.HasBeatInformation)
					{
						musicCue = item;
					}
				}
				if (musicCue != null)
				{
					return SnapTo_internal(musicCue, desiredTime, pixelsPerSecond, _pixels_radius_to_accept_snap, out CueEvent cueEvent);
				}
			}
			return desiredTime;
		}
	}
}
