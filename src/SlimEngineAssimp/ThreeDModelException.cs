using System;

namespace SlimEngine
{
    /// <summary>
    /// A model file that could not be read: missing, unreadable, or not in a format the importer
    /// knows. The importer's own exception is the inner exception.
    /// </summary>
    [Serializable]
    public class ThreeDModelException : Exception
    {
        public ThreeDModelException()
        {
        }

        public ThreeDModelException(string message)
            : base(message)
        {
        }

        public ThreeDModelException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ThreeDModelException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
