/*
 * Copies a mono 16-bit wave file to a new file with silence added at the start. It writes
 * round(seconds × sample rate) zero samples, then copies every remaining sample of the input.
 */
using System;

namespace ZalraLix
{
    /// <summary>
    /// Some utility functions for working with .wav files
    /// </summary>
    public static class WaveUtil
    {
        /// <summary>
        /// Insert silence at the beginning in a wavefile.
        /// </summary>
        public static void InsertSilence(string waveFile, string outputWaveFile, float secondsOfSilence)
        {
            WaveFile wav = new WaveFile();
            WaveFile dst = new WaveFile();
            wav.OpenWaveFile(waveFile, WaveFile.OpenMode.Read);
            dst.CreateWaveFile(outputWaveFile, wav.IsMono(), wav.GetSampleRate(), wav.GetBitRate());
            if (!wav.IsMono()) throw new NotImplementedException("Need mono");
            if (wav.GetBitRate() != 16) throw new NotImplementedException("Need 16 bits");

            // For example, 0.5 seconds at 44100 Hz gives 22050 two-byte zero samples. The checked
            // cast throws if the count overflows an int.
            int n = checked((int)System.Math.Round(secondsOfSilence * wav.GetSampleRate()));
            for (int i = 0; i < n; i++)
                dst.WriteSample(new byte[2]);

            while (wav.GetBytesLeft() > 0)
                dst.WriteSample(wav.ReadSample());

            dst.Close();
            wav.Close();
        }
    }
}
