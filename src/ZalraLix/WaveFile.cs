using System;
using System.IO;
using System.Text;
using PrineLio;

namespace ZalraLix
{
    /// <summary>
    /// An uncompressed PCM .wav file, read or written one sample (the values of all channels at
    /// one time) after the other.
    /// </summary>
    public class WaveFile
    {
        public enum OpenMode
        {
            Read
        }

        private const int HeaderSize = 44;
        private FileStream file;
        private WAVFormat format;
        private bool writing;
        private long dataEnd;

        /// <summary>
        /// Opens a PCM .wav file and moves to its first sample.
        /// </summary>
        /// <exception cref="InvalidDataException">The file is not a PCM .wav file.</exception>
        public void OpenWaveFile(string fileName, OpenMode mode)
        {
            file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 65536);
            writing = false;
            try
            {
                BinaryReader reader = new BinaryReader(file);
                if (ReadId(reader) != "RIFF")
                    throw new InvalidDataException(fileName + " is not a .wav file.");
                reader.ReadUInt32();
                if (ReadId(reader) != "WAVE")
                    throw new InvalidDataException(fileName + " is not a .wav file.");
                bool formatRead = false;
                while (file.Position + 8 <= file.Length)
                {
                    string id = ReadId(reader);
                    long size = reader.ReadUInt32();
                    long next = file.Position + size + (size & 1);
                    if (id == "fmt " && size >= 16)
                    {
                        int tag = reader.ReadUInt16();
                        int channels = reader.ReadUInt16();
                        int sampleRate = reader.ReadInt32();
                        reader.ReadUInt32();
                        reader.ReadUInt16();
                        int bits = reader.ReadUInt16();
                        if (tag != 1 || channels < 1 || channels > byte.MaxValue || bits < 8 || bits % 8 != 0)
                            throw new InvalidDataException(fileName + " is not an uncompressed PCM .wav file.");
                        format = new WAVFormat((byte)channels, sampleRate, (short)bits);
                        formatRead = true;
                    }
                    else if (id == "data" && formatRead)
                    {
                        // The first sample is where the file stands now.
                        dataEnd = Math.Min(file.Position + size, file.Length);
                        return;
                    }
                    file.Position = next;
                }
                throw new InvalidDataException(fileName + " holds no samples.");
            }
            catch
            {
                file.Dispose();
                file = null;
                throw;
            }
        }

        /// <summary>
        /// Creates a PCM .wav file (replacing one of the same name) to write samples into; Close
        /// completes its header.
        /// </summary>
        public void CreateWaveFile(string fileName, bool mono, int sampleRate, int bitsPerSample)
        {
            format = new WAVFormat((byte)(mono ? 1 : 2), sampleRate, (short)bitsPerSample);
            file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 65536);
            writing = true;
            int blockAlign = format.NumChannels * format.BitsPerSample / 8;
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(0);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)format.NumChannels);
            writer.Write(sampleRate);
            writer.Write(sampleRate * blockAlign);
            writer.Write((short)blockAlign);
            writer.Write(format.BitsPerSample);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(0);
            writer.Flush();
        }

        public bool IsMono()
        {
            return format.NumChannels == 1;
        }

        public int GetSampleRate()
        {
            return format.SampleRateHz;
        }

        /// <summary>
        /// Bits per value of one channel.
        /// </summary>
        public int GetBitRate()
        {
            return format.BitsPerSample;
        }

        /// <summary>
        /// Bytes of samples not read yet.
        /// </summary>
        public long GetBytesLeft()
        {
            return writing ? 0 : dataEnd - file.Position;
        }

        /// <summary>
        /// Reads the next sample: the bytes of all channels at one time (fewer at a cut-off end).
        /// </summary>
        public byte[] ReadSample()
        {
            int length = (int)Math.Min(format.NumChannels * format.BitsPerSample / 8, GetBytesLeft());
            byte[] sample = new byte[Math.Max(0, length)];
            int read = 0;
            while (read < sample.Length)
            {
                int n = file.Read(sample, read, sample.Length - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return sample;
        }

        public void WriteSample(byte[] sample)
        {
            file.Write(sample, 0, sample.Length);
        }

        /// <summary>
        /// Closes the file; a written file first gets the sizes in its header.
        /// </summary>
        public void Close()
        {
            if (file == null)
                return;
            if (writing)
            {
                long dataSize = file.Length - HeaderSize;
                // Chunks have an even length.
                if ((dataSize & 1) != 0)
                {
                    file.Position = file.Length;
                    file.WriteByte(0);
                }
                BinaryWriter writer = new BinaryWriter(file);
                file.Position = 4;
                writer.Write((uint)(file.Length - 8));
                file.Position = HeaderSize - 4;
                writer.Write((uint)dataSize);
                writer.Flush();
            }
            file.Dispose();
            file = null;
        }

        private static string ReadId(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
