using SlimDX;

/// <summary>
/// Describes a light's colours, intensity, direction, range and bounds, and converts it to a
/// LightInfoStruct.
/// </summary>
internal interface LightSource
{
	Color4 GetColor();

	Color4 GetEdgeColor();

	Color4 GetCenterColor();

	float Intensity();

	ZalraLix.Graphics.LightInfoStruct ToLightInfo();

	Vector3 GetDirection();

	float GetRange();

	float AverageIntensity();

	BoundingSphere Bounds();

	bool IsEmpty();
}
