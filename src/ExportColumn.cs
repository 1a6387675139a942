/// <summary>
/// Produces one string for a cue from ExportCueToTextArgs through Evaluate.
/// </summary>
internal interface ExportColumn
{
	string Evaluate(ZalraLix.Export.ExportCueToTextArgs args);
}
