/*
 * Wraps any sequence so that each element comes out together with its zero-based index, whether it
 * is the first or the last element, and the element before it. The static Create only calls the
 * constructor, which rejects null right away. GetEnumerator reads one element ahead of the one it
 * yields, so it knows that an element is the last without counting the source. The source is
 * enumerated afresh on each call to GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MiscUtil.Collections
{
    public static class SmartEnumerable
    {
        public static SmartEnumerable<T> Create<T>(IEnumerable<T> source)
        {
            return new SmartEnumerable<T> (source);
        }
    }
 
    public class SmartEnumerable<T> : IEnumerable<SmartEnumerable<T>.Entry>
    {
        public class Entry
        {
            private readonly bool isFirst;
            private readonly bool isLast;
            private readonly T value;
            private readonly int index;
            private readonly T previous;
            
            internal Entry (bool isFirst, bool isLast, T value, int index, T previous)
            {
                this.isFirst = isFirst;
                this.isLast = isLast;
                this.value = value;
                this.index = index;
                this.previous = previous;
            }
            
            public T Value
            {
                get { return value; }
            }
            
            public bool IsFirst
            {
                get { return isFirst; }
            }
            public bool IsLast
            {
                get { return isLast; }
            }
            public int Index
            {
                get { return index; }
            }
            
            public T Previous
            {
                get { return previous; }
            }
        }
 
        private readonly IEnumerable<T> enumerable;
 
        public SmartEnumerable (IEnumerable<T> enumerable)
        {
            if (enumerable==null)
            {
                throw new ArgumentNullException ("enumerable");
            }
            this.enumerable = enumerable;
        }
 
        public IEnumerator<Entry> GetEnumerator()
        {
            using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
            {
                // An empty source yields no entries at all.
                if (!enumerator.MoveNext())
                {
                    yield break;
                }
                bool isFirst = true;
                bool isLast = false;
                int index=0;
                // The first entry's Previous is default(T): null for reference types, zero for
                // numbers.
                T previous = default(T);
                while (!isLast)
{
    T current = enumerator.Current;
    // This look-ahead sets IsLast. For {a, b, c} the entries are (first, a, 0, default), (b, 1,
    // previous a) and (last, c, 2, previous b). A single element is both first and last.
    isLast = !enumerator.MoveNext();
    
    yield return new Entry (isFirst, isLast, current, index, previous);
    
    isFirst = false;
    index++;
    previous = current;
}
 
            }
        }
 
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
