/*
 * A serializable model that builds a shell description and reports an explosion time.
 */
namespace ZalraLix
{
    public interface IShellModel : IMySerializable
    {
        ShellDescription CreateShell();
        string FriendlyName { get; }
        float GetExplosionTime();
    }
}
