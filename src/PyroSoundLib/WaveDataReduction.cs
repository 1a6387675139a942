/*
 * Holds precomputed per-bin minimum and maximum arrays at a reduced sample rate. Create asks
 * another reduction for its min/max at a given samples-per-bin and stores them with the
 * correspondingly divided rate. Afterwards, only a request for one sample per chunk is served, by
 * returning the stored arrays unchanged.
 */
using System;

namespace PyroSoundLib {
    public class WaveDataReduction : AbstractWaveDataReduction {

        private float[] min, max;
        public WaveDataReduction(float[] min, float [] max, int sampleRate) : base(sampleRate) {
            this.max = max;
            this.min = min;
        }

        public override int NrSamples {
            get { return min.Length; }
        }

        public void GetMinMaxSamplesUnResampled ( out float[] min, out float[] max ) {
            min = this.min;
            max = this.max;
        }

        public override void GetMinMaxSamples(float samplesPerChunk, out float[] min, out float[] max, Func<bool> keepGoing)
        {
            // The .001 tolerance absorbs float rounding around 1.0; any other ratio throws.
            if ( Math.Abs(1.0 - samplesPerChunk) < .001)
            {
                min = this.min;
                max = this.max;
                return;
            }

            throw new NotImplementedException("Resampling of a WaveformReduction is not yet implemented.");
        }

        public static WaveDataReduction Create(AbstractWaveDataReduction source, float originalSamplesPerBin)
        {
            float[] min, max;
            // The delegate returning true lets the source run to completion.
            source.GetMinMaxSamples(originalSamplesPerBin, out min, out max, () => true);

            // The new rate is bins per second, e.g. 44100 / 441 = 100.
            var oldSampleRate = (int)Math.Round(source.sampleRate / originalSamplesPerBin);
            return new WaveDataReduction(min, max, oldSampleRate);
        }
    }
}
