/*
 * Writes a show's cue data to an HTML page and can render the show's fronts as an SVG top view.
 * BeforePopupSettings stores the chosen target path in m_fileInput, and Export later writes to
 * that path. Export writes a header block, one cue table per area or a single list depending on
 * the grouping setting, effect usage tables, a firing module summary, and then opens the finished
 * file. RenderSvg mirrors cloned fronts on Z, draws them, and queues their labels in a
 * SpreadPositionsLayout. PaintReference adds a scale along X with its own tick labels to the same
 * layout, and all labels are drawn last from the computed positions.
 */
using SlimEngine.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq.Bridge;
using System.Net;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Export;
using ZalraLix.Plugins;
using SlimDX;
using SlimEngine;

internal sealed class HtmlExportPlugin : DataExportPlugin
{
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public HtmlExportPlugin(IList<ExportDataDescription> exportDataDescription)
    {
        // This list is only a starting value, because Export replaces it with the user's HTML
        // column settings on every run.
        m_exportDataDescription = exportDataDescription;
        IndependentOfFiringSystem = true;
        // Export casts Settings to HTMLExportPluginSettings, so it must keep holding that type.
        Settings = new HTMLExportPluginSettings();
    }

    public static string RenderSvg(IList<Front> allFronts)
    {
        // An empty list returns a plain sentence instead of SVG markup, and it also keeps Min and
        // Max below from running on an empty sequence.
        if (allFronts.Count == 0)
        {
            return "Show is empty, therefore no front information is available.";
        }

        // The Z mirroring below runs on the results of SerializeHelper.Clone, not on the objects
        // in the caller's list.
        allFronts = allFronts.Select(f => SerializeHelper.Clone(f)).ToList();

        // sinnloserweise ist die Kanone hinter/über der Bühne (-Z)... --> umklappen.
        foreach (var f in allFronts)
        {
            // Both endpoints are mirrored, so line fronts keep their shape, and X and Y are left
            // as they are.
            f.StartPosition = new Vector3(f.StartPosition.X, f.StartPosition.Y, -f.StartPosition.Z);
            f.EndPosition = new Vector3(f.EndPosition.X, f.EndPosition.Y, -f.EndPosition.Z);
        }

        // This is a lazy sequence, so each of the four Min and Max calls below enumerates it
        // again.
        var allPos = allFronts.SelectMany(f => new[]
                                                   {
                                                       f.StartPosition,
                                                       f.EndPosition
                                                   });

        // Only X and Z are measured, because the drawing plots the XZ plane.
        Range<float> range = new Range<float>(allPos.Min(x => x.X), allPos.Max(x => x.X));
        Range<float> rangeZ = new Range<float>(allPos.Min(z => z.Z), allPos.Max(z => z.Z));

        // The scale comes from the larger raw extent before EnsureMinMax widens the ranges. For
        // example, an X span of 180 and a Z span of 45 give a scale of 2, so the line pen is 1.0
        // wide and the front font is 5 px. Fronts that all share one point give 0.
        float svgComponentScale = (float)Math.Max(range.Length, rangeZ.Length)/90;

        range = range.EnsureMinMax(new Range<float>(-10, 55)); // -10 = ganz Vorne weil        0 = An der Bühne sonst ungünstig. 55 = wegen Platz für "Bühne"-Beschriftung
        rangeZ = rangeZ.EnsureMinMax(new Range<float>(-50, 50)); // man schaut von oben also Y nicht wichtig.

        // A zero scale is recomputed from the ranges after EnsureMinMax, so the pens and fonts
        // below never get size 0.
        if (svgComponentScale <= 0)
        {
            svgComponentScale = (float)Math.Max(range.Length, rangeZ.Length)/90;
        }

        // Pen widths and font sizes are multiples of svgComponentScale, so strokes and text stay
        // in proportion to the drawing's extent.
        using (var penLines = new Pen(Color.FromArgb(40, 40, 40), 0.5f*svgComponentScale))
        using (var penReference = new Pen(Color.FromArgb(80, 80, 80), 0.2f*svgComponentScale))
        using (var fontTimeBlock = new Font(Utility.GetSuitableFontFor3DDisplay(), 2.5f*svgComponentScale, GraphicsUnit.Pixel))
        // hmm, pixel? wegen unit wäre eigentl. world besser aber dann is das FontSize in größe 60 oder drumrum
        using (var fontReference = new Font(Utility.GetSuitableFontFor3DDisplay(), 1.3f*svgComponentScale, GraphicsUnit.Pixel))
        {
            var measurements = new SpreadPositionsLayout();

            // This is the circle diameter (radius 2.5 at the call below) and also the label offset
            // vector. Unlike the pens and fonts, it is not scaled.
            float dotSize = 5;
            var textColor = Color.FromArgb(0, 0, 0);

            // The 16x16 bitmap only supplies a Graphics for MeasureString, and nothing is drawn on
            // it.
            using (Bitmap tempImage = new Bitmap(16, 16))
            using (Graphics tempGraphics = Graphics.FromImage(tempImage))
            using (var svg = new MySvgWriter2())
            {
                foreach (var front in allFronts)
                {
                    switch (front.FrontType)
                    {
                        // Line fronts are drawn from start to end. Every other front type gets a
                        // circle at its start point only, but its end point still goes into the
                        // label request.
                        case Front.FrontTypeEnum.Line:
                            svg.DrawLine(front.StartPosition.TakeXZ(), front.EndPosition.TakeXZ(), penLines);
                            break;
                        default:
                            svg.DrawCircle(front.StartPosition.TakeXZ(), dotSize*0.5f, penLines);
                            break;
                    }

                    string name = front.Name;

                    // The measured size is scaled by 0.96, the same correction PaintReference
                    // uses, and it is truncated to whole pixels in the Size below.
                    PointF sz = tempGraphics.MeasureString(name, fontTimeBlock).ToPointF().Multiply(0.96f);

                    // Labels are only queued here. Their final positions come from
                    // ComputePositions, so that they can be spread apart from one another.
                    measurements.Add(new LabelQueue.LabelRequest(name, front.StartPosition.TakeXZToVec2(),
                                                                       front.EndPosition.TakeXZToVec2(), new Size((int)sz.X, (int)sz.Y),
                                                                       new Vector2(dotSize, dotSize), textColor,
                                                                       fontTimeBlock));
                }


                Size bmpSize = new Size(600, 600);
                
                // This first pass only grows the SVG bounds to cover each label's top-left and
                // bottom-right corners, and it runs before PaintReference adds the scale labels.
                foreach (var item in measurements.ComputePositions())
                {
                    svg.UpdateDimensions(item.Position.ToPointF());
                    svg.UpdateDimensions(item.Position.ToPointF().Add(item.Size.ToPointF()));
                }
                
                // Only the front shapes were written before this switch. The stage scale and all
                // label text are written with AtBeginning.
                svg.InsertMode = MySvgWriter2.InsertModeEnum.AtBeginning;
                // The reference axis runs along X at Z = 0 across the whole widened X range, and
                // its tick labels join the same layout queue.
                PaintReference(range, new PointF(range.Begin, 0), new PointF(range.End, 0), svgComponentScale, penReference, measurements, fontReference, tempGraphics, svg, "Stage");

                // The second ComputePositions call now includes the tick labels, and each text is
                // placed one label height below its computed position.
                foreach (var item in measurements.ComputePositions())
                {
                    svg.DrawString(item.Text, item.Position.ToPointF().Add(new PointF(0, item.Size.Y)), item.Font, item.ColorRef, item.Size.ToSizeF(), MySvgWriter2.TextAlignmentEnum.Left);    
                }

                return svg.GetCode(bmpSize);
            }
        }
    }

    private static void PaintReference(Range<float> range, PointF begin, PointF end, float svgComponentScale, Pen penReference, SpreadPositionsLayout measurements, Font fontReference, Graphics tempGraphics, MySvgWriter2 gfx, string text)
    {
        float[] values = new[] { 5f, 10, 25, 50, 100, 250, 500, 1000 };

        // The chosen spacing gives the tick count closest to 20 across the range. For a range
        // length of 65, the counts are 13, 6.5, 2.6 and so on, so 5 wins. For a length of 1000, a
        // spacing of 50 gives exactly 20.
        float smallestValue = values.MinElement(value =>
        {
            const int DesiredLinesCountPerDirection = 20;

            // wenn der Abstand x=range.length ist, sind es soundsoviele Teile, entsprechend den Linien zwischen Anfang und Ende des Bildes (also Weiß->Weiß)
            float count = range.Length / value;

            float deviation = Math.Abs(DesiredLinesCountPerDirection - count);

            return deviation;
        });

        // Haupt-Referenzlinie
        gfx.DrawLine(begin, end, penReference);

        // Only the "Stage" caption is drawn. It sits 10*scale past the right end of the range and
        // 2*scale off the axis.
        if (text == "Stage")
        {
            gfx.DrawString(text, new PointF(range.End + 10 * svgComponentScale, svgComponentScale * 2), fontReference, penReference.Color, new SizeF(),
                              MySvgWriter2.TextAlignmentEnum.Left);
        }


        // Truncation rounds toward zero. For a begin of -12 and a spacing of 5 it gives -10,
        // inside the range, while for a begin of 12 it gives 10, before the range start. Ticks
        // continue up to and including range.End.
        double startX = Math.Truncate(range.Begin/smallestValue)*smallestValue;

        for (double x = startX; x <= range.End; x += smallestValue)
        {
            // Each tick runs from the axis at 0 to -2*scale, and the label is anchored at the
            // tick's tip.
            float markingSize = 2 * svgComponentScale;
            PointF markingP1 = new PointF((float)x, 0);
            PointF markingP2 = new PointF((float)x, -markingSize);
            gfx.DrawLine(markingP1, markingP2, penReference);

            // Tick labels show whole numbers with no decimals.
            string position = (x).ToString(@"0");

            var font = fontReference;

            SizeF sizeU = tempGraphics.MeasureString(position, font);

            // discovered that graphics are 6% too wide... :( 
            Size sizeWoroundingError = sizeU.ToPointF().Multiply(0.96f).ToSizeF().ToSize();

            measurements.Add(new LabelQueue.LabelRequest(position, markingP2.ToVector2(), markingP2.ToVector2(), sizeWoroundingError, new Vector2(markingSize * 0.3f, markingSize), penReference.Color, font));
        }
    }

    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
    public override void Export(ExportData<ExportCue> data)
    {
        // User column settings are reloaded on each export, overriding the list given to the
        // constructor.
        m_exportDataDescription = GlobalSettings.CurrentUserSettings.ColumnsForHTML;

        // m_fileInput comes from BeforePopupSettings. File.CreateText replaces any existing file
        // at that path.
        using (var stream = File.CreateText(m_fileInput))
        {
            // ---- allgemeine Einführung ---
            string warningLicence = string.Empty;
            // When the key is not accepted, the notice text is set here and written under the
            // header and after every cue table. When the key is accepted, it stays empty.
            if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText))
            {
                warningLicence =
                    @"Demoversion des Programms ZalraLix 2008 vt4: Um diese Warnung zu entfernen kaufen Sie im 
			Muster-Shop eine Signaturdatei oder haben Sie bereits gekauft, vergessen sie nicht, die 
			ggf. erhaltene CONTACT-Datei mitzugeben.";
            }

            // TITLE is the placeholder itself, so the show title appears only if the localized
            // template still contains {TITLE}.
            m_title = L.Loc(TITLE).Replace("{TITLE}", "<h1>" + WebUtility.HtmlEncode(data.ShowTitle) + "</h1>");

            using (var writer = new MyHTMLWriter(stream, m_title))
            {
                // Rows pair a label with a value. Only the values are HTML-encoded when written,
                // and the localized labels go out raw.
                var infos = new[,]
                                {
                                    { L.Loc("Show length:"), TimeSpan.FromSeconds(data.GetLengthOfShow()).ToStringMinSec() },
                                    { L.Loc("Total number of effect calculations:"), data.GetCalculationCount().ToString() },
                                    { L.Loc("Firing system:"), data.FiringSystem },
                                };

                for (int i = 0; i < infos.GetLength(0); i++)
                {
                    writer.Write(infos[i, 0] + "  <strong>" + WebUtility.HtmlEncode(infos[i, 1]) + "</strong>" + "<br />");
                }

                if (warningLicence != string.Empty)
                {
                    writer.Write(warningLicence);
                }

                if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText))
                {
                    writer.Write("<p>Once licensed all data will be shown:<br/><br/></p>");
                }

                var settings = (HTMLExportPluginSettings)Settings;
                bool oneListForAll = settings.Grouping == HTMLExportPluginSettings.GroupingEnum.OneListForAll;

                // With OneListForAll every cue gets an empty key, which gives a single group.
                // Otherwise cues are grouped by AreaName, and only an empty AreaName reaches the
                // "without area" heading.
                var cueGroups = data.CuesSorted.GroupBy(c => oneListForAll ? string.Empty : c.AreaName);

                foreach (var cueGroup in cueGroups)
                {
                    if (settings.Grouping == HTMLExportPluginSettings.GroupingEnum.OneListForAll)
                    {
                        writer.WriteSubHeadline(L.Loc("Cue list:"));
                    }
                    else if (cueGroup.Key == string.Empty)
                    {
                        writer.WriteSubHeadline(L.Loc("Cues without area:"));
                    }
                    else
                    {
                        writer.WriteSubHeadline(L.Loc("Area {0}:").MyFormat(cueGroup.Key));
                    }

                    var table = new List<string[]>();
                    // Row numbers restart at 1 in every group. ToArray runs the lambda at once, so
                    // each row captures its current number.
                    int rowNumber = 1;

                    foreach (ExportCue cue in cueGroup)
                    {
                        table.Add(m_exportDataDescription.Select(d => d.Evaluate(new ExportCueToTextArgs(statProvider, cue, rowNumber))).ToArray());
                        rowNumber++;
                    }

                    if (m_exportDataDescription.Count == 0)
                    {
                        writer.Write("Specify columns to show in settings.");
                    }
                    else
                    {
                        writer.WriteVerticalTable(table, m_exportDataDescription.Select(a => a.UIText).ToArray());
                    }

                    writer.Write(warningLicence);

                    // Per-area effect tables and separators appear only in grouped mode, while the
                    // overall effect list below is always written.
                    if (!oneListForAll)
                    {
                        WriteEffectStats(writer, cueGroup, L.Loc("Effects in this area"));
                        writer.WriteSeparator();
                    }
                }

                WriteEffectStats(writer, data.CuesSorted, L.Loc("Effect List"));

                writer.WriteSubHeadline(L.Loc("Firing system"));
                writer.Write("Firing System: " + WebUtility.HtmlEncode(data.FiringSystem) + "<br/> " + L.Loc("Modules used") + " " + data.DefinedModules.Count + "<br/>");

                // Modules are grouped by channel count, and each row takes its name from the first
                // module in its group. For example, three 12-channel modules and one 32-channel
                // module give the rows (name, 12, 3) and (name, 32, 1).
                var moduleStats =
                    data.DefinedModules.OrderBy(m => m.NrChannels).GroupBy(m => m.NrChannels).Select(a => new[]
                                                                                                              {
                                                                                                                  a.First().Specification.Name, a.Key.ToString(),
                                                                                                                  a.Count().ToString()
                                                                                                              });

                writer.WriteVerticalTable(moduleStats, L.Loc("Module Name"), L.Loc("# Channels"), L.Loc("Modules used"));
            }
        }

        // The file is opened only after both using blocks have closed and disposed the writer and
        // stream.
        SystemActions.OpenTarget(m_fileInput);
    }

    /// <summary>
    /// Schreibt Effekt-Statistiken für eine gegebene Effektliste
    /// </summary>
    private static void WriteEffectStats(MyHTMLWriter writer, IEnumerable<ExportCue> cues, string ueberschrift)
    {
        // Usage is computed only for the given cues and listed alphabetically by effect name.
        IList<EffectUsageInfo> info = ExportData<ExportCue>.GetEffectUsage(cues);

        // Effekt-Liste
        var usedEffects = info.OrderBy(a => a.ID.Name);
        writer.WriteSubHeadline(ueberschrift);

        writer.WriteVerticalTable(
            usedEffects.Select(a => new[] { a.ID.Name, a.UsedCount.ToString(), a.ID.Author }), "Name", "Count", "Author");
    }

    public override string ExporterName
    {
        get
        {
            // Only the word "Export" is localized, and the "HTML " prefix stays fixed.
            return "HTML " + L.Loc("Export");
        }
    }

    public override string InternalID
    {
        get { return "d1053073-a114-4103-87ab-7251a6795486"; }
    }

    public override void BeforePopupSettings(ref bool popupSettings)
    {
        // This is the only place the export path is set, so it has to run before Export.
        m_fileInput = DataFilesChooser("HTML-Webpage", "*.html");

        if (m_fileInput == null)
        {
            popupSettings = true; // damit abgebrochen wird-preview -sonst nicht.
        }

        base.BeforePopupSettings(ref popupSettings);
    }

    public override IEnumerable<ProductInfo> GetProductInfoForUpgradeCheck()
    {
        return new ProductInfo[] { };
    }

    public override IList<Type> GetTypesRequiredForSettingsSerialization()
    {
        return new List<Type>();
    }

    /// <summary>
    /// Returning true matches Export writing its own demo notices when the key is not accepted.
    /// </summary>
    public override bool DoesDisplayTrialLimitationItself { get { return true; } }

    private const string TITLE = "{TITLE}";
    private string m_fileInput;
    private string m_title;
    private IList<ExportDataDescription> m_exportDataDescription;
}
