/*
 * Declares a serializable exception that carries an optional message and inner exception, passing
 * each to the matching base Exception constructor.
 */
namespace ZalraLix.UI
{

    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class BeatConfigException : Exception
    {
        public BeatConfigException() { }
        public BeatConfigException(string message) : base(message) { }
        public BeatConfigException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from stored serialization data when it is deserialized.
        /// </summary>
        protected BeatConfigException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
} 
