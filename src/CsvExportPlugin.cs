/*
 * Writes export cues to a CSV file through CsvWriter, taking the column set and separator from the
 * current user settings. The target path comes from a stored setting that BeforePopupSettings
 * reads into a field, and Export writes only when that field holds a non-empty path. The plugin
 * reports no products for upgrade checks and no extra types for settings serialization.
 */
using System;
using System.Collections.Generic;
using ZalraLix;
using ZalraLix.Export;

internal sealed class CsvExportPlugin : ZalraLix.Plugins.DataExportPlugin
{
    private string exportPath;
    protected string settingsKey = "CSVExport";

    public CsvExportPlugin()
    {
        IndependentOfFiringSystem = true;
    }

    public override string ExporterName
    {
        get
        {
            return "CSV Export";
        }
    }

    public override string InternalID
    {
        get
        {
            return "CSV Export";
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Usage",
        "CA2202:Do not dispose objects multiple times")]
    public override void Export(ExportData<ExportCue> data)
    {
        WriteCsv(data);
    }

    private void WriteCsv(ZalraLix.Export.ExportData<ZalraLix.Export.ExportCue> data)
    {
        // Nothing is written when no path was read from settings.
        if (!exportPath.IsNullOrEmpty())
        {
            // FileMode.Create replaces any existing file at the path, so each export starts from
            // an empty file.
            var fileStream = new System.IO.FileStream(exportPath, System.IO.FileMode.Create);
            try
            {
                var streamWriter = new System.IO.StreamWriter(fileStream);
                try
                {
                    // The writers are disposed innermost first: CsvWriter here, then the
                    // StreamWriter and FileStream in the finally blocks below, so buffered text is
                    // flushed before the file closes.
                    using (var writer = new CsvWriter(ZalraLix.GlobalSettings.CurrentUserSettings.ColumnsForCSV, streamWriter))
                    {
                        writer.Separator = ZalraLix.GlobalSettings.CurrentUserSettings.CSVSeparator;
                        writer.Write(this.statProvider, data);
                    }
                }
                finally
                {
                    if (streamWriter != null) streamWriter.Dispose();
                }
            }
            finally
            {
                if (fileStream != null) fileStream.Dispose();
            }
        }
    }

    public override void BeforePopupSettings(ref bool cancel)
    {
        // The setting key is the settings key with "path" appended, giving "CSVExportpath", and an
        // empty string is used when nothing is stored.
        this.exportPath = ControlHelpers.GetSetting(this.settingsKey + "path", string.Empty);
        base.BeforePopupSettings(ref cancel);
    }

    public override System.Collections.Generic.IEnumerable<ProductInfo> GetProductInfoForUpgradeCheck()
    {
        // An empty array means this plugin takes part in no upgrade check.
        return new ProductInfo[0];
    }

    public override System.Collections.Generic.IList<Type> GetTypesRequiredForSettingsSerialization()
    {
        return new List<System.Type>();
    }
}
