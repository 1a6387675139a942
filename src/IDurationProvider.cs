/// <summary>
/// Reports a single float duration value through its GetDuration method.
/// </summary>
internal interface IDurationProvider
{
	float GetDuration();
}
