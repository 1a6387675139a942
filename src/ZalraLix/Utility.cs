using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using ZalraLix.Serialization;

namespace ZalraLix
{
    /// <summary>
    /// Small helpers used all over the program: disposing, hashing, file names and time text.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Disposes the object, if there is one, and clears the reference.
        /// </summary>
        public static void DisposeAndNull<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// Disposes every element of the array and clears each slot; the array itself stays.
        /// </summary>
        public static void DisposeAndNull<T>(T[] objects) where T : class, IDisposable
        {
            if (objects == null)
                return;
            for (int i = 0; i < objects.Length; i++)
            {
                DisposeAndNull(ref objects[i]);
            }
        }

        /// <summary>
        /// MD5 of the stream from its current position to the end.
        /// </summary>
        public static byte[] GetMD5hash(Stream stream)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(stream);
            }
        }

        /// <summary>
        /// MD5 of the whole stream: it is read from the beginning, whatever its position.
        /// </summary>
        public static Hash16Byte GetMD5hashFromStream(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            return new Hash16Byte(GetMD5hash(stream));
        }

        public static Hash16Byte GetMD5hashFromFile(string filename)
        {
            using (var fs = File.OpenRead(filename))
            {
                return new Hash16Byte(GetMD5hash(fs));
            }
        }

        /// <summary>
        /// Characters that may not stand in a file name, on this system or on Windows.
        /// </summary>
        static readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }).Distinct().ToArray();

        /// <summary>
        /// Replaces every character that may not stand in a file name with an underscore, so
        /// "a/b:c" becomes "a_b_c". Null gives an empty name.
        /// </summary>
        public static string MakeValidFileName(string name)
        {
            if (name == null)
                return string.Empty;
            var sb = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                sb.Append(Array.IndexOf(invalidFileNameChars, c) >= 0 ? '_' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Formats a time in seconds. The time is first rounded to decimalPlaces decimals.
        /// A format with braces is a composite format with {0} the sign ("-" or empty), {1} the
        /// whole minutes, {2} ":" and {3} the seconds within the minute, so "{0}{1:0}{2}{3:00}"
        /// gives "1:05" for 65 s. Any other format is a pattern of h, m, s and f letters (runs of
        /// one letter form a field, zero padded to the run's length; f and F give the fraction
        /// digits), other characters are copied; text in quotes or after a backslash is copied as
        /// it is. The largest unit in the pattern holds the whole time, so "mm:ss.ff" gives
        /// "01:05.07" and "s:fff" gives "65:070" for 65.07 s.
        /// </summary>
        public static string TimeToString(float time, string format, int decimalPlaces)
        {
            double rounded = Math.Round((double)time, Math.Max(0, Math.Min(decimalPlaces, 7)), MidpointRounding.AwayFromZero);
            string sign = rounded < 0 ? "-" : string.Empty;
            long ticks = (long)Math.Round(Math.Abs(rounded) * TimeSpan.TicksPerSecond);
            var span = new TimeSpan(ticks);

            if (format.IndexOf('{') >= 0)
            {
                long minutes = (long)span.TotalMinutes;
                double seconds = (ticks - minutes * TimeSpan.TicksPerMinute) / (double)TimeSpan.TicksPerSecond;
                return string.Format(CultureInfo.InvariantCulture, format, sign, minutes, ":", seconds);
            }

            bool hasHours = format.IndexOf('h') >= 0 || format.IndexOf('H') >= 0;
            bool hasMinutes = format.IndexOf('m') >= 0;
            var sb = new StringBuilder(sign);
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c == '\\' && i + 1 < format.Length)
                {
                    sb.Append(format[++i]);
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    int end = format.IndexOf(c, i + 1);
                    if (end < 0)
                        end = format.Length;
                    sb.Append(format, i + 1, end - i - 1);
                    i = end;
                    continue;
                }
                int run = 1;
                while (i + run < format.Length && format[i + run] == c)
                    run++;
                long value;
                switch (c)
                {
                    case 'h':
                    case 'H':
                        value = (long)span.TotalHours;
                        break;
                    case 'm':
                        value = hasHours ? span.Minutes : (long)span.TotalMinutes;
                        break;
                    case 's':
                        value = hasMinutes || hasHours ? span.Seconds : (long)span.TotalSeconds;
                        break;
                    case 'f':
                    case 'F':
                        {
                            int digits = Math.Min(run, 7);
                            long fraction = (ticks % TimeSpan.TicksPerSecond) / (long)Math.Pow(10, 7 - digits);
                            sb.Append(fraction.ToString(new string('0', digits), CultureInfo.InvariantCulture));
                            i += run - 1;
                            continue;
                        }
                    default:
                        sb.Append(c, run);
                        i += run - 1;
                        continue;
                }
                sb.Append(value.ToString(new string('0', run), CultureInfo.InvariantCulture));
                i += run - 1;
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when both are null or both are of exactly the same type.
        /// </summary>
        public static bool TypeEquals(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            return a.GetType() == b.GetType();
        }

        /// <summary>
        /// The color as Visual Basic's RGB function gives it: red + 256 * green + 65536 * blue.
        /// </summary>
        public static int ColorToRGBVisualBasicCompatible(Color color)
        {
            return color.R + (color.G << 8) + (color.B << 16);
        }

        /// <summary>
        /// Name of the font family for text drawn into the 3D view and exported drawings: the
        /// system's sans-serif family.
        /// </summary>
        public static string GetSuitableFontFor3DDisplay()
        {
            return FontFamily.GenericSansSerif.Name;
        }

        public static bool IsVisualStylesEnabled()
        {
            return Application.RenderWithVisualStyles;
        }
    }
}
