using System;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Marks a node type as offered only in some editions: the count down it carries is compared
    /// with the edition's level when node types are listed for adding.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class VisibleForCountDownAttribute : Attribute
    {
        private readonly int countDown;

        public VisibleForCountDownAttribute(int countDown)
        {
            this.countDown = countDown;
        }

        public int CountDown
        {
            get { return countDown; }
        }
    }

    /// <summary>
    /// A node that a cake may fire as a shot of its own.
    /// </summary>
    public interface ICakeNewShotCallback
    {
    }
}
