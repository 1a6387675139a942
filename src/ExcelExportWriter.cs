using ZalraLix;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;

/// <summary>
/// Writes the exported cue rows through a quick-writer which simply dumps the CSV contents in the file
/// </summary>
internal sealed class ExcelExportWriter : CueRowWriter
{
	private ZalraLix.Export.SimpleExcelWriter stream;

	public ExcelExportWriter(
		IList<string> pheaders, IList<ExportColumn> cues, Stream underlying_output, CultureInfo cultureinfo)
		: base(pheaders, cues)
	{
		stream = new ZalraLix.Export.SimpleExcelWriter(underlying_output, cultureinfo);
	}

	protected override void WriteRow(params string[] row)
	{
		Contract.Assume(stream != null);
		Contract.Assume(row != null);
		stream.AddRow(row);
	}

	/// <summary>
	/// The field is nulled after disposal, and WriteRow assumes it is non-null, so no rows may be
	/// written after Dispose.
	/// </summary>
	public override void Dispose()
	{
		stream.Dispose();
		stream = null;
		base.Dispose();
	}
}
