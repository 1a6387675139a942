/*
 * Defines the engine's exception types: a general exception with a settable internal code, a
 * separate initialization exception, and a capability exception built on the general one. Each
 * type supplies the usual four constructors, including the protected one the runtime calls when
 * deserializing an instance.
 */
using System;

namespace SlimEngine
{
    [Serializable]
    public class SlimException : Exception
    {
        /// <summary>
        /// Undefined is the first member, so InternalCode defaults to it unless a caller sets it.
        /// </summary>
        public enum InternalCodeEnum { Undefined, CannotLoadTexture, NoOpenALInstalled };
        public InternalCodeEnum InternalCode
        {
            get;
            set;
        }

        public SlimException()
        { 
        }

        public SlimException(string message) : base(message)
        { 
        }

        public SlimException(string message, Exception inner) : base(message, inner)
        { 
        }

        /// <summary>
        /// Forwards the serialized data to Exception's constructor.
        /// </summary>
        protected SlimException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Derives from Exception directly, not from SlimException, so a catch for SlimException does
    /// not catch it and it has no InternalCode.
    /// </summary>
    [Serializable]
    public class SlimInitException : Exception
    {
        public SlimInitException()
        {
        }

        public SlimInitException(string message)
            : base(message)
        {
        }

        public SlimInitException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SlimInitException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }


    /// <summary>
    /// Derives from SlimException, so handlers for SlimException also catch it, and it inherits
    /// InternalCode.
    /// </summary>
    [Serializable]
    public class SlimCapsNotSupportedException : SlimException
    {
        public SlimCapsNotSupportedException()
        {
        }

        public SlimCapsNotSupportedException(string message)
            : base(message)
        {
        }

        public SlimCapsNotSupportedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SlimCapsNotSupportedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

}
