/*
 * Exports sorted cues as text: one summary file listing every cue, then one file per module
 * listing pins and start times. The constructor limits pins to 1..32 and requires modules and
 * channels. BeforePopupSettings loads the target path from settings and forces the settings dialog
 * when none is stored. Export then writes to that path, so it relies on that earlier call. Export
 * first checks that each module's pins run 1, 2, 3… in cue order. It then writes the summary and
 * the per-module files through writeToFile, which asks before overwriting an existing file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ZalraLix;
using ZalraLix.Export;
using ZalraLixShared.Util;
using System.Diagnostics.CodeAnalysis;
using ZalraLix.Export.Requirements;
using ZalraLixShared.UI;
using ZalraLix.Plugins;

internal sealed class TextDataExporter : DataExportPlugin {
    private string fullPathToFile;

    public TextDataExporter() {
        this.Requirements.List.Add(new MaxPinNr(32));
        this.Requirements.List.Add(new MinPinNr(1));
        this.Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
    }

    public string GetSettingsKey() => Locale.GetLocaleString(308284098);

    public override IList<string> GetAvailableConstraints() => new string[] { "ExporterTextfile" };

    public override void BeforePopupSettings(ref bool showSettings) {
        fullPathToFile = ControlHelpers.GetSetting(this.GetSettingsKey(), string.Empty);
        if (fullPathToFile.IsNullOrEmpty()) {
            showSettings = true;
        }
        base.BeforePopupSettings(ref showSettings);
    }

    private bool writeToFile(string filePath, string contents) {
        if (File.Exists(filePath)) {
            // Answering No leaves the file untouched and returns false so the caller can stop.
            if (MessageBox.Show(Locale.GetLocaleString(3609847168) + filePath + Environment.NewLine + Locale.GetLocaleString(3609847169), Locale.GetLocaleString(3609847173), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                return false;
            }
        }

        File.WriteAllText(filePath, contents);
        return true;
    }

    public override void Export(ExportData<ExportCue> data) {
        string output = string.Format("effectfilename_synccue_v3" + Environment.NewLine + Environment.NewLine + "%% pyroEDtextcue ({0}{1}%% pyroEDrow location: Module .Channel .EffectType.CueType{1}{1}",
            DateTime.Now.ToShortDateString(), Environment.NewLine);
        fullPathToFile = fullPathToFile.ToLower();
        // The module files reuse this base name, so a trailing ".txt" is not doubled.
        string firstPart = fullPathToFile.RemoveIfEndsWith(".txt");

        // This is a deferred query, so the validation loop and the module-file loop each
        // re-evaluate the grouping.
        var byModule = from c in data.CuesSorted group c by c.ChannelAsg.Module;

#region Check that the pins of each module are numbered consecutively from 1, otherwise report an error and stop
        foreach (var moduleGroup in byModule) {
            foreach (var entry in moduleGroup.ToSmartEnumerable()) {
                // Pins must match position within the module group: pins 1, 2, 4 fail at the third
                // cue, which shows an error, marks the target cancelled and writes nothing.
                if ((entry.Value.ChannelAsg.Pin.IntRepresentation) != (entry.Index + 1)) {
                    Dialogs.ShowError(Locale.GetLocaleString(3609847281) + entry.Value.FullAddress + Locale.GetLocaleString(3609847078), null);
                    ControlHelpers.TargetCancelled = true;
                    return;
                }
            }
        }
#endregion

        int cueNr = 1;
        foreach (var entry in data.CuesSorted.ToSmartEnumerable()) {
            // Cues share a number while their rounded firing time stays the same: times 1000,
            // 1000, 1500 give cue numbers 1, 1, 2.
            if (!entry.IsFirst && entry.Previous.FiringTimeMsRounded100 != entry.Value.FiringTimeMsRounded100) {
                cueNr++;
            }
            output += $"%%%% cue {cueNr} .globaltime {entry.Value.FiringTimeMsRounded100} .module {entry.Value.ChannelAsg.Module} .channel {entry.Value.ChannelAsg.Pin} .fork .fw {entry.Value.EffectNameWithoutAuthor.Replace(".fw", "")}{Environment.NewLine}";
        }
        output += Environment.NewLine;

        // Declining to overwrite the summary file cancels the whole export before any module file
        // is written.
        if (!this.writeToFile(fullPathToFile, output)) {
            ControlHelpers.TargetCancelled = true;
            return;
        }

        foreach (var filteredData in byModule) {
            int moduleNr = filteredData.Key.IntRepresentation;
            output = string.Empty;

            foreach (var cue in filteredData.OrderBy(a => a.FiringTime)) {
                string globalTime = cue.GlobalStartTime.TimeToString(Locale.GetLocaleString(2387156621), 2);
                if (globalTime.EndsWith("00.")) {
                    globalTime += Locale.GetLocaleString(2387156672);
                }

                output += $"{cue.ChannelAsg.Pin} {globalTime}{Environment.NewLine}";
            }
            // The module number is zero-padded, so module 3 writes "…_channels_M03.txt". Declining
            // one overwrite skips the remaining modules without setting TargetCancelled.
            if (!this.writeToFile(firstPart + "_channels_M" + moduleNr.ToString("00") + ".txt", output)) {
                return;
            }
        }
    }

    public override string ExporterName => Locale.GetLocaleString(2387156592);

    public override string InternalID => "ExporterTextfile";
}
