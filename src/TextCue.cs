/*
 * A cue that carries only a text string, which it mirrors into its title, and contributes nothing
 * else: no positioned elements, no effect usage, no count and no export cues.
 */
using System.Collections.Generic;
using SlimDX;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;
using ZalraLixShared.UI;

[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal sealed class TextCue : Cue {
    private string customText;

    public TextCue() {
        // A new text cue starts with a duration of one.
        this.Duration = 1;
    }

    public override string GenericName => Locale.GetLocaleString(3227614503);

    public override string Description => Locale.GetLocaleString(3227614560);

    public string CustomText {
        get {
            return this.customText;
        }
        set {
            // Keeps the cue's title in step with the text, so setting CustomText also renames the
            // cue.
            this.customText = value;
            this.Title = value;
        }
    }

    /// <summary>
    /// Leaves the collection as it is, whatever the value of changed.
    /// </summary>
    public override void GetAllPositionedElements(Cue3DCollection allPositionedElements, bool changed) {
    }

    /// <summary>
    /// Reports zero uses for every effect identifier.
    /// </summary>
    public override int GetNrUsed(EffectIdentifier id) {
        return 0;
    }

    internal override int GetCount() {
        return 0;
    }

    /// <summary>
    /// Adds nothing to allCues, whatever the time limit or channel assignment.
    /// </summary>
    internal override void AddExportCues(float timeLimit, GetCuesForFiringArgs args, IList<ExportCue> allCues, ChannelAssignmentConverter channelAssignmentConverter) {
    }
}
