using System;

namespace PyroSoundLib {
    /// <summary>
    /// A mono waveform as a waveform display sees it: a number of samples at a sample rate, which
    /// can be reduced to the lowest and highest sample of each chunk (one chunk per pixel column).
    /// </summary>
    public abstract class AbstractWaveDataReduction {
        /// <summary>
        /// Samples per second.
        /// </summary>
        public readonly int sampleRate;

        protected AbstractWaveDataReduction ( int sampleRate ) {
            this.sampleRate = sampleRate;
        }

        public abstract int NrSamples { get; }

        /// <summary>
        /// Splits the samples into consecutive chunks of samplesPerChunk samples (a fraction is
        /// allowed) and returns the lowest and highest sample of each chunk.
        /// </summary>
        /// <param name="keepGoing">Polled while working; once it returns false the work stops and
        /// the chunks not reached yet stay 0.</param>
        public abstract void GetMinMaxSamples ( float samplesPerChunk, out float[] min, out float[] max, Func<bool> keepGoing );
    }
}
