using System;
using System.Collections;
using System.Collections.Generic;

namespace PyroSoundLib {
    /// <summary>
    /// The samples of a mono waveform, handed out in chunks (float arrays) in their order.
    /// </summary>
    public abstract class WaveData : AbstractWaveDataReduction, IEnumerable<float[]> {
        protected WaveData ( int sampleRate ) : base( sampleRate ) {
        }

        public abstract IEnumerator<float[]> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads all samples once. Chunk c holds the samples n with floor(n / samplesPerChunk) == c;
        /// with less than one sample per chunk, a chunk that holds no sample start gets the sample
        /// it lies in, so the result has no gaps.
        /// </summary>
        public override void GetMinMaxSamples ( float samplesPerChunk, out float[] min, out float[] max, Func<bool> keepGoing ) {
            if ( !( samplesPerChunk > 0 ) || float.IsInfinity(samplesPerChunk) ) throw new ArgumentOutOfRangeException("samplesPerChunk", samplesPerChunk, "Needs a positive number of samples per chunk.");
            int nrChunks = (int)Math.Ceiling(NrSamples / (double)samplesPerChunk);
            min = new float[nrChunks];
            max = new float[nrChunks];
            if ( nrChunks == 0 ) return;

            long n = 0;
            int chunk = -1;
            float last = 0;
            foreach ( float[] data in this ) {
                if ( keepGoing != null && !keepGoing() ) return;
                for ( int i = 0; i < data.Length; i++, n++ ) {
                    int c = (int)( n / (double)samplesPerChunk );
                    // The data can hold more samples than NrSamples said; those are left out.
                    if ( c >= nrChunks ) return;
                    float sample = data[i];
                    if ( c == chunk ) {
                        if ( sample < min[c] ) min[c] = sample;
                        if ( sample > max[c] ) max[c] = sample;
                    }
                    else {
                        // Chunks skipped between the previous sample and this one lie inside the
                        // previous sample.
                        for ( int skipped = chunk + 1; skipped < c; skipped++ ) {
                            min[skipped] = last;
                            max[skipped] = last;
                        }
                        chunk = c;
                        min[c] = sample;
                        max[c] = sample;
                    }
                    last = sample;
                }
            }
            // Chunks that start inside the last sample read.
            for ( int rest = chunk + 1; n > 0 && rest < nrChunks && rest * (double)samplesPerChunk < n; rest++ ) {
                min[rest] = last;
                max[rest] = last;
            }
        }
    }
}
