/*
 * Lists the detonation kinds a particle system can carry, including none.
 */
namespace ZalraLix
{
    public enum Detonation
    {
        None,
        Gunpowder,
        Flash,
        Mine
    }
}
