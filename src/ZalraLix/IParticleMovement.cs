/*
 * Returns generated code text from GetVSCode, given a particle position variable name.
 */
namespace ZalraLix
{
	public interface IParticleMovement
	{
		string GetVSCode(string particlePositionVariableName);
	}
}
