/*
 * Writes cues as comma-separated text: a fixed first line, a settings line, a column header, one
 * row per cue and a closing EOF marker. The constructor installs the settings object, the module
 * and pin range requirements and the output encoding. WriteExport builds the whole text in a
 * StringBuilder and writes it with one call. TS joins each row's fields after SanitizeInput strips
 * quotes and commas, so no field can split into extra columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Export;

sealed class CobraExporter : ExporterBase
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
  public CobraExporter()
  {
    Settings = new CobraSettings();
    // Module numbers must lie in 1 to 99 and pin numbers in 1 to 18, checked along with the
    // modules-and-channels requirement.
    Requirements.List.Add(new ZalraLix.Export.Requirements.MaxModuleNr(99));
    Requirements.List.Add(new ZalraLix.Export.Requirements.MinModuleNr(1));
    Requirements.List.Add(new ZalraLix.Export.Requirements.MaxPinNr(18));
    Requirements.List.Add(new ZalraLix.Export.Requirements.MinPinNr(1));
    Requirements.List.Add(new ZalraLix.Export.Requirements.MustHaveModulesAndChannelsRequirement());
    // UTF8Encoding(false) writes no byte-order mark.
    OutputEncoding = new UTF8Encoding(false);
  }

  public override String GetDisplayName()
  {
    return ResourceStrings.DecodeString(-412288167);
  }

  override public String ExporterName
  {
    get { return "COBRA"; }
  }

  override public String InternalID
  {
    get { return "CobraV2"; }
  }

  override public IList<String> GetAvailableConstraints()
  {
    return new[] { ResourceStrings.DecodeString(-412288073) };
  }

  static String TimeToString(float time)
  {
    return ZalraLix.Utility.TimeToString(time, "s:fff", 2);
  }

  public override void WriteExport(ExportData<ExportCue> exportData, StreamWriter output)
  {
    StringBuilder DataStr = new StringBuilder();
    // Settings must be a CobraSettings, as the constructor sets it, or the cast gives null.
    var Settings = this.Settings as CobraSettings;

    DataStr.AppendLine(ResourceStrings.DecodeString(-412288442));

    DataStr.AppendLine("DeadmanSwitch:" + SanitizeInput(Settings.DeadmanSwitch)
      + ResourceStrings.DecodeString(-412288303) + SanitizeInput(Settings.AudioFilename)
      + ResourceStrings.DecodeString(-412288281));

    //column header line
    DataStr.AppendLine("Time,Module,Pin,Name");
    foreach (var exportCue in exportData)
    {
      TS(DataStr, new String[] {
        TimeToString(exportCue.GlobalStartTime),
        exportCue.ChannelAsg.Module.ToString(),
        exportCue.ChannelAsg.Pin.ToString(),
        exportCue.Description
       });
    }
    // Append rather than AppendLine, so the text ends at EOF with no line break.
    DataStr.Append("EOF");
    output.Write(DataStr.ToString());
  }

  /// <summary>
  /// Example: {"12", "3", "7", "Red, big"} appends 12,3,7,Red big and then a line break.
  /// </summary>
  static void TS(StringBuilder sb, String[] strs)
  {
    foreach (var item in strs.ToSmartEnumerable())
    {
      sb.Append(SanitizeInput(item.Value));
      if (!item.IsLast)
        sb.Append(',');        
    }
    sb.AppendLine();
  }
  
  /// <summary>
  /// A null input throws, so cue descriptions and settings values must be non-null.
  /// </summary>
  static String SanitizeInput(String input)
  {
    return input.Replace("\"", string.Empty).Replace(",", string.Empty);
  }
}
