using System;

namespace SlimEngine
{
    public class Sequencer
    {
        private ITimer timer;

        /// <summary>
        /// The timer is kept as given, and a null argument is not rejected here.
        /// </summary>
        public Sequencer(ITimer timer)
        {
            this.timer = timer;
        }

        /// <summary>
        /// Runs on the show's timer.
        /// </summary>
        public Sequencer() : this(null) { }

        /// <summary>
        /// Frames longer than this are cut to it unless skipping is allowed, so a slow frame cannot
        /// jump over cues.
        /// </summary>
        const double MaxStepWithoutSkip = 0.1;

        bool playing, recording;
        Action onFinished;
        Action<SequencerEvent> subscribers;

        internal ZalraLix.Choreography Choreography { get; set; }
        public float EffectGain { get; private set; }

        public bool IsPlaying() { return playing; }

        /// <summary>
        /// Whether the show was recording a video in the last Frame and the playback still runs.
        /// </summary>
        public bool IsRecording() { return recording && playing; }

        public void SetEffectGain(float gain) { EffectGain = gain; }

        public void Subscribe(Action<SequencerEvent> handler) { subscribers += handler; }

        /// <summary>
        /// Starts at the choreography's playback position; onFinished (may be null) runs when the
        /// end is reached.
        /// </summary>
        public void Play(Action onFinished)
        {
            if (playing || Choreography == null) return;
            this.onFinished = onFinished;
            playing = true;
            Choreography.IsPlaying = true;
            if (subscribers != null) subscribers(new SequencerEvent(true));
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            if (Choreography != null)
            {
                Choreography.StopPerform();
                Choreography.IsPlaying = false;
            }
            if (subscribers != null) subscribers(new SequencerEvent(false));
        }

        /// <summary>
        /// Advances the playback by the show's frame time and performs the cues it reaches; stops
        /// after the end of the choreography. isPreview and the renderer do not change the playback.
        /// </summary>
        internal void Frame(bool allowSkip, bool isPreview, FireworkShow show, SceneRenderer2 renderer, bool isRecording)
        {
            recording = isRecording;
            ITimer clock = timer ?? show.GetTimer();
            if (!playing || Choreography == null || clock == null) return;
            double step = clock.FrameTime;
            if (!allowSkip && step > MaxStepWithoutSkip) step = MaxStepWithoutSkip;
            float previous = Choreography.PlaybackPosition;
            float position = previous + (float)step;
            Choreography.Perform(show, position, previous, clock, new ZalraLix.CuePlayingArgs(null, clock, false));
            Choreography.PlaybackPosition = position;
            if (position > Choreography.Duration)
            {
                Stop();
                if (onFinished != null) onFinished();
            }
        }
    }




}
