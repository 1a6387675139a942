using System.Collections.Generic;

namespace PyroSoundLib {
    public class FullWaveData : WaveData {
        /// <summary>
        /// List of samples contained in a mono waveform
        /// </summary>
        public float[] Data { get; private set; }
        /// <summary>
        /// Each access builds a new instance over a zero-length array, so callers never share one
        /// object.
        /// </summary>
        public static WaveData Empty { get { return new FullWaveData(new float[0], 44100); } }

        /// <summary>
        /// Creates a WaveData from samples already available in memory (as opposed to Streamed ones).
        /// This is useful for storing already processed data in memory and pipe it efficiently into other WaveDataProcessor(s).
        /// </summary>
        /// <param name="Data">List of samples in a mono waveform</param>
        public FullWaveData ( float[] Data, int samplerate ) : base( samplerate )
        {
            this.Data = Data;
        }
        public override int NrSamples { get { return Data.Length; } }

        public override IEnumerator<float[]> GetEnumerator() {
            // The whole buffer is yielded as a single chunk, so enumeration never splits it.
            yield return Data;
        }
    }
}
