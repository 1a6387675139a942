using ZalraLix.UI;

/// <summary>
/// Settings of the HTML report: one cue list for the whole show, or one per area (front) with
/// the effects used in each area.
/// </summary>
internal sealed class HTMLExportPluginSettings
{
    public enum GroupingEnum
    {
        OneListForAll = 0,
        OneListPerArea = 1,
    }

    [EnumEditor]
    public GroupingEnum Grouping { get; set; }
}
