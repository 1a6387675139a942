using System;
namespace ZalraLix
{
    /// <summary>
    /// The graphics card has no memory left for a buffer.
    /// </summary>
    [Serializable]
    public class OutOfVideoMemoryException : Exception
    {
        public OutOfVideoMemoryException()
        {
        }
    }
}
