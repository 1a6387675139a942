/*
 * Applies an action to an AutoSequence by calling its NegatePositions method.
 */
using ZalraLix;

internal sealed class NegatePositionsAction : AutoSequenceAction
{
	protected override void Apply(AutoSequence a)
	{
		a.NegatePositions();
	}
}
