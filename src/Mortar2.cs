/// <summary>
/// Returns a predicted maximum height and passes the matching time out.
/// </summary>
internal interface Mortar2
{
	float PredictMaximumHeight(out float time);
}
