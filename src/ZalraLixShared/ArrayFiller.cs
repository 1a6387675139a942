/*
 * Copies arrays one after another into a fixed destination, with Position holding the next write
 * offset.
 */
using System;

namespace ZalraLixShared {
    public struct ArrayFiller<T> {
        private T[] destination;
        private uint index;

        public uint Position {
            get {
                return index;
            }
        }

        public ArrayFiller(T[] destination) {
            this.destination = destination;
            index = 0;
        }

        /// <summary>
        /// Example: destination length 10, Position 8, source length 3 gives 11 &gt; 10, so it
        /// throws before anything is copied.
        /// </summary>
        public void AddRange(T[] source) {
            if(index + (uint)source.Length > destination.Length) {
                throw new ArgumentException("Wrote over array bounds. Should never happen.");
            }
            Array.Copy(source, 0, destination, index, source.Length);
            index += (uint)source.Length;
        }
    }
}
