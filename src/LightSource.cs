using SlimDX;

/// <summary>
/// Describes a light's colours, intensity, position, range and bounds, and converts it to a
/// LightInfoStruct.
/// </summary>
internal interface LightSource
{
	Color4 GetColor();

	Color4 GetCenterColor { get; }

	Color4 DirectColor { get; }

	float Intensity { get; }

	ZalraLix.Graphics.LightInfoStruct ToLightInfo();

	Vector3 GetDirection();

	Vector3 GetPosition();

	Vector3 GetOrigin();

	Vector3 GetWorldPosition();

	float GetRange();

	float GetRadius();

	float AverageIntensity { get; }

	BoundingSphere Bounds { get; }

	BoundingSphere GetBoundingSphere();

	bool IsEmpty();

	bool IsExpired();
}
