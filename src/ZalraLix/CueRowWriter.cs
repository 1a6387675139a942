/*
 * Turns a sorted list of exported cues into rows of text. WriteAll first emits the header row if
 * there is one, then walks ed.CuesSorted, wraps each cue in an ExportCueToTextArgs with a 1-based
 * index, and fills one string per column by evaluating that column. Each row goes to the abstract
 * WriteRow, which subclasses implement, so headers and data share one output path. The static
 * helpers build CueValueGetter delegates from constants, times and floats for use as column
 * calculations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalraLix.Export;

namespace ZalraLix
{
    abstract class CueRowWriter : IDisposable
    {
        protected readonly IList<string> Headers;
        static internal readonly CueValueGetter EmptyText = cue => "";
        protected readonly IList<ExportColumn> Columns;
        static internal readonly CueValueGetter ModuleName = cue => cue.cue.ChannelAsg.Module.GetName();
        static public readonly CueValueGetter MusicTitle = cue => cue.cue.MusicTitleOrEmpty;
        static public readonly CueValueGetter AngleText = cue => cue.cue.AngleDegrees;

        internal delegate T ArgGetter<T>(ExportCueToTextArgs cue);

        protected abstract void WriteRow(string[] row);

        public CueRowWriter(IList<string> StarterFuseHeaderText, IList<ExportColumn> dataCalculations)
        {
            this.Columns = dataCalculations;
            this.Headers = StarterFuseHeaderText;
        }

        static internal CueValueGetter ConstantText(string text)
        {
            return cue => text;
        }

        static internal CueValueGetter FormatTime(ArgGetter<float> time, string prefix, int decimalPlaces)
        {
            return cue => Utility.TimeToString(time(cue), prefix, decimalPlaces);
        }
        /// <summary>
        /// Adds the cue's global start time to the statistics' rising time. For example, a rising
        /// time of 1.5 and a global start of 10 give 11.5.
        /// </summary>
        static internal float GetGlobalRisingTime(ExportCueToTextArgs cue)
        {
            return cue.GetStatistics().RisingTime + cue.cue.GlobalStartTime;
        }
        static public float GetRisingTime(ExportCueToTextArgs cue)
        {
            return cue.GetStatistics().RisingTime;
        }
        /// <summary>
        /// Returns an empty string when the value is exactly 0.0f. Otherwise it defers to
        /// FormatFloat, which uses baseUnit as the numeric format string. For example, 0 gives ""
        /// and 2.5 with "0.0" gives "2.5".
        /// </summary>
        static internal CueValueGetter FormatIfNonZero(ArgGetter<float> value, string baseUnit, CultureInfo numberFormat)
        {
            return cue =>
            {
                var val = value(cue);
                if (val == 0.0f)
                    return string.Empty;
                return FormatFloat(value, baseUnit, numberFormat)(cue);
            };
        }

        static internal CueValueGetter FormatFloat(ArgGetter<float> value,
            string baseUnit, CultureInfo numberFormat)
        {
            return cue => value(cue).ToString(baseUnit, numberFormat);
        }

        virtual public void Dispose()
        {

        }

        public void WriteAll(EffectStatisticsProvider weatherAndSingleStarter, ExportData<ExportCue> ed)
        {
            if (Headers.Count > 0)
                WriteRow(Headers.ToArray());

            // The counter starts at 1, so the first data row gets index 1. It counts cues, not
            // written rows, so the header row does not shift it.
            int index = 1;
            foreach (ExportCue r in ed.CuesSorted)
            {
                // Each row has exactly Columns.Count cells, and column i always fills cell i.
                string[] newRow = new string[Columns.Count];

                var args = new ExportCueToTextArgs(weatherAndSingleStarter, r, index);

                for (int i = 0; i < newRow.Length; ++i)
                {
                    newRow[i] = Columns[i].Evaluate(args);
                }
                WriteRow(newRow);

                index += 1;
            }
        }
    }
}
