/*
 * Exposes a read-only integer priority that implementing attributes report.
 */
namespace ZalraLix.UI
{
    public interface IPriorityAttribute
    {
        int Priority { get; }
    }
}
