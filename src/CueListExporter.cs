/*
 * Writes cues as comma-separated text: a header, a template row, one enabled row per exported cue,
 * and a closing template row marked disabled.
 */
using System.IO;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;
using System.Collections.Generic;

internal sealed class CueListExporter:ExporterBase {
    public CueListExporter() {
        // Registers the module-and-channel requirement; each cue row reads ChannelAsg.Module and
        // ChannelAsg.Pin.
        Requirements.List.Add(new MustHaveModulesAndChannelsRequirement());
    }
    public override string GetDisplayName() => "Twin18-71 text";
    public override void WriteExport(ExportData<ExportCue> data,StreamWriter sw) {
        sw.WriteLine("Enabled,Time,ModuleNr,Channel,ChargeShortName,PropShortName,Description,Category,SubCategory");
        sw.WriteLine("1,Time,BoardNr(1-29),BoardChannel(1-16),ChargeName(PyroSetup),PropolNr(PyroSetup),Descr,Bar__Effect/__SubEffect,Bar__Effect__SubEffect__Property");
        // Each cue row holds 1, the start time from Timecode(2), the module and pin numbers
        // without decimals, the fixed charge and prop fields, and then the description.
        foreach (ExportCue c in data) {
            // Double quotes are removed from the description, which is then written in quotes.
            sw.WriteLine("1,"+c.GlobalStartTime.Timecode(2)+","+c.ChannelAsg.Module.IntRepresentation.ToString("0")+","+c.ChannelAsg.Pin.IntRepresentation.ToString("0")+",ATashShTtpDfrAT,79,\""
                +c.Description.Replace("\"",string.Empty)+"\"");
        }
        // The closing row repeats the template line with Enabled set to 0.
        sw.WriteLine("0,Time,BoardNr(1-29),BoardChannel(1-16),ChargeName(PyroSetup),PropolNr(PyroSetup),Descr,Bar__Effect/__SubEffect,Bar__Effect__SubEffect__Property");
    }
    /// <summary>
    /// The same text serves as display name, exporter name and sole constraint; only InternalID
    /// differs.
    /// </summary>
    public override IList<string> GetAvailableConstraints() => new[]{"Twin18-71 text"};
    public override string ExporterName=>"Twin18-71 text";
    public override string InternalID=>"T18-71Text";
}
