using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// A shell as a shell model builds it.
    /// </summary>
    public class ShellDescription
    {
        public ShellDescription(Shell shell)
        {
            Shell = shell;
        }

        public Shell Shell { get; private set; }
    }
}
