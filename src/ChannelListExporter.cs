/*
 * Writes a tab-separated text report of a show: a header naming the output and music files, up to
 * eight module channels that no cue uses, then one row per sorted cue with module, pin,
 * description, duration, start, rising and burst times, closed by an End line. The constructor
 * registers a requirement that modules and channels exist, which is what WriteExport's use of
 * DefinedModules rests on. Per-cue timings come from the inherited statProvider, and show times
 * are rendered through FormatTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;

internal sealed class ChannelListExporter : ExporterBase {
    /// <summary>
    /// Caps the unused-channel list; when more channels are free, only the first eight in sort
    /// order are written.
    /// </summary>
    private const int MaxUnusedChannels = 8;

    public ChannelListExporter() {
        Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
        OutputEncoding = Encoding.Default;
    }

    public override string ExporterName {
        get {
            return "Channel list export";
        }
    }

    public override string InternalID {
        get {
            return "fw_channel_list";
        }
    }

    public override IList<string> GetAvailableConstraints() {
        return new string[] {
            "channel_timing_window",
        };
    }

    public override string ExportFileNameSuffix() {
        return "_channels.txt";
    }

    public static string FormatTime(float time) {
        // The time first goes through the default choreography effect, then is rendered as
        // mm:ss.ff with two fractional digits; both the start and burst columns use this.
        return ZalraLix.Utility.TimeToString(DefaultChoreographyRule.DefaultEffect.Apply(time), "mm:ss.ff", 2);
    }

    public override void WriteExport(ExportData<ExportCue> exportData, StreamWriter writer) {
        // The first field is the full OutputPath, while the third is only its file name.
        writer.WriteLine(GUIExtensionMethods.MyFormat("Show: {0}\tMusic: {1}\tFile: {2}", new object[] {
            OutputPath,
            exportData.MusicFilename,
            Path.GetFileName(OutputPath),
        }));
        writer.WriteLine("Unused channels");
        writer.WriteLine("Nr\tModule\tPin");

        // Builds every pin 1..NrChannels of every module and keeps those that no cue's ChannelAsg
        // equals, sorted by ChannelAssignment's own ordering. Example: a four-channel module with
        // cues on pins 1 and 3 yields pins 2 and 4. Each candidate scans all cues, so cost grows
        // with channels times cues.
        ChannelAssignment[] unusedChannels = exportData.DefinedModules
            .SelectMany(module => Enumerable.Range(1, module.NrChannels).Select(pin => {
                ChannelAssignment assignment = new ChannelAssignment();
                assignment.Module = module.Address;
                assignment.Pin = new NumericAddress(pin);
                return assignment;
            }))
            .Where(assignment => !exportData.CuesSorted.Any(cue => cue.ChannelAsg.Equals(assignment)))
            .OrderBy(assignment => assignment)
            .Take(MaxUnusedChannels)
            .ToArray();

        for (int channelIndex = 0; channelIndex < unusedChannels.Length; channelIndex++) {
            writer.WriteLine(GUIExtensionMethods.MyFormat("{0}\t{1}\t{2}", new object[] {
                channelIndex + 1,
                unusedChannels[channelIndex].Module,
                unusedChannels[channelIndex].Pin,
            }));
        }

        writer.WriteLine("Cues");
        // The runs of empty tabs here line up with the empty strings in each cue row, which keeps
        // Description in the twelfth column.
        writer.WriteLine("Nr\tModule\tPin\t\t\t\t\t\t\t\t\tDescription\t\t\t\t\tDuration\tStart\tRising time\tBurst");

        for (int cueIndex = 0; cueIndex < exportData.CuesSorted.Count; cueIndex++) {
            ExportCue cue = exportData.CuesSorted[cueIndex];
            IEffectStatistics stat = statProvider.GetStat(cue.UsedFirework, cue.Override);
            // Burst is start plus rising time: a cue starting at 10 s with a 2.5 s rise gets 12.5
            // s in the last column. Duration and rising time are plain seconds with three decimals
            // and a dot separator.
            writer.WriteLine(GUIExtensionMethods.MyFormat(
                "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}",
                new object[] {
                    cueIndex + 1,
                    cue.Module,
                    cue.Pin,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    cue.Description,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    stat.TotalTime.ToString("0.000", CultureInfo.InvariantCulture),
                    FormatTime(cue.GlobalStartTime),
                    stat.RisingTime.ToString("0.000", CultureInfo.InvariantCulture),
                    FormatTime(stat.RisingTime + cue.GlobalStartTime),
                }));
        }

        writer.WriteLine("End");
    }
}
