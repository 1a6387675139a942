using ZalraLix;
using System.Linq;

/// <summary>
/// A command applied to every auto sequence (stepper, battery) in the cue selection. It is
/// offered only while the selection holds one.
/// </summary>
internal abstract class AutoSequenceAction : ChoreographyCommand
{
    protected AutoSequenceAction()
    {
    }

    protected abstract void Apply(AutoSequence a);

    public override bool CanExecute()
    {
        return this.selection != null && this.selection.OfType<AutoSequence>().Any();
    }

    public override void Execute(Choreography chor)
    {
        // A copy, because applying an action may change the selection.
        foreach (AutoSequence sequence in this.selection.OfType<AutoSequence>().ToList())
        {
            Apply(sequence);
        }
    }
}
