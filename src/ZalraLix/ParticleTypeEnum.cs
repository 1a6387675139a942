/*
 * Particle kinds, with Normal as zero and therefore the default, and Sparks as one.
 */
namespace ZalraLix
{
	public enum ParticleTypeEnum
	{
		Normal = 0,
		Sparks = 1,
	}
}
