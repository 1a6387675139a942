/*
 * Wraps a BASS stream handle as mono wave data by reading it in fixed-size chunks and keeping only
 * the first channel of each interleaved frame. The constructor derives the sample count from the
 * stream's byte length. Each enumeration rewinds the stream and yields one mono array per chunk,
 * and a short final read yields a shorter array.
 */
using System;
using System.Collections.Generic;
using Un4seen.Bass;

namespace PyroSoundLib {
    public class StreamedWaveData : WaveData {
        /// <summary>
        /// Constructs the Wave Data instance with a bass Stream.
        /// </summary>
        /// <param name="stream">BASS stream handle</param>
        public StreamedWaveData ( int stream, int samplerate, int nrOfChannels ) : base( samplerate ) {
            if ( nrOfChannels == 0 ) throw new ArgumentException("Nr of Channels is 0");
            nrOfChannelsInRawData = nrOfChannels;
            this.stream = stream;
            // Byte length divided by 4 bytes per float and by the channel count gives frames, e.g.
            // 8,000,000 bytes of stereo gives 1,000,000 samples.
            nrSamples = (int)(Bass.BASS_ChannelGetLength(stream) / 4 / nrOfChannelsInRawData);
       }
        private int nrSamples;
        public override int NrSamples { get { return nrSamples; } }

        private int chunkSizeInSamples = 362880;
        private int stream;
        private int nrOfChannelsInRawData;

        public override IEnumerator<float[]> GetEnumerator() {
            // Rewinding lets the data be enumerated again from the start.
            Bass.BASS_ChannelSetPosition(stream, 0);
            int length = (int)Bass.BASS_ChannelGetLength(stream) / 4;
            // Bass returns stream data as 32bit float.
            float [] data = new float [chunkSizeInSamples];
            // The offset counts interleaved floats, not mono samples.
            for (int offset = 0; offset < length; offset += chunkSizeInSamples ) {
                int hmm = Bass.BASS_ChannelGetData(stream, data, data.Length * 4);
                if ( hmm == -1 ) {
                    // -1 -> BASS_ERROR_ENDED, which we assume is the correct result when we move beyond the stream's end.
                    if ( Bass.BASS_ErrorGetCode() == Un4seen.Bass.BASSError.BASS_ERROR_ENDED ) yield break;
                    else throw new InvalidOperationException("Bass.BASS_ChannelGetData returned -1 with errorcode " + Bass.BASS_ErrorGetCode());
                }
                // A short read, such as the last chunk, shrinks the buffer so only floats actually
                // returned are split into channels.
                if ( hmm < data.Length * 4 ) Array.Resize(ref data, hmm / 4);
                float [] newData = new float[data.Length / nrOfChannelsInRawData];
                // Only indices 0, channels, 2*channels and so on are kept, so a full stereo chunk
                // of 362880 floats becomes 181440 mono samples.
                for ( long i = 0; i < data.Length; i++ ) {
                    if ( i % nrOfChannelsInRawData == 0 ) {
                        newData[ i / nrOfChannelsInRawData ] = data[i];
                    }
                }
                yield return ( newData );
            }
        }

    }
}
