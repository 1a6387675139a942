using System;
using System.Collections.Generic;
using SlimDX;
using Un4seen.Bass;
using ZalraLixShared;

namespace PyroSoundLib {
    /// <summary>
    /// The sound of a show: the music files of its music cues, and the effect sounds placed in the
    /// scene and heard from the camera. Music is decoded through BASS. The sound card is a
    /// stand-in that plays nothing, so effect sounds go nowhere and music playback is a clock
    /// (see SoundSource).
    /// </summary>
    public partial class PyroSoundEngine : IDisposable {
        private readonly List<SoundSource> sources = new List<SoundSource>();

        /// <summary>
        /// Creates the engine on the sound card soundCardNr (-1 is the system's default). The
        /// stand-in sound card is always there, so noSoundCard comes back false.
        /// </summary>
        public PyroSoundEngine ( IFileLoader resources, string contentRoot, bool showDebugOverlay, bool logAllEvents, string sfxPath, IntPtr windowHandle, int soundCardNr, out bool noSoundCard ) {
            noSoundCard = false;
            SoundEffectsEnabled = true;
            WasLoaded = true;
        }

        /// <summary>
        /// Whether a music file is scanned through when it is loaded, so that its length is the
        /// decoded length rather than the one its header gives.
        /// </summary>
        public static bool DoPrescan { get; set; }

        /// <summary>
        /// Whether a sound engine has been created.
        /// </summary>
        public static bool WasLoaded { get; private set; }

        public bool SoundEffectsEnabled { get; set; }

        /// <summary>
        /// Loads the effect sounds into the sound card. The stand-in sound card takes none, so
        /// there is nothing to load.
        /// </summary>
        public void StartSoundLoading () {
        }

        /// <summary>
        /// Loads a music file.
        /// </summary>
        /// <exception cref="SoundException">BASS cannot open or decode the file.</exception>
        public SoundSource LoadMusic ( string fileName ) {
            int stream = SoundSource.OpenStream(fileName);
            try {
                BASS_CHANNELINFO info = Bass.BASS_ChannelGetInfo(stream);
                long nrSamples = DoPrescan ? CountSamples(stream, info.chans) : Bass.BASS_ChannelGetLength(stream) / 4 / info.chans;
                SoundSource source = new SoundSource(fileName, (float)( (double)nrSamples / info.freq ));
                lock ( sources ) sources.Add(source);
                return source;
            }
            finally {
                Bass.BASS_StreamFree(stream);
            }
        }

        /// <summary>
        /// Decodes the stream to its end and counts the samples of one channel.
        /// </summary>
        private static long CountSamples ( int stream, int nrOfChannels ) {
            float[] buffer = new float[65536];
            long count = 0;
            int bytes;
            while ( ( bytes = Bass.BASS_ChannelGetData(stream, buffer, buffer.Length * 4) ) > 0 ) {
                count += bytes / 4 / nrOfChannels;
            }
            if ( bytes == -1 && Bass.BASS_ErrorGetCode() != BASSError.BASS_ERROR_ENDED ) throw new SoundException("Unable to scan the music (" + Bass.BASS_ErrorGetCode() + ")");
            return count;
        }

        /// <summary>
        /// Plays an effect sound at a point of the scene; the stand-in sound card plays nothing.
        /// </summary>
        public void PlaySound ( Vector3 position, PyroSoundUsage usage, float size, float distanceScale ) {
        }

        /// <summary>
        /// Plays a whistle for duration seconds at a point of the scene; the stand-in sound card
        /// plays nothing.
        /// </summary>
        public void PlayWhistle ( float duration, Vector3 position, float volume, float intensity ) {
        }

        /// <summary>
        /// Plays crackling for duration seconds at a point of the scene; the stand-in sound card
        /// plays nothing.
        /// </summary>
        public void PlayCrackling ( float duration, Vector3 position ) {
        }

        /// <summary>
        /// Called each frame with the show's time and the camera, which is the listener. Music that
        /// started playing is heard from this time on, and music that stopped until this time;
        /// music that has played to its end, in show time, stops.
        /// </summary>
        public void Frame ( double time, Vector3 listenerPosition, Vector3 listenerDirection, Vector3 listenerUp ) {
            lock ( sources ) {
                foreach ( SoundSource source in sources ) {
                    if ( source.IsPlaying ) {
                        if ( double.IsNaN(source.HeardFrom) ) source.HeardFrom = time;
                        if ( source.StartPosition + time - source.HeardFrom >= source.Duration ) source.StopPlaying();
                    }
                    if ( !source.IsPlaying && !double.IsNaN(source.HeardFrom) && double.IsNaN(source.HeardUntil) ) source.HeardUntil = time;
                }
            }
        }

        /// <summary>
        /// The music that a recorded frame hears: sampleCount samples of 16-bit stereo PCM at 44.1
        /// kHz from the show time on, the mix of all music heard playing then (up to its end), each
        /// from its playback position at that time; silence where none plays.
        /// </summary>
        /// <exception cref="SoundException">A music file can no longer be decoded.</exception>
        public byte[] MixMusic ( double time, int sampleCount ) {
            float[] mix = new float[sampleCount * 2];
            lock ( sources ) {
                foreach ( SoundSource source in sources ) {
                    if ( !double.IsNaN(source.HeardFrom) && !( source.HeardUntil <= time ) ) source.MixInto(mix, 44100, source.StartPosition + time - source.HeardFrom);
                }
            }
            byte[] pcm = new byte[mix.Length * 2];
            for ( int i = 0; i < mix.Length; i++ ) {
                short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(mix[i] * 32768)));
                pcm[2 * i] = (byte)sample;
                pcm[2 * i + 1] = (byte)( sample >> 8 );
            }
            return pcm;
        }

        /// <summary>
        /// Stops all music.
        /// </summary>
        public void Dispose () {
            lock ( sources ) {
                foreach ( SoundSource source in sources ) {
                    source.StopPlaying();
                }
                sources.Clear();
            }
        }
    }
}
