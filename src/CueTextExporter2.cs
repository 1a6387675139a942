/*
 * Writes export cues as comma-separated text. The constructor registers the module, pin and
 * channel requirements the export must meet, and sets UTF-8 output with no byte-order mark.
 * WriteExport builds the whole file in a StringBuilder, adds one line per cue through
 * AppendCommaList, and writes the text to the stream in a single call. AppendCommaList passes
 * every column through Sanitize before joining the columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;

sealed class CueTextExporter2 : ExporterBase {
	public CueTextExporter2() {
		// These requirements limit module numbers to 1 through 99 and pin numbers to 1 through 18.
		Requirements.List.Add(new MaxModuleNr(99));
		Requirements.List.Add(new MinModuleNr(1));
		Requirements.List.Add(new MaxPinNr(18));
		Requirements.List.Add(new MinPinNr(1));
		Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
		OutputEncoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);
	}

	#region Overrides of ModuleBase

    public override string GetDisplayName()
    {
        return ResourceStrings.DecodeString(-412288167);
    }

	public override IList<string> GetAvailableConstraints()
	{
		return new string[] { "UN" };
	}

	#endregion

	#region private methods

	/// <summary>
	/// Turns seconds into text through Utility.TimeToString, using the format string shown and the
	/// argument 2; the exact layout depends on how that helper fills the four placeholders.
	/// </summary>
	static string FormatTimeForExport(float timeFromCurrentSecond) {
		return Utility.TimeToString(timeFromCurrentSecond, @"{0}{1:0}{2}{3:00}", 2);
	}

	#endregion

	#region Overrides of ExporterBase

	public override void WriteExport(ExportData<ExportCue> data, System.IO.StreamWriter sw)
	{
		// The header lines are written before any cue, so an export with no cues still has the
		// full header.
		StringBuilder sb = new StringBuilder("Mode2Effect\n");
		sb.AppendLine();
		sb.AppendLine("TIME,MODULE,PIN,EFFECT NAME");
		sb.AppendLine("TIME,CH,EFFECT NAME");
	
		foreach (ExportCue e in data)
		{
			AppendCommaList(sb,
			                FormatTimeForExport(e.GlobalStartTime),
			                e.ChannelAsg.Module.ToString(),
			                e.ChannelAsg.Pin.ToString(),
			                e.Description
			               );
		}
	
		sb.Append("\"\n");
	
		sw.Write(sb.ToString());
	}
	
	static void AppendCommaList(StringBuilder sb, params string[] columns) {
		// ToSmartEnumerable marks the last element, so commas go only between columns; the four
		// cue columns give three commas and then a line break.
		foreach (var item in columns.ToSmartEnumerable()) {
			sb.Append(Sanitize(item.Value));
			if (!item.IsLast) {
				sb.Append(',');
			}
		}
		sb.AppendLine();
	}
	
	/// <summary>
	/// Removes every occurrence of the two decoded strings from a column and does no quoting or
	/// escaping.
	/// </summary>
	static string Sanitize(string value) {
		return value.Replace(ResourceStrings.DecodeString(-412288749), string.Empty).Replace(ResourceStrings.DecodeString(-412288065), string.Empty);
	}
	

	public override string ExporterName
	{
		get { return ResourceStrings.DecodeString(-412288104); }
	}

	public override string InternalID
	{
		get { return "csv"; }
	}

	#endregion
}
