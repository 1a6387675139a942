/*
 * Wraps a 16-byte array, such as an MD5 digest, so it can be compared, hashed and printed as a
 * value. Equals and GetHashCode on the struct both delegate to the shared static Comparer. Because
 * of this, collections built with Hash16Byte.Comparer agree with the struct's own equality.
 */
using System;
using System.Collections.Generic;


namespace ZalraLix.Serialization
{
    [Serializable]
    public struct Hash16Byte : IEquatable<Hash16Byte>
    {
        public byte[] Value;

        /// <summary>
        /// Any array that is not exactly 16 bytes long is rejected. The array is stored as given,
        /// without copying.
        /// </summary>
        public Hash16Byte(byte[] values)
        {
            if (values.Length != 16)
            {
                throw new ArgumentException("Hash16Byte must have 16 byte.");
            }
            Value = values;
        }

        /// <summary>
        /// The result gets a fresh 16-byte array, whereas default(Hash16Byte) has a null Value.
        /// </summary>
        public static Hash16Byte New() {
            return new Hash16Byte() {Value=new byte[16] };
        }

        public static readonly EqualityComparer Comparer=new EqualityComparer();

        [Serializable]
        public class EqualityComparer : IEqualityComparer<Hash16Byte>
        {
            public bool Equals(Hash16Byte x, Hash16Byte y)
            {
                // A hash whose Value is null equals nothing, not even another hash with a null
                // Value.
                if (x.Value==null || y.Value == null) {
                    return false;
                }

                bool isMatch = true;
                // Reads indexes 0 to 15 of both arrays, so each Value must hold at least 16 bytes.
                for (int i = 0; i < 16; i++)
                {
                    if (x.Value[i] != y.Value[i])
                    {
                        isMatch = false;
                    }
                }

                return isMatch;
            }

            public int GetHashCode(Hash16Byte obj)
            {
                if (obj.Value==null) {
                    return 0;
                }
                return obj.Value[0] + obj.Value[1] << 7 + obj.Value[2] << 15 + obj.Value[3] << 23;
            }
        }

        

        public override bool Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Hash16Byte p = (Hash16Byte)obj;
            return Comparer.Equals(this, p);
        }

        public override int GetHashCode()
        {
            return Comparer.GetHashCode(this);
        }

        public bool Equals(Hash16Byte other)
        {
            return Comparer.Equals(this, other);
        }

        public override string ToString()
        {
            // Produces uppercase hex with the separators removed; for example, bytes 0A FF become
            // "0AFF".
            var s= BitConverter.ToString(Value);
            return s.Replace("-","");
        }
    }
}
