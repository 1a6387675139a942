// Stand-in for the project's customised AviFile wrapper (namespace AviFile), which calls the
// Windows AVI functions of avifil32.dll. Written from its callers. Writing is real: an
// uncompressed RIFF AVI 1.0 file with avih/strh/strf headers, BI_RGB frames (24- or 32-bit as the
// first frame's PixelFormat; rows bottom-up) in '00db' chunks, an optional PCM audio stream
// from a WAV file in '01wb' chunks, and an idx1 index. The Windows codec choice is a plain
// stand-in: no dialog is shown and frames are always stored uncompressed. A RIFF file holds at
// most 4 GB; a frame past that throws an IOException.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace AviFile
{
    public class CodecNotAvailableException : Exception
    {
        public CodecNotAvailableException(string message)
            : base(message)
        {
        }
    }

    public class AviManager
    {
        // Bytes kept after the RIFF header for the hdrl list and a JUNK filler; the movi list follows.
        private const int HeaderSpace = 500;
        // Where the movi list's 'movi' code stands; idx1 offsets count from there.
        private const long MoviStart = 12 + HeaderSpace + 8;

        private readonly object sync = new object();
        private readonly List<uint[]> index = new List<uint[]>();
        private FileStream file;
        private BinaryWriter writer;
        private VideoStream video;
        private int streamCount;
        private int maxChunk;
        private byte[] audioFormat;
        private int audioStreamNr;
        private long audioBytes;
        private int audioChunk;

        /// <summary>
        /// Creates the file; open (appending to an existing file) is not supported here.
        /// </summary>
        public AviManager(string fileName, bool open)
        {
            if (open)
            {
                throw new NotSupportedException("This AviFile stand-in only creates new files.");
            }
            file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            writer = new BinaryWriter(file);
            writer.Write(new byte[12 + HeaderSpace]);
            writer.Write(FourCC("LIST"));
            writer.Write(0u);
            writer.Write(FourCC("movi"));
        }

        /// <summary>
        /// Adds the video stream and writes firstFrame as its first frame. The compression flags
        /// and the owner window (of the Windows codec dialog) are accepted and ignored.
        /// </summary>
        public VideoStream AddVideoStream(bool isCompressed, double frameRate, CapturedFrame firstFrame, IWin32Window owner, bool useCodecCompression)
        {
            lock (sync)
            {
                CheckOpen();
                if (video != null)
                {
                    throw new InvalidOperationException("The AVI file already has a video stream.");
                }
                if (!(frameRate > 0) || firstFrame.Width <= 0 || firstFrame.Height <= 0)
                {
                    throw new ArgumentException("The frame rate and the frame size must be above 0.");
                }
                int bits = VideoStream.BitsOf(firstFrame.PixelFormat);
                if (bits == 0)
                {
                    throw new CodecNotAvailableException("Frames of " + firstFrame.PixelFormat + " can't be stored uncompressed; 24- and 32-bit RGB can.");
                }
                video = new VideoStream(this, streamCount++, firstFrame.Width, firstFrame.Height, bits, frameRate);
            }
            video.AddFrame(firstFrame);
            return video;
        }

        /// <summary>
        /// Adds the PCM audio of a WAV file as a stream, after startAtFrameIndex frames of silence.
        /// </summary>
        public void AddAudioStream(string waveFileName, int startAtFrameIndex)
        {
            lock (sync)
            {
                CheckOpen();
                if (audioFormat != null)
                {
                    throw new InvalidOperationException("The AVI file already has an audio stream.");
                }
                using (FileStream wave = new FileStream(waveFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryReader reader = new BinaryReader(wave);
                    long dataSize = FindWaveData(reader, out audioFormat);
                    int blockAlign = BitConverter.ToUInt16(audioFormat, 12);
                    int rate = BitConverter.ToInt32(audioFormat, 4);
                    audioStreamNr = streamCount++;
                    audioChunk = Math.Max(blockAlign, BitConverter.ToInt32(audioFormat, 8) / blockAlign * blockAlign);
                    uint id = ChunkId(audioStreamNr, "wb");
                    byte[] buffer = new byte[audioChunk];
                    long silence = 0;
                    if (video != null && startAtFrameIndex > 0)
                    {
                        silence = (long)Math.Round(startAtFrameIndex / video.FrameRate * rate) * blockAlign;
                        if (BitConverter.ToUInt16(audioFormat, 14) == 8)
                        {
                            for (int i = 0; i < buffer.Length; i++)
                            {
                                buffer[i] = 0x80;
                            }
                        }
                    }
                    for (long left = silence; left > 0; left -= audioChunk)
                    {
                        WriteChunk(id, buffer, (int)Math.Min(left, audioChunk));
                    }
                    dataSize -= dataSize % blockAlign;
                    for (long left = dataSize; left > 0; left -= audioChunk)
                    {
                        int count = (int)Math.Min(left, audioChunk);
                        if (reader.Read(buffer, 0, count) != count)
                        {
                            throw new EndOfStreamException("The WAV file '" + waveFileName + "' ends inside its data.");
                        }
                        WriteChunk(id, buffer, count);
                    }
                    audioBytes = silence + dataSize;
                }
            }
        }

        /// <summary>
        /// Writes the index and the headers and closes the file; later calls do nothing.
        /// </summary>
        public void Close()
        {
            lock (sync)
            {
                if (file == null)
                {
                    return;
                }
                long moviEnd = file.Position;
                writer.Write(FourCC("idx1"));
                writer.Write((uint)(index.Count * 16));
                foreach (uint[] entry in index)
                {
                    writer.Write(entry[0]);
                    writer.Write(0x10u);
                    writer.Write(entry[1]);
                    writer.Write(entry[2]);
                }
                long end = file.Position;
                file.Position = 0;
                writer.Write(FourCC("RIFF"));
                writer.Write((uint)(end - 8));
                writer.Write(FourCC("AVI "));
                writer.Write(BuildHeader());
                writer.Write(FourCC("LIST"));
                writer.Write((uint)(moviEnd - MoviStart));
                writer.Dispose();
                file = null;
            }
        }

        internal void WriteFrame(VideoStream stream, CapturedFrame frame)
        {
            lock (sync)
            {
                CheckOpen();
                WriteChunk(ChunkId(stream.Number, "db"), stream.ToDib(frame), stream.FrameSize);
                stream.FrameCount++;
            }
        }

        private void CheckOpen()
        {
            if (file == null)
            {
                throw new ObjectDisposedException("AviManager", "The AVI file is closed.");
            }
        }

        private void WriteChunk(uint id, byte[] data, int count)
        {
            int padded = count + (count & 1);
            if (file.Position + 8 + padded + (index.Count + 1) * 16L + 8 > uint.MaxValue)
            {
                throw new IOException("The AVI file would pass the 4 GB limit of a RIFF file.");
            }
            index.Add(new uint[] { id, (uint)(file.Position - MoviStart), (uint)count });
            writer.Write(id);
            writer.Write((uint)count);
            writer.Write(data, 0, count);
            if (padded != count)
            {
                writer.Write((byte)0);
            }
            maxChunk = Math.Max(maxChunk, count);
        }

        /// <summary>
        /// The hdrl list (avih, then one strl per stream) and a JUNK chunk, HeaderSpace bytes.
        /// </summary>
        private byte[] BuildHeader()
        {
            MemoryStream memory = new MemoryStream();
            BinaryWriter w = new BinaryWriter(memory);
            w.Write(FourCC("LIST"));
            w.Write(0u);
            w.Write(FourCC("hdrl"));
            w.Write(FourCC("avih"));
            w.Write(56u);
            double bytesPerSecond = (video == null ? 0 : (video.FrameSize + 8) * video.FrameRate) + (audioFormat == null ? 0 : BitConverter.ToInt32(audioFormat, 8));
            w.Write(video == null ? 0u : (uint)Math.Round(1e6 * video.Scale / video.Rate));
            w.Write((uint)Math.Min(uint.MaxValue, Math.Ceiling(bytesPerSecond)));
            w.Write(0u);
            w.Write(0x10u);
            w.Write(video == null ? 0u : (uint)video.FrameCount);
            w.Write(0u);
            w.Write((uint)streamCount);
            w.Write((uint)maxChunk);
            w.Write(video == null ? 0u : (uint)video.Width);
            w.Write(video == null ? 0u : (uint)video.Height);
            w.Write(new byte[16]);
            for (int nr = 0; nr < streamCount; nr++)
            {
                bool isVideo = video != null && nr == video.Number;
                long listStart = memory.Position;
                w.Write(FourCC("LIST"));
                w.Write(0u);
                w.Write(FourCC("strl"));
                w.Write(FourCC("strh"));
                w.Write(56u);
                w.Write(FourCC(isVideo ? "vids" : "auds"));
                w.Write(0u);
                w.Write(0u);
                w.Write(0u);
                w.Write(0u);
                if (isVideo)
                {
                    w.Write(video.Scale);
                    w.Write(video.Rate);
                    w.Write(0u);
                    w.Write((uint)video.FrameCount);
                    w.Write((uint)video.FrameSize);
                    w.Write(uint.MaxValue);
                    w.Write(0u);
                    w.Write((short)0);
                    w.Write((short)0);
                    w.Write((short)video.Width);
                    w.Write((short)video.Height);
                    w.Write(FourCC("strf"));
                    w.Write(40u);
                    w.Write(40u);
                    w.Write(video.Width);
                    w.Write(video.Height);
                    w.Write((short)1);
                    w.Write((short)video.Bits);
                    w.Write(0u);
                    w.Write((uint)video.FrameSize);
                    w.Write(new byte[16]);
                }
                else
                {
                    uint blockAlign = BitConverter.ToUInt16(audioFormat, 12);
                    w.Write(blockAlign);
                    w.Write(BitConverter.ToUInt32(audioFormat, 8));
                    w.Write(0u);
                    w.Write((uint)(audioBytes / blockAlign));
                    w.Write((uint)audioChunk);
                    w.Write(uint.MaxValue);
                    w.Write(blockAlign);
                    w.Write(0L);
                    w.Write(FourCC("strf"));
                    w.Write(18u);
                    w.Write(audioFormat);
                    w.Write((short)0);
                }
                PatchSize(memory, listStart);
            }
            PatchSize(memory, 0);
            if (memory.Length > HeaderSpace - 8)
            {
                throw new InvalidOperationException("The AVI headers do not fit their space.");
            }
            uint junk = (uint)(HeaderSpace - memory.Length - 8);
            w.Write(FourCC("JUNK"));
            w.Write(junk);
            memory.SetLength(HeaderSpace);
            return memory.ToArray();
        }

        /// <summary>
        /// Writes the size of the list that starts at start, which runs to the end of the memory.
        /// </summary>
        private static void PatchSize(MemoryStream memory, long start)
        {
            long end = memory.Position;
            memory.Position = start + 4;
            memory.Write(BitConverter.GetBytes((uint)(end - start - 8)), 0, 4);
            memory.Position = end;
        }

        /// <summary>
        /// Finds the fmt chunk (16-bit PCM fields kept in format) and the data chunk of a RIFF WAVE
        /// file; returns the data size, with the reader at the data.
        /// </summary>
        private static long FindWaveData(BinaryReader reader, out byte[] format)
        {
            Stream wave = reader.BaseStream;
            format = null;
            string riff = Encoding.ASCII.GetString(reader.ReadBytes(4));
            reader.ReadUInt32();
            if (riff != "RIFF" || Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
            {
                throw new InvalidDataException("The audio file is not a RIFF WAVE file.");
            }
            while (wave.Position + 8 <= wave.Length)
            {
                string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                long size = reader.ReadUInt32();
                long next = wave.Position + size + (size & 1);
                if (id == "fmt " && size >= 16)
                {
                    format = reader.ReadBytes(16);
                    if (BitConverter.ToUInt16(format, 0) != 1 || BitConverter.ToUInt16(format, 12) == 0 || BitConverter.ToInt32(format, 8) <= 0)
                    {
                        throw new InvalidDataException("The audio file is not PCM.");
                    }
                }
                else if (id == "data" && format != null)
                {
                    return Math.Min(size, wave.Length - wave.Position);
                }
                wave.Position = next;
            }
            throw new InvalidDataException("The audio file has no PCM format and data chunks.");
        }

        private static uint ChunkId(int streamNr, string type)
        {
            return FourCC(streamNr.ToString("00") + type);
        }

        private static uint FourCC(string code)
        {
            return (uint)(code[0] | code[1] << 8 | code[2] << 16 | code[3] << 24);
        }
    }

    public class VideoStream
    {
        private readonly AviManager manager;
        private readonly byte[] dib;

        internal VideoStream(AviManager manager, int number, int width, int height, int bits, double frameRate)
        {
            this.manager = manager;
            Number = number;
            Width = width;
            Height = height;
            Bits = bits;
            FrameRate = frameRate;
            Rate = (uint)Math.Max(1, Math.Round(frameRate * 1000));
            Scale = 1000;
            for (uint a = Rate, b = Scale; ; )
            {
                if (b == 0)
                {
                    Rate /= a;
                    Scale /= a;
                    break;
                }
                uint t = a % b;
                a = b;
                b = t;
            }
            RowSize = (width * bits / 8 + 3) & ~3;
            dib = new byte[RowSize * height];
        }

        internal int Number { get; private set; }
        internal int Width { get; private set; }
        internal int Height { get; private set; }
        internal int Bits { get; private set; }
        internal double FrameRate { get; private set; }
        internal uint Rate { get; private set; }
        internal uint Scale { get; private set; }
        internal int RowSize { get; private set; }
        internal int FrameSize { get { return dib.Length; } }
        internal int FrameCount { get; set; }

        /// <summary>
        /// Appends a frame of the stream's size and bit depth.
        /// </summary>
        public void AddFrame(CapturedFrame frame)
        {
            manager.WriteFrame(this, frame);
        }

        /// <summary>
        /// The frame as bottom-up BI_RGB rows of the stream's bit depth, in a reused buffer.
        /// </summary>
        internal byte[] ToDib(CapturedFrame frame)
        {
            if (frame.Width != Width || frame.Height != Height)
            {
                throw new ArgumentException("The frame is " + frame.Width + "x" + frame.Height + ", the video " + Width + "x" + Height + ".");
            }
            IntPtr data;
            int stride;
            frame.GetDataPointer(out data, out stride);
            if (BitsOf(frame.PixelFormat) != Bits)
            {
                throw new ArgumentException("The frame is " + frame.PixelFormat + ", the video " + Bits + "-bit.");
            }
            for (int y = 0; y < Height; y++)
            {
                Marshal.Copy(new IntPtr(data.ToInt64() + (long)y * stride), dib, (Height - 1 - y) * RowSize, Width * Bits / 8);
            }
            return dib;
        }

        /// <summary>
        /// 24 or 32 for the RGB formats stored as they are (BGR or BGRA bytes), else 0.
        /// </summary>
        internal static int BitsOf(PixelFormat format)
        {
            if (format == PixelFormat.Format24bppRgb)
            {
                return 24;
            }
            return format == PixelFormat.Format32bppArgb || format == PixelFormat.Format32bppRgb || format == PixelFormat.Format32bppPArgb ? 32 : 0;
        }
    }
}
