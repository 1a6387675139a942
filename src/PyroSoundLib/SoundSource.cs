using System;
using System.Diagnostics;
using Un4seen.Bass;

namespace PyroSoundLib {
    /// <summary>
    /// A music file loaded by the PyroSoundEngine. Its data is decoded through BASS whenever it is
    /// asked for, so no file stays open. The sound output is a stand-in for the sound card that
    /// plays nothing: playing runs a clock from the start position, which gives the playback
    /// position until the end of the music or until it is stopped. What a playback sounds like at
    /// a time of the show is mixed for recordings (PyroSoundEngine.MixMusic).
    /// </summary>
    public class SoundSource {
        private readonly Stopwatch clock = new Stopwatch();
        private float startPosition;
        private float stopPosition;
        private bool playing;
        private float volume;
        private float[] decoded;
        private int decodedChannels;
        private int decodedRate;

        /// <summary>
        /// The show times from which, and until which, the engine has heard the current playback;
        /// NaN until then.
        /// </summary>
        internal double HeardFrom = double.NaN, HeardUntil = double.NaN;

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
        /// Seconds into the music where the current playback began.
        /// </summary>
        internal float StartPosition { get { return startPosition; } }

        /// <summary>
        /// Starts playing at startTime seconds into the music (0 when below). From the end of the
        /// music on nothing starts. The output device plays nothing, so the volume goes nowhere.
        /// </summary>
        public void Play2D ( float startTime, float volume ) {
            StopPlaying();
            stopPosition = Math.Max(0, Math.Min(startTime, Duration));
            if ( stopPosition >= Duration ) return;
            startPosition = stopPosition;
            this.volume = volume;
            HeardFrom = HeardUntil = double.NaN;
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
        /// Adds the music from position seconds on, at the playback volume, to the stereo mix (left
        /// and right sample after sample, at sampleRate); a mono file is heard on both sides.
        /// Nothing is added past the end of the music.
        /// </summary>
        /// <exception cref="SoundException">The file can no longer be decoded.</exception>
        internal void MixInto ( float[] mix, int sampleRate, double position ) {
            if ( decoded == null ) Decode();
            long frames = decoded.Length / decodedChannels;
            double first = position * decodedRate;
            for ( int i = 0; i < mix.Length / 2; i++ ) {
                long frame = (long)Math.Floor(first + (double)i * decodedRate / sampleRate + 1e-6);
                if ( frame < 0 ) continue;
                if ( frame >= frames ) break;
                long at = frame * decodedChannels;
                mix[2 * i] += decoded[at] * volume;
                mix[2 * i + 1] += decoded[at + ( decodedChannels > 1 ? 1 : 0 )] * volume;
            }
        }

        /// <summary>
        /// Decodes all channels of the file into memory, once.
        /// </summary>
        private void Decode () {
            int stream = OpenStream(FileName);
            try {
                BASS_CHANNELINFO info = Bass.BASS_ChannelGetInfo(stream);
                var data = new System.Collections.Generic.List<float>();
                float[] buffer = new float[65536];
                int bytes;
                while ( ( bytes = Bass.BASS_ChannelGetData(stream, buffer, buffer.Length * 4) ) > 0 ) {
                    for ( int i = 0; i < bytes / 4; i++ ) data.Add(buffer[i]);
                }
                decodedChannels = info.chans;
                decodedRate = info.freq;
                decoded = data.ToArray();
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
