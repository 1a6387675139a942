/*
 * Exports cues into a database file copied from a template embedded in the assembly.
 * BeforePopupSettings or SetOutputPath must set outputPath before Export runs. Export calls
 * WriteDatabase, which copies the template to that path, runs three statements and inserts two
 * header records through JetDBViaHelper. It then builds one record per cue, sorts them with
 * CueOrderComparer and inserts them in that order. OLE DB errors during the write are shown in an
 * error dialog instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using ZalraLix;
using ZalraLix.Export.Requirements;
using System.Reflection;
using ZalraLix.Export.FireOne;
using ZalraLix.Export;
using ZalraLix.Effects;
using ZalraLix.Plugins;

sealed class AccessDatabaseExporter : DataExportPlugin
{
    /// <summary>
    /// Destination path shared by the template copy and the database helper; File.Create overwrites
    /// any existing file there on each export.
    /// </summary>
    string outputPath;

    public AccessDatabaseExporter()
    {
        Requirements.List.Add(new MinPinNr(1));
        Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
    }

    public override string ExporterName
    {
        get { return ResourceStrings.DecodeString(-412319327); }
    }
    public override string InternalID { get { return ResourceStrings.DecodeString(-412317776); } }

    /// <summary>
    /// Offers a single constraint, the same resource string that InternalID returns.
    /// </summary>
    public override IList<string> GetAvailableConstraints()
    {
        return new string[] { ResourceStrings.DecodeString(-412317776) };
    }

    /// <summary>
    /// Used for both the burst-time and start-time text columns of each cue record.
    /// </summary>
    public static string FormatTime(float seconds)
    {
        return Utility.TimeToString(seconds, ResourceStrings.DecodeString(-412319670), 2);
    }

    public void SetOutputPath(string path)
    {
        outputPath = path;
    }

    public override void BeforePopupSettings(ref bool cancel)
    {
        // A null result from the save dialog cancels the settings popup; the base method still
        // runs and sees the cancel flag.
        outputPath = AskSaveFilePath(ResourceStrings.DecodeString(-412319656), ResourceStrings.DecodeString(-412319617));
        if (outputPath == null) cancel = true;
        base.BeforePopupSettings(ref cancel);
    }

    void WriteDatabase(ExportData<ExportCue> data)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Both streams are closed at the end of this block, before the helper opens outputPath, so
        // the template is fully written and no handle is left open.
        using (FileStream file = File.Create(outputPath))
        using (Stream template = assembly.GetManifestResourceStream(ResourceStrings.DecodeString(-412319629)))
        {
            ExtensionMethodsShared.CopyStream(template, file);
        }

        string tempFile = Path.GetTempFileName();
        using (JetDBViaHelper db = new JetDBViaHelper(GlobalSettings.GetBinaryFolderPath(), tempFile, outputPath))
        {
            db.ExecNonQuery(ResourceStrings.DecodeString(-412319684));
            db.ExecNonQuery(ResourceStrings.DecodeString(-412319549));
            db.ExecNonQuery(ResourceStrings.DecodeString(-412319509));

            // The show title is passed through Limit with 50 in both header records.
            db.Insert(ResourceStrings.DecodeString(-412319503), new object[] {
                ResourceStrings.DecodeString(-412319613),
                ResourceStrings.DecodeString(-412319597),
                ResourceStrings.DecodeString(-412319562),
                ExtensionMethodsShared.Limit(data.ShowTitle, 50)
            });

            db.Insert(ResourceStrings.DecodeString(-412318903), new object[] {
                ResourceStrings.DecodeString(-412318883),
                ResourceStrings.DecodeString(-412318868),
                ResourceStrings.DecodeString(-412319562),
                ExtensionMethodsShared.Limit(data.ShowTitle, 50),
                ResourceStrings.DecodeString(-412318854),
                32,
                ResourceStrings.DecodeString(-412318968),
                ResourceStrings.DecodeString(-412318955)
            });

            List<object[]> rows = new List<object[]>();
            // Each row array alternates a resource-string entry with its value; CueOrderComparer
            // reads values by position, so slot 1 must stay the burst milliseconds and slot 5 the
            // firework count.
            foreach (ExportCue cue in data)
            {
                IEffectStatistics stat = statProvider.GetStat(cue.UsedFirework, cue.Override);
                // Burst time is the global start plus the effect's rising time, e.g. start 10 s
                // and rising 2.5 s give 12.5 s.
                float burstTime = stat.RisingTime + cue.GlobalStartTime;
                string caliber = string.Empty;
                // Caliber stays empty when CaliberInMm is zero or negative; otherwise it is the
                // formatted number plus a suffix, then capped by Limit with 12.
                if (stat.CaliberInMm > 0f)
                    caliber = stat.CaliberInMm.ToString(ResourceStrings.DecodeString(-412289171)) + ResourceStrings.DecodeString(-412318533);

                rows.Add(new object[] {
                    ResourceStrings.DecodeString(-412318942), ExportCue.TimeToMS(burstTime, 3),
                    ResourceStrings.DecodeString(-412318925), ExtensionMethodsShared.Limit(GUIExtensionMethods.RemoveNonAscii(cue.AreaName), 10),
                    ResourceStrings.DecodeString(-412318782), cue.NrFireworks,
                    ResourceStrings.DecodeString(-412318760), stat.RisingTime,
                    ResourceStrings.DecodeString(-412318744), stat.TotalDuration,
                    ResourceStrings.DecodeString(-412318725), 1,
                    ResourceStrings.DecodeString(-412289860), ExtensionMethodsShared.Limit(cue.AngleDegrees, 60),
                    ResourceStrings.DecodeString(-412318838), ExportCue.TimeToMS(cue.GlobalStartTime, 3),
                    ResourceStrings.DecodeString(-412318821), ExtensionMethodsShared.Limit(GUIExtensionMethods.RemoveNonAscii(cue.Description), 80),
                    ResourceStrings.DecodeString(-412318807), string.Empty,
                    ResourceStrings.DecodeString(-412318795), ExtensionMethodsShared.Limit(caliber, 12),
                    ResourceStrings.DecodeString(-412319160), ExportCue.TimeToMS(burstTime, 3),
                    ResourceStrings.DecodeString(-412319145), ExportCue.TimeToMS(cue.GlobalStartTime, 3),
                    ResourceStrings.DecodeString(-412319134), 0,
                    ResourceStrings.DecodeString(-412319120), FormatTime(burstTime),
                    ResourceStrings.DecodeString(-412319203), FormatTime(cue.GlobalStartTime),
                    ResourceStrings.DecodeString(-412319194), ResourceStrings.DecodeString(-412319182),
                    ResourceStrings.DecodeString(-412319040), string.Empty,
                    ResourceStrings.DecodeString(-412319022), 0,
                    ResourceStrings.DecodeString(-412319002), cue.ChannelAsg.Module.IntRepresentation,
                    ResourceStrings.DecodeString(-412318979), cue.ChannelAsg.Pin.IntRepresentation
                });
            }

            // Rows are sorted only after all are built, so the inserts follow firework count first
            // and burst time second.
            rows.Sort(new CueOrderComparer());
            foreach (object[] row in rows)
            {
                db.Insert(ResourceStrings.DecodeString(-412318989), row);
            }
        }
    }

    public override void Export(ExportData<ExportCue> data)
    {
        // Only OleDbException is caught; any other exception from WriteDatabase, such as from file
        // creation, reaches the caller.
        try
        {
            WriteDatabase(data);
        }
        catch (OleDbException ex)
        {
            Dialogs.ShowError(ResourceStrings.DecodeString(-412319102) + ex.Message, null);
        }
    }

    /// <summary>
    /// Orders rows by the firework count in slot 5, breaking ties by the burst milliseconds in slot
    /// 1. For example, two rows with count 1 sort 500 before 1200. Both casts require those slots
    /// to hold boxed int values.
    /// </summary>
    private sealed class CueOrderComparer : IComparer<object[]>
    {
        public int Compare(object[] a, object[] b)
        {
            int countA = (int)a[5];
            int countB = (int)b[5];
            int timeA = (int)a[1];
            int timeB = (int)b[1];
            int result = countA.CompareTo(countB);
            if (result != 0) return result;
            return timeA.CompareTo(timeB);
        }
    }
}
