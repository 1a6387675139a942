/// <summary>
/// Delegate that computes a text value for a cue from ExportCueToTextArgs.
/// </summary>
internal delegate string CueValueGetter(ZalraLix.Export.ExportCueToTextArgs args);
