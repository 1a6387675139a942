/*
 * Writes cues as CSV with a header row and without a byte-order mark. WriteExport builds a list of
 * column descriptions and hands it, with the stat provider and the cue data, to CsvWriter. Each
 * description names either a cue property (ECPropertyName) or a special computed column (Special,
 * optionally with SpecialArg), plus its header text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;

sealed class CsvDescriptionExporter : ExporterBase
{
    public CsvDescriptionExporter()
    {
        Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
        // UTF8Encoding(false) omits the byte-order mark at the start of the file.
        OutputEncoding = new UTF8Encoding(false);
    }

    public override IList<string> GetAvailableConstraints()
    {
        // The only constraint is the same resource string that InternalID returns.
        return new string[] { ResourceStrings.DecodeString(-412318185) };
    }

    public override string FileExtension()
    {
        return ResourceStrings.DecodeString(-412313945);
    }

    public override void WriteExport(ExportData<ExportCue> d, StreamWriter output)
    {
        // Columns are handed to CsvWriter in the order they are added below, so inserting or
        // moving an entry shifts the CSV layout.
        List<ExportDataDescription> l = new List<ExportDataDescription>();

        ExportDataDescription ec = new ExportDataDescription();
        // This entry sets Special instead of ECPropertyName, so its value comes from a special
        // column rather than from a cue property.
        ec.Special = ResourceStrings.DecodeString(-412318320);
        ec.UIText = ResourceStrings.DecodeString(-412315318);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315304);
        ec.UIText = ResourceStrings.DecodeString(-412315291);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.Special = ResourceStrings.DecodeString(-412318544);
        ec.UIText = ResourceStrings.DecodeString(-412315275);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315390);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315350);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315336);
        ec.Special = ResourceStrings.DecodeString(-412317872);
        // Several entries share one Special value; they differ only in SpecialArg, which is a
        // resource string here and empty in the later entries.
        ec.SpecialArg = ResourceStrings.DecodeString(-412291216);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315200);
        // Reads the same property as the column added just above, so two columns carry the same
        // data under different header texts.
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315350);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315157);
        ec.Special = ResourceStrings.DecodeString(-412317872);
        ec.SpecialArg = string.Empty;
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315141);
        ec.Special = ResourceStrings.DecodeString(-412317872);
        ec.SpecialArg = string.Empty;
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315254);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315238);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315204);
        ec.Special = ResourceStrings.DecodeString(-412318569);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315570);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315581);
        // This column alone keeps its special characters, which the writer removes in other
        // columns.
        ec.csv_DontRemoveSpecialCharactersInThisColumn = true;
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315538);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315526);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315635);
        ec.Special = ResourceStrings.DecodeString(-412317872);
        ec.SpecialArg = string.Empty;
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315621);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412289833);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315612);
        ec.Special = ResourceStrings.DecodeString(-412317872);
        ec.SpecialArg = string.Empty;
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315597);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412288654);
        l.Add(ec);

        ec = new ExportDataDescription();
        ec.UIText = ResourceStrings.DecodeString(-412315456);
        ec.ECPropertyName = ResourceStrings.DecodeString(-412315436);
        l.Add(ec);

        using (CsvWriter writer = new CsvWriter(l, output))
        {
            // The header flag must be set before Write, which emits all rows in a single call.
            writer.WriteHeader = true;
            writer.Write(statProvider, d);
        }
    }

    public override string ExporterName
    {
        get { return ResourceStrings.DecodeString(-412315424); }
    }

    public override string InternalID { get { return ResourceStrings.DecodeString(-412318185); } }
}
