/*
 * Writes cues as comma-separated lines: a header line with product prefix and version, an optional
 * audio-name line, a title row, then one row per cue with time in milliseconds, module, pin, the
 * area name passed through SubstringFromBeginning(8) and description. Each row goes through
 * TransformInput, which replaces some currency and German characters and quotes fields containing
 * '|'. An audio name longer than 8 characters is cut and a warning is shown after all rows are
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Export;

sealed class TextExporter : ExporterBase
{
  override public String InternalID
  {
    get { return "CSVExporter_V1"; }
  }

  override public String ExporterName
  {
    get { return "CSV File"; }
  }

  public override String GetDisplayName()
  {
    return ResourceStrings.DecodeString(-412313499);
  }

  override public IList<String> GetAvailableConstraints()
  {
    return new[] { ResourceStrings.DecodeString(-412317808) };
  }

  static String TimeToString(float time)
  {
    // Seconds to whole milliseconds, e.g. 1.2346 gives about 1234.6, rounded to 1235.
    return Math.Round((double)(time * 1000f)).ToString();
  }

  /// <summary>
  /// Fields are transformed in place in the caller's array before the comma join.
  /// </summary>
  static void Println(StreamWriter sw, String[] strs)
  {
    for (int i = 0; i < strs.Length;i++ )      
      strs[i] = TransformInput(strs[i]);
    
    sw.WriteLine(String.Join(",", strs));
  }
  
  
  /// <summary>
  /// These arrays are paired by index.
  /// </summary>
  static String[] decoloniser = { "£", "$", "Ä", "ä", "Ö", "ö", "Ü", "ü", "ß" };
  static String[] colonial = { "#","#" , "Ae", "ae", "Oe", "oe", "Ue", "ue", "ss" };


  public override void WriteExport(ExportData<ExportCue> exportData, StreamWriter output)
  {
    output.WriteLine(ResourceStrings.DecodeString(-412313595) + GlobalSettings.ProductPrefix
      + ResourceStrings.DecodeString(-412301973) + GlobalSettings.NormalizedVersionText
      + ResourceStrings.DecodeString(-412313545));

    var shortAudioName = String.Empty;
    bool triggered = false;
    if (!String.IsNullOrEmpty(exportData.MusicFilename))
    {
      // Example: "My Show Music.mp3" gives "My_Show_Music", 13 characters, cut to "My_Show_" and
      // flagged for the warning.
      shortAudioName = Path.GetFileNameWithoutExtension(exportData.MusicFilename).Replace(' ', '_');
      if (shortAudioName.Length > 8)
      {
        shortAudioName = shortAudioName.Substring(0, 8);
        triggered = true;
      }
      // This line appears only when a music file name is set.
      output.WriteLine("#Audio: " + shortAudioName);
    }

    Println(output, new String[] {
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412312702),
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412312677),
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412312540),
      ResourceStrings.DecodeString(-412301973),
      exportData.ShowTitle });
    foreach (var exportCue in exportData)
    {
      Println(output,
        new String[] {
          ResourceStrings.DecodeString(-412312540),
          ResourceStrings.DecodeString(-412312540),
          ResourceStrings.DecodeString(-412312687),
          TimeToString(exportCue.GlobalStartTime), 
          exportCue.Module.ToString(), 
          ResourceStrings.DecodeString(-412312665),
          exportCue.Pin.ToString(),
          ResourceStrings.DecodeString(-412312540),
          exportCue.AreaName.SubstringFromBeginning(8),
          exportCue.Description});
    }

    // The warning comes after the file content is written, so the export still completes.
    if (triggered)
    {
      var msg = L.Loc(ResourceStrings.DecodeString(-412312643)).MyFormat(shortAudioName);
      Dialogs.ExportWarning(msg, ExporterName);
    }
  }

  static String TransformInput(String s)
  {
    // Example: "Größe $5" becomes "Groesse #5".
    for (Int32 i = 0; i < colonial.Length; i++)
      s = s.Replace(decoloniser[i], colonial[i]);

    // Example: a|b is written as "a|b", wrapped in double quotes.
    if (s.Contains('|'))
      s = '"' + s + '"';

    return s;
  }
}
