/*
 * Writes cues as delimited text, one row per cue, with a fixed list of column getters. Column one
 * numbers cue groups: the number rises only when a cue's start time differs from the previous
 * cue's. WriteExport resets that counter before writing. Other columns format start time, rise
 * time, end of rise, total time, firework count, effect, calibre, module, music and angle, with
 * empty filler columns in between.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Bridge;
using ZalraLix;
using ZalraLix.Export;

sealed class CueTextExporter : ExporterBase
{
	/// <summary>
	/// Shared between the numbering column and WriteExport. A value of 0 means no cue has been
	/// numbered yet.
	/// </summary>
	private int cueIndex;
	private readonly CueValueGetter[] columns;

	public CueTextExporter()
	{
		CultureInfo culture = CultureInfo.InvariantCulture;
		// Captured by the first getter, so it persists across exports. It is overwritten whenever
		// numbering restarts at 0.
		TimeSpan lastGst = default(TimeSpan);
		this.columns = new CueValueGetter[]
		{
			args =>
			{
				// Cues with start times 0.0, 0.0 and 1.5 are numbered 1, 1, 2. This holds only if
				// this column is evaluated once per row, in row order.
				if (this.cueIndex == 0)
				{
					this.cueIndex = 1;
					lastGst = args.cue.GetGSTasTimespan(3);
				}
				else
				{
					TimeSpan gst = args.cue.GetGSTasTimespan(3);
					if (!TimeSpan.Equals(gst, lastGst))
						this.cueIndex++;
					lastGst = gst;
				}
				return this.cueIndex.ToString();
			},
			args => FormatTime(args.cue.GlobalStartTime),
			args => args.GetStatistics().RisingTime.ToString(ResourceStrings.DecodeString(-412287382), culture),
			args => FormatTime(args.cue.GlobalStartTime + args.GetStatistics().RisingTime),
			args => args.GetStatistics().TotalTime.ToString(ResourceStrings.DecodeString(-412287382), culture),
			args => args.cue.NrFireworks.ToString(),
			args => args.GetStatistics().EffectName,
			CueRowWriter.ConstantText(string.Empty),
			args => args.GetStatistics().CaliberInMm.ToString(ResourceStrings.DecodeString(-412289171)) + ResourceStrings.DecodeString(-412311856),
			CueRowWriter.ConstantText(string.Empty),
			CueRowWriter.ModuleName,
			CueRowWriter.EmptyText,
			CueRowWriter.EmptyText,
			CueRowWriter.ConstantText(string.Empty),
			CueRowWriter.MusicTitle,
			CueRowWriter.AngleText,
			CueRowWriter.ConstantText(string.Empty),
			CueRowWriter.ConstantText(string.Empty),
			CueRowWriter.ConstantText(string.Empty),
			CueRowWriter.ConstantText(string.Empty),
		};
	}

	public static string FormatTime(float time)
	{
		return Utility.TimeToString(time, ResourceStrings.DecodeString(-412319670), 2);
	}

	public override string ExporterName
	{
		get { return ResourceStrings.DecodeString(-412318107); }
	}

	public override string InternalID
	{
		get { return ResourceStrings.DecodeString(-412318107); }
	}

	public override IList<string> GetAvailableConstraints()
	{
		return new string[] { ResourceStrings.DecodeString(-412318107) };
	}

	public override string FileExtension()
	{
		return ResourceStrings.DecodeString(-412312014);
	}

	public override void WriteExport(ExportData<ExportCue> data, StreamWriter stream)
	{
		IList<ExportColumn> exportColumns = this.columns
			.Select(getter => new ExportDataFromDelegate(getter))
			.Cast<ExportColumn>()
			.ToList();
		using (CsvWriter writer = new CsvWriter(new string[0], exportColumns, stream))
		{
			writer.Separator = ResourceStrings.DecodeString(-412314276);
			// Resets numbering so each export starts at 1.
			this.cueIndex = 0;
			writer.WriteAll(this.statProvider, data);
		}
	}
}
