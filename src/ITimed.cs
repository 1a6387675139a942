/// <summary>
/// Exposes a single settable float StartTime property for timed items.
/// </summary>
internal interface ITimed
{
	float StartTime { get; set; }
}
