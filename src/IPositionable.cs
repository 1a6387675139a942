/*
 * Reads and writes an object's SlimDX Vector3 position through a paired getter and setter.
 */
using SlimDX;

internal interface IPositionable
{
	Vector3 GetPosition();

	void SetPosition(Vector3 position);
}
