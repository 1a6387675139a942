using System;
namespace ZalraLix
{
    /// <summary>
    /// A file of the installation cannot be loaded; the start tells the user and exits.
    /// </summary>
    [Serializable]
    public class CorruptInstallationException : Exception
    {
        public CorruptInstallationException(string message)
            : base(message)
        {
        }
    }
}
