/*
 * Exports the show as a linear choreography text file in which each cue becomes a row of columns.
 * Column headers in fieldNames and the per-cue value producers in fieldExtractors are parallel
 * lists paired by position, and both are handed to FWLinearChoreographyWriter. BeforePopupSettings
 * loads the target file name from a saved setting, and Export writes only when that name is
 * non-empty, so the settings step has to run first. Numeric columns are formatted with the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Plugins;

internal sealed class CueTextExportPlugin : DataExportPlugin {
    public CueTextExportPlugin() {
        this.AlwaysVisible = true;

        // The static lists are already built when this runs. A header added without a matching
        // extractor, or an extractor without a header, makes every construction throw.
        if (fieldNames.Length != fieldExtractors.Count)
                throw new InvalidOperationException("Mind the gap :P");
    }
    
    /// <summary>
    /// Unset until BeforePopupSettings assigns it from the saved setting.
    /// </summary>
    private string saveFilename;

    public override string ExporterName {
        get {
            return "Linear choreography text export";
        }
    }

    public override string InternalID {
        get {
            return "fw_linchor_ascii";
        }
    }

    public override IList<string> GetAvailableConstraints() {
        return new string[] {
            "timing_window",
        };
    }

    /// <summary>
    /// The invariant culture keeps a dot as the decimal separator in the F2 and F0 columns,
    /// whatever the user's locale.
    /// </summary>
    static readonly CultureInfo fieldNameCulture = CultureInfo.InvariantCulture;
    
    /// <summary>
    /// These are the header row, one name per column, and their order must match fieldExtractors
    /// entry for entry. Some names appear twice and are passed on unchanged.
    /// </summary>
    static readonly string[] fieldNames = new string[] {
        "TijdinsecARaket", "TijdinsecAEffecten", "TijdinsecAStaarten", "EffectNaam", "Description", "KaliberinmmStaarten",
        "EffectNaam_Staartterreinen", "KleurStaarten",
        "juiste staarten_Staartterreinen", "metalische staarten_staarten", "firework type_Staarttereinen", "firework type_particulieren",
        "leadfilm1", "leadfilm2", "Omschrijving_Staartterreinen", "hoek van schieten_Staartterreinen",
        "afstand1","afstand2", "afstand_Staartterreinen", "Nrrakettensimultaan_Staarttereinen", "flight time max", "flight time min", "explosion time", "Estimated flight height", "effect diameter",
        "SlimEngine_Hoogte stijging", "Slimengine_Diameter in hoogte", "filmpje", "filmimage", "meer foto's",
        "EffectBan",
        "BMP_Kleur",
        "BMP_Verwachting raket?spots?",
        "Cam_Naam",
        "Cue_Effect",
        "Cue_Locatie",
        "EffectNaam_Staartterreinen",

        "OB strobos",
        "CueStartstrobo", "CueStopstrobo",
        "CueRoutine",
        "RecordName", "RecordColor",
        "VuurwerkBegin",
        "OpzetGevuurwerk",
        "MakenFinaleGevuurwerk",
        "Opmerking",
    };

    /// <summary>
    /// Holds one producer per column, in header order, and many return empty strings to leave a
    /// column blank. The first gives the global rising time as mm:ss.ff and the second the local
    /// rising time to two decimals. Statistics are fetched per cell through args.GetStatistics().
    /// The angle is negated before conversion to degrees, and the main colour is written as a
    /// Visual Basic compatible RGB integer.
    /// </summary>
    static readonly List<ExportColumn> fieldExtractors = new List<ExportColumn> {
        new ExportDataFromDelegate(CueRowWriter.FormatTime(new CueRowWriter.ArgGetter<float>(CueRowWriter.GetGlobalRisingTime), "mm:ss.ff", 2)),
        new ExportDataFromDelegate(CueRowWriter.FormatIfNonZero(new CueRowWriter.ArgGetter<float>(CueRowWriter.GetRisingTime), "F2", fieldNameCulture)),
        new ExportDataFromDelegate((args) => args.GetStatistics().EventTimes(1).ToString("F2", fieldNameCulture)),
        new ExportDataFromDelegate((args) => args.GetStatistics().EventTimes(2).ToString("F2", fieldNameCulture)),
        new ExportDataFromDelegate((args) => args.GetStatistics().EventTimes(3).ToString("F2", fieldNameCulture)),
        new ExportDataFromDelegate((args) => args.GetStatistics().EffectName),
        new ExportDataFromDelegate((args) => args.cue.StepperDescriptionOrEmpty),
        new ExportDataFromDelegate((args) => (args.GetStatistics().CaliberInMm > 0f) ? args.GetStatistics().CaliberInMm.ToString("F0") + "mm" : string.Empty),
        new ExportDataFromDelegate((args) => args.GetStatistics().EffectName),
        new ExportDataFromDelegate((args) => args.GetStatistics().MainColorString),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => args.GetStatistics().NrShots.ToString()),
        new ExportDataFromDelegate((args) => args.cue.NrFireworks.ToString()),
        new ExportDataFromDelegate((args) => args.cue.AreaName),
        new ExportDataFromDelegate((args) => ExportCue.AngleStringInDegrees(-args.cue.AngleInRad, "F0")),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate(CueRowWriter.FormatIfNonZero((args) => args.GetStatistics().RisingHeight, "F0", fieldNameCulture)),
        new ExportDataFromDelegate(CueRowWriter.FormatIfNonZero((args) => args.GetStatistics().DiameterInSky, "F0", fieldNameCulture)),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => ZalraLix.Utility.ColorToRGBVisualBasicCompatible(args.GetStatistics().MainColor).ToString()),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => "Routinenaam"),
        new ExportDataFromDelegate((args) => "Created with " + GlobalSettings.ProductName + "."),
        new ExportDataFromDelegate((args) => string.Empty),
        new ExportDataFromDelegate((args) => string.Empty),
    };

    /// <summary>
    /// The attribute silences the analysis warning about multiple disposal that the nested using
    /// blocks around the stream can raise.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
    public override void Export(ExportData<ExportCue> job) {
        // When no file name is set, no file is created and nothing is written.
        if ((!(this.saveFilename.IsNullOrEmpty()))) {
            // FileMode.Create replaces any existing file of that name.
            using (var stream1 = File.Open(this.saveFilename, FileMode.Create)) {
                using (FWLinearChoreographyWriter writer = new FWLinearChoreographyWriter(fieldNames, fieldExtractors, stream1, fieldNameCulture)) {
                    writer.WriteAll(this.statProvider, job);
                }
            }
        }
    }
    public override void BeforePopupSettings(ref bool confirmed) {
        // The file name is read before the base settings step. A missing setting yields an empty
        // string, which later causes the export to be skipped.
        this.saveFilename = ControlHelpers.GetSetting("linear choreo_export_filename", string.Empty);
        base.BeforePopupSettings(ref confirmed);
        
    }
}
