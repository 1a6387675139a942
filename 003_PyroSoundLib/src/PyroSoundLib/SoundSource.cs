using System;
using System.Diagnostics;
using Un4seen.Bass;

namespace PyroSoundLib {
    /// <summary>
    /// A music file loaded by the PyroSoundEngine. Its data is decoded through BASS whenever it is
    /// asked for, so no file stays open. The sound output is a stand-in for the sound card that
    /// plays nothing: playing runs a clock from the start position, which gives the playback
    /// position until the end of the music or until it is stopped.
    /// </summary>
    public class SoundSource {
        private readonly Stopwatch clock = new Stopwatch();
        private float startPosition;
        private float stopPosition;
        private bool playing;

        internal SoundSource ( string fileName, float duration ) {
            FileName = fileName;
            Duration = duration;
        }

        public string FileName { get; private set; }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float Duration { get; private set; }

        /// <summary>
        /// Called each time playback has actually begun.
        /// </summary>
        public Action PlaybackStartDelegate { get; set; }

        internal bool IsPlaying { get { return playing; } }

        /// <summary>
        /// Starts playing at startTime seconds into the music (0 when below). From the end of the
        /// music on nothing starts. The output device plays nothing, so the volume goes nowhere.
        /// </summary>
        public void Play2D ( float startTime, float volume ) {
            StopPlaying();
            stopPosition = Math.Max(0, Math.Min(startTime, Duration));
            if ( stopPosition >= Duration ) return;
            startPosition = stopPosition;
            playing = true;
            clock.Restart();
            Action started = PlaybackStartDelegate;
            if ( started != null ) started();
        }

        /// <summary>
        /// Stops the playback where it is; the position stays there.
        /// </summary>
        public void StopPlaying () {
            if ( !playing ) return;
            stopPosition = GetRealPlaybackPosition();
            playing = false;
            clock.Stop();
        }

        /// <summary>
        /// Seconds into the music that the output has reached.
        /// </summary>
        public float GetRealPlaybackPosition () {
            if ( !playing ) return stopPosition;
            return Math.Min(Duration, startPosition + (float)clock.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Decodes the whole first channel into memory.
        /// </summary>
        /// <exception cref="SoundException">The file can no longer be decoded.</exception>
        public WaveData GetFirstChannelData () {
            int stream = OpenStream(FileName);
            try {
                BASS_CHANNELINFO info = Bass.BASS_ChannelGetInfo(stream);
                StreamedWaveData streamed = new StreamedWaveData(stream, info.freq, info.chans);
                float[] data = new float[streamed.NrSamples];
                int count = 0;
                foreach ( float[] chunk in streamed ) {
                    if ( count + chunk.Length > data.Length ) Array.Resize(ref data, count + chunk.Length);
                    Array.Copy(chunk, 0, data, count, chunk.Length);
                    count += chunk.Length;
                }
                if ( count < data.Length ) Array.Resize(ref data, count);
                return new FullWaveData(data, info.freq);
            }
            finally {
                Bass.BASS_StreamFree(stream);
            }
        }

        /// <summary>
        /// Opens the file as a BASS decoding stream of float samples.
        /// </summary>
        /// <exception cref="SoundException">BASS cannot open or decode the file.</exception>
        internal static int OpenStream ( string fileName ) {
            int stream = Bass.BASS_StreamCreateFile(fileName, 0, 0, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
            if ( stream == 0 ) throw new SoundException("Unable to load " + fileName + " (" + Bass.BASS_ErrorGetCode() + ")");
            return stream;
        }
    }
}
