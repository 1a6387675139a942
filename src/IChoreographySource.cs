/// <summary>
/// Supplies a Choreography on request through its single GetChoreography method.
/// </summary>
internal interface IChoreographySource
{
	ZalraLix.Choreography GetChoreography();
}
