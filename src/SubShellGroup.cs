/*
 * Effect node that accepts only a BurstEffectNode parent and throws otherwise, marks itself done
 * on construction, and on Visit passes the show and context to each child in order.
 */
using ZalraLix.Effects;

sealed class SubShellGroup : Effect2 {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
        MessageId = "node")]
    public SubShellGroup(SubShells subShells, Effect2 parent) {
        if (!(parent is BurstEffectNode)) {
            throw new System.NotImplementedException(ResourceStrings.DecodeString(-412290874) +
              parent.UIText + ResourceStrings.DecodeString(-412290833) +
              UIText);
        }

        SetDone(true);
    }

    internal override void Visit(FireworkShow show, UpdateContext context) {
        foreach (var node in Children) {
            node.Visit(show, context);
        }
    }
}
