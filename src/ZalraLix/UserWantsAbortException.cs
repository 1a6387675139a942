/*
 * A serializable Exception subtype that adds no state of its own; each constructor only forwards
 * its arguments to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;
namespace ZalraLix
{
    [Serializable]
    public class UserWantsAbortException : Exception
    {
        public UserWantsAbortException()
        {
        }

        public UserWantsAbortException(string message)
            : base(message)
        {
        }

        public UserWantsAbortException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds an instance from serialized data, so the Serializable attribute above has a
        /// constructor to deserialize through.
        /// </summary>
        protected UserWantsAbortException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
