/*
 * An exception that carries the firework effect that could not be simulated, so a catcher can read
 * it back through the Effect property along with the usual message and inner exception.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.Effect_Simulation
{
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class EffectCannotBeSimulatedException : Exception
    {
        private Effects.FireworkEffect effect;

        /// <summary>
        /// Leaves Effect null until a caller assigns it.
        /// </summary>
        public EffectCannotBeSimulatedException()
        {
        }

        /// <summary>
        /// Message and inner go to the base exception; eff is stored through the Effect setter.
        /// </summary>
        public EffectCannotBeSimulatedException(string message, Exception inner, Effects.FireworkEffect eff) : base(message, inner)
        {
            this.Effect = eff;
        }

        // This constructor is needed for serialization.
        protected EffectCannotBeSimulatedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Effects.FireworkEffect Effect
        {
            get
            {
                return this.effect;
            }
            set
            {
                this.effect = value;
            }
        }
    }
}
