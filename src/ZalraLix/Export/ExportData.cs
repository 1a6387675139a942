using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

namespace ZalraLix.Export
{
    /// <summary>
    /// What an exporter gets of a show: its cues as export cues sorted by start time (cues at the
    /// same time by channel), the firing modules defined in the show and a few facts about it.
    /// </summary>
    public abstract class ExportData
    {
        private readonly List<ExportCue> cues;
        private readonly float lengthOfShow;

        internal ExportData(IEnumerable<ExportCue> cues, IList<FiringSystemModule> definedModules, string showTitle, string musicFilename, string firingSystem, float lengthOfShow)
        {
            this.cues = cues.OrderBy(c => c.GlobalStartTime).ThenBy(c => c.ChannelAsg).ToList();
            this.lengthOfShow = lengthOfShow;
            DefinedModules = definedModules;
            ShowTitle = showTitle;
            MusicFilename = musicFilename;
            FiringSystem = firingSystem;
        }

        public IList<ExportCue> CuesSorted
        {
            get { return cues; }
        }

        public IEnumerable<ExportCue> CuesAsExportCue
        {
            get { return cues; }
        }

        public IList<FiringSystemModule> DefinedModules { get; private set; }

        public string ShowTitle { get; private set; }

        /// <summary>
        /// The file of the show's first music cue that has one, empty without music.
        /// </summary>
        public string MusicFilename { get; private set; }

        /// <summary>
        /// The name of the firing system the channels were assigned for.
        /// </summary>
        public string FiringSystem { get; private set; }

        /// <summary>
        /// Seconds from the show start to the end of its last cue.
        /// </summary>
        public float GetLengthOfShow()
        {
            return lengthOfShow;
        }

        /// <summary>
        /// The number of fireworks the show fires: every effect is calculated once per firework.
        /// </summary>
        public int GetCalculationCount()
        {
            return cues.Sum(c => c.NrFireworks);
        }

        /// <summary>
        /// The cues in lists of one module each, the modules in the order of their first cue.
        /// </summary>
        public List<List<ExportCue>> GroupByModuleIntoList()
        {
            return cues.GroupBy(c => c.ChannelAsg.Module).Select(g => g.ToList()).ToList();
        }

        /// <summary>
        /// The effects fired by the cues, with the number of fireworks of each; cues without a
        /// firework are left out.
        /// </summary>
        public static IList<EffectUsageInfo> GetEffectUsage(IEnumerable<ExportCue> cues)
        {
            var usage = new List<EffectUsageInfo>();
            foreach (var cue in cues)
            {
                EffectIdentifier id = cue.UsedFirework;
                if (ReferenceEquals(id, null))
                    continue;
                EffectUsageInfo info = usage.FirstOrDefault(u => u.ID.Equals(id));
                if (info == null)
                {
                    info = new EffectUsageInfo(id);
                    usage.Add(info);
                }
                info.UsedCount += cue.NrFireworks;
            }
            return usage;
        }

        /// <summary>
        /// Collects the export cues of all cues of the show. The channels are formatted with the
        /// converter of the adapter's firing system, whose module specifications the show's
        /// modules get; steppers without a fire mode of their own fire in the show's fire mode.
        /// </summary>
        internal static ExportData<ExportCue> Create(Choreography choreo, ExportDataProcessing processing, DefaultStepperFireMode mode, FiringSystemInformationToGUIAdapter adapter)
        {
            var args = new Cue.GetCuesForFiringArgs((StepperFireMode)mode, processing.ResetExportMethods);
            var cues = new List<ExportCue>();
            foreach (Cue cue in choreo.Items)
                cue.GetCuesForFiring(0f, args, cues, adapter.Converter);

            adapter.SyncModules(choreo.Modules);
            string music = choreo.GetAllElements<MusicCue>().Select(m => m.MusicFileName).FirstOrDefault(f => !string.IsNullOrEmpty(f)) ?? string.Empty;
            return new ExportData<ExportCue>(cues, choreo.Modules, choreo.HumanReadableFilenameWithoutExtension, music, adapter.FiringSystem, choreo.Duration);
        }
    }

    public class ExportData<T> : ExportData, IEnumerable<T> where T : ExportCue
    {
        private const double PointsPerMM = 72 / 25.4;

        internal ExportData(IEnumerable<T> cues, IList<FiringSystemModule> definedModules, string showTitle, string musicFilename, string firingSystem, float lengthOfShow)
            : base(cues.Cast<ExportCue>(), definedModules, showTitle, musicFilename, firingSystem, lengthOfShow)
        {
        }

        public IEnumerator<T> GetEnumerator()
        {
            return CuesSorted.Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Draws one label per cue, in start order, onto label sheets of the settings' page size.
        /// For each page getPage receives the cues of that page and returns the surface to draw on;
        /// the page is drawn in points (1/72 inch) from its top left corner. A label shows the
        /// cue's number, start time and channel, and below them its description. At most maxPages
        /// pages are drawn; a show without cues gives no page.
        /// </summary>
        public void PrintCuesAsLabels(Func<List<T>, XGraphics> getPage, LabelExportSettings settings, int maxPages)
        {
            int columns = Math.Max(1, settings.Columns);
            int rows = Math.Max(1, settings.Rows);
            double labelWidth = settings.PageWidthMM * PointsPerMM / columns;
            double labelHeight = settings.PageHeightMM * PointsPerMM / rows;
            double padding = Math.Min(labelWidth, labelHeight) * 0.08;
            var titleFont = new XFont(Utility.GetSuitableFontFor3DDisplay(), labelHeight * 0.13, XFontStyle.Bold);
            var textFont = new XFont(Utility.GetSuitableFontFor3DDisplay(), labelHeight * 0.1, XFontStyle.Regular);

            List<T> all = this.ToList();
            int perPage = columns * rows;
            for (int page = 0; page < maxPages && page * perPage < all.Count; page++)
            {
                List<T> onPage = all.Skip(page * perPage).Take(perPage).ToList();
                using (XGraphics gfx = getPage(onPage))
                {
                    var formatter = new XTextFormatter(gfx);
                    for (int i = 0; i < onPage.Count; i++)
                    {
                        T cue = onPage[i];
                        double x = (i % columns) * labelWidth;
                        double y = (i / columns) * labelHeight;
                        gfx.DrawRectangle(XPens.LightGray, x, y, labelWidth, labelHeight);

                        double innerWidth = labelWidth - 2 * padding;
                        double titleHeight = labelHeight * 0.22;
                        string title = "#" + (page * perPage + i + 1) + "  " + Utility.TimeToString(cue.GlobalStartTime, "mm:ss.ff", 2)
                            + "  " + cue.FullAddress;
                        gfx.DrawString(title, titleFont, XBrushes.Black, new XRect(x + padding, y + padding, innerWidth, titleHeight), XStringFormats.TopLeft);
                        formatter.DrawString(cue.Description, textFont, XBrushes.Black,
                            new XRect(x + padding, y + padding + titleHeight, innerWidth, labelHeight - 2 * padding - titleHeight));
                    }
                }
            }
        }
    }
}
