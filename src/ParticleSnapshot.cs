/*
 * A snapshot of one particle's state. ToString shows a resource prefix followed by the position.
 */
using SlimDX;

struct ParticleSnapshot
{
	public Vector3 position;
	public float size;
	public float brightness;
	public float spin;
	public float opacity;
	public Vector3 direction;
	public int kind;

	public override string ToString()
	{
		return ResourceStrings.DecodeString(-412335474) + this.position;
	}
}
