using System.Collections;
using System.Collections.Generic;

namespace ZalraLixShared
{
    /// <summary>
    /// Several values per key: Add appends to the key's list, creating it on first use.
    /// Enumerates as key and list pairs, each key once.
    /// </summary>
    public class DictionaryOfLists<TKey, TValue> : IEnumerable<KeyValuePair<TKey, List<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> lists = new Dictionary<TKey, List<TValue>>();

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!lists.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                lists.Add(key, list);
            }
            list.Add(value);
        }

        public void Clear()
        {
            lists.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, List<TValue>>> GetEnumerator()
        {
            return lists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
