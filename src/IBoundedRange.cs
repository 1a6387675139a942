/// <summary>
/// A pair of settable AutoSequenceBounds properties that mark a range's Start and End.
/// </summary>
internal interface IBoundedRange
{
	ZalraLix.AutoSequenceBounds Start { get; set; }

	ZalraLix.AutoSequenceBounds End { get; set; }
}
