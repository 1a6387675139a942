// Stand-in for BASS.NET (namespace Un4seen.Bass), which wraps the native bass.dll. Written from
// its caller (PyroSoundLib's StreamedWaveData). Decoding is real: a stream reads an uncompressed
// PCM WAV file (8 or 16 bit, mono or stereo; the RIFF header is read here) and hands its samples
// out as 32-bit floats, interleaved, as a BASS decoding stream with BASS_SAMPLE_FLOAT does. Any
// other file is refused with BASS_ERROR_FILEFORM. There is no sound output.
// Nothing in the tree creates a stream handle (StreamedWaveData is given one), so
// BASS_StreamCreateFile, BASS_ChannelGetInfo and BASS_StreamFree are here for the code that
// will: they are the calls that make and describe such a handle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Un4seen.Bass
{
    public enum BASSError
    {
        BASS_OK = 0,
        BASS_ERROR_FILEOPEN = 2,
        BASS_ERROR_HANDLE = 5,
        BASS_ERROR_POSITION = 7,
        BASS_ERROR_FILEFORM = 41,
        BASS_ERROR_ENDED = 45,
    }

    [Flags]
    public enum BASSFlag
    {
        BASS_DEFAULT = 0,
        BASS_SAMPLE_FLOAT = 0x100,
        BASS_STREAM_DECODE = 0x200000,
    }

    public sealed class BASS_CHANNELINFO
    {
        public int freq;
        public int chans;
    }

    public static class Bass
    {
        private sealed class WaveStream
        {
            public FileStream File;
            public long DataStart;
            public long FrameCount;
            public int Channels;
            public int Bits;
            public int Rate;
            public long Position;
        }

        private static readonly Dictionary<int, WaveStream> streams = new Dictionary<int, WaveStream>();
        private static int lastHandle = 0x10000;

        [ThreadStatic]
        private static BASSError error;

        /// <summary>
        /// Opens a PCM WAV file as a decoding stream; the file starts at offset and, when length is
        /// above 0, ends after length bytes. The flags are accepted; data is always float.
        /// Returns the handle, or 0 with the error code set.
        /// </summary>
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags)
        {
            FileStream fs;
            try
            {
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e)
            {
                if (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    error = BASSError.BASS_ERROR_FILEOPEN;
                    return 0;
                }
                throw;
            }
            WaveStream stream = ReadHeader(fs, offset, length > 0 ? offset + length : fs.Length);
            if (stream == null)
            {
                fs.Dispose();
                error = BASSError.BASS_ERROR_FILEFORM;
                return 0;
            }
            lock (streams)
            {
                lastHandle++;
                streams.Add(lastHandle, stream);
                error = BASSError.BASS_OK;
                return lastHandle;
            }
        }

        public static bool BASS_StreamFree(int handle)
        {
            WaveStream stream;
            lock (streams)
            {
                if (!streams.TryGetValue(handle, out stream))
                {
                    error = BASSError.BASS_ERROR_HANDLE;
                    return false;
                }
                streams.Remove(handle);
            }
            lock (stream)
            {
                stream.File.Dispose();
            }
            error = BASSError.BASS_OK;
            return true;
        }

        public static BASS_CHANNELINFO BASS_ChannelGetInfo(int handle)
        {
            WaveStream stream = Find(handle);
            return stream == null ? null : new BASS_CHANNELINFO { freq = stream.Rate, chans = stream.Channels };
        }

        /// <summary>
        /// Length in bytes of the float data (4 bytes per sample per channel), or -1.
        /// </summary>
        public static long BASS_ChannelGetLength(int handle)
        {
            WaveStream stream = Find(handle);
            return stream == null ? -1 : stream.FrameCount * stream.Channels * 4;
        }

        /// <summary>
        /// Moves to a byte position of the float data (rounded down to a whole frame).
        /// </summary>
        public static bool BASS_ChannelSetPosition(int handle, long pos)
        {
            WaveStream stream = Find(handle);
            if (stream == null)
            {
                return false;
            }
            long frame = pos / (stream.Channels * 4);
            if (pos < 0 || frame > stream.FrameCount)
            {
                error = BASSError.BASS_ERROR_POSITION;
                return false;
            }
            lock (stream)
            {
                stream.Position = frame;
            }
            return true;
        }

        /// <summary>
        /// Decodes up to length bytes (whole frames) into buffer and returns the bytes written, or
        /// -1: BASS_ERROR_ENDED at the end of the stream, BASS_ERROR_HANDLE for a bad handle.
        /// </summary>
        public static int BASS_ChannelGetData(int handle, float[] buffer, int length)
        {
            WaveStream stream = Find(handle);
            if (stream == null)
            {
                return -1;
            }
            lock (stream)
            {
                int frameBytes = stream.Channels * stream.Bits / 8;
                long frames = Math.Min((length & 0x3FFFFFFF) / 4, buffer.Length) / stream.Channels;
                frames = Math.Min(frames, stream.FrameCount - stream.Position);
                if (frames <= 0 && stream.Position >= stream.FrameCount)
                {
                    error = BASSError.BASS_ERROR_ENDED;
                    return -1;
                }
                byte[] raw = new byte[frames * frameBytes];
                stream.File.Position = stream.DataStart + stream.Position * frameBytes;
                int read = 0;
                while (read < raw.Length)
                {
                    int n = stream.File.Read(raw, read, raw.Length - read);
                    if (n <= 0)
                    {
                        throw new EndOfStreamException("The WAV file became shorter while it was read.");
                    }
                    read += n;
                }
                int samples = raw.Length * 8 / stream.Bits;
                for (int i = 0; i < samples; i++)
                {
                    buffer[i] = stream.Bits == 8 ? (raw[i] - 128) / 128f : (short)(raw[2 * i] | (raw[2 * i + 1] << 8)) / 32768f;
                }
                stream.Position += frames;
                error = BASSError.BASS_OK;
                return samples * 4;
            }
        }

        public static BASSError BASS_ErrorGetCode()
        {
            return error;
        }

        private static WaveStream Find(int handle)
        {
            WaveStream stream;
            lock (streams)
            {
                if (streams.TryGetValue(handle, out stream))
                {
                    error = BASSError.BASS_OK;
                    return stream;
                }
            }
            error = BASSError.BASS_ERROR_HANDLE;
            return null;
        }

        /// <summary>
        /// Reads the RIFF WAVE chunks between start and end; null unless it is 8/16-bit mono or
        /// stereo PCM with a data chunk.
        /// </summary>
        private static WaveStream ReadHeader(FileStream fs, long start, long end)
        {
            BinaryReader reader = new BinaryReader(fs);
            WaveStream stream = null;
            try
            {
                fs.Position = start;
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                {
                    return null;
                }
                reader.ReadUInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                {
                    return null;
                }
                while (fs.Position + 8 <= end)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    long size = reader.ReadUInt32();
                    long next = fs.Position + size + (size & 1);
                    if (id == "fmt " && size >= 16)
                    {
                        int tag = reader.ReadUInt16();
                        int channels = reader.ReadUInt16();
                        int rate = reader.ReadInt32();
                        reader.ReadUInt32();
                        int blockAlign = reader.ReadUInt16();
                        int bits = reader.ReadUInt16();
                        if (tag != 1 || (channels != 1 && channels != 2) || (bits != 8 && bits != 16) || rate <= 0 || blockAlign != channels * bits / 8)
                        {
                            return null;
                        }
                        stream = new WaveStream { File = fs, Channels = channels, Bits = bits, Rate = rate };
                    }
                    else if (id == "data" && stream != null)
                    {
                        stream.DataStart = fs.Position;
                        stream.FrameCount = Math.Min(size, end - fs.Position) / (stream.Channels * stream.Bits / 8);
                        return stream;
                    }
                    fs.Position = next;
                }
            }
            catch (EndOfStreamException)
            {
            }
            return null;
        }
    }
}
