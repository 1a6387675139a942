/// <summary>
/// Reports a single float intensity value through its GetIntensity method.
/// </summary>
internal interface IIntensityProvider
{
	float GetIntensity();
}
