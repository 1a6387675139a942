using System;
using ZalraLix.Export;

/// <summary>
/// Utilitarian class that provides padding helpers for cue texts.
/// </summary>
internal static class TextPadding
{
    #region Methods

    /// <summary>
    /// A generic factory method for reducing the complexity of getting cue texts based the underlying data
    /// type in the data grid view.
    /// </summary>
    /// <param name="converter">The CueValueGetter data <c>cell converter</c> that was created.</param>
    /// <param name="fixedLength">The fixed length to which the generated cue data texts are to be padded out </param>
    /// <returns>The final data cell converter for <c>cue text</c>.</returns>
    internal static CueValueGetter PadFormatter(CueValueGetter converter, int fixedLength)
    {
        // PadRight only pads, so text longer than fixedLength comes back unchanged, not cut; a
        // fixedLength of 10 turns "A1" into "A1" plus eight spaces.
        string Converter(ExportCueToTextArgs a) => converter(a).PadRight(fixedLength);

        return new CueValueGetter(Converter);
    }

    #endregion
}
