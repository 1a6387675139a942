/*
 * Export data sources built on delegates: one yields an empty string for each cue, the other holds
 * fixed text.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.Export
{
    public class Empty : ExportDataFromDelegate
    {
        static CueValueGetter emptyConverter = delegate { return String.Empty; };
    }

    public class ConstantEC : ExportDataFromDelegate
    {
        private sealed class ConstantTextHolder
        {
            public string text;

            /// <summary>
            /// Returns the stored text regardless of the cue arguments.
            /// </summary>
            public string GetText(ExportCueToTextArgs a)
            {
                return text;
            }
        }
    }

}
