/*
 * Read-only result of grouping: each key maps to a Grouping over its element list. Elements with a
 * null key live in a separate group because a Dictionary cannot hold a null key. Count, the
 * indexer, Contains and both enumerations treat that null group as one more key and place it
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq
{
    public class Lookup<TKey, TElement> : IEnumerable, IEnumerable<IGrouping<TKey, TElement>>, ILookup<TKey, TElement>
    {
        private IGrouping<TKey, TElement> nullGrouping;
        private Dictionary<TKey, IGrouping<TKey, TElement>> groups;
        
        internal Lookup(Dictionary<TKey, List<TElement>> lookup, IEnumerable<TElement> nullKeyElements)
        {
            // Reusing the source dictionary's comparer keeps key equality the same as it was
            // during grouping.
            groups = new Dictionary<TKey, IGrouping<TKey, TElement>>(lookup.Comparer);
            foreach (var pair in lookup)
            {
                groups.Add(pair.Key, new Grouping<TKey, TElement>(pair.Key, pair.Value));
            }
            // A null nullKeyElements means there is no null-key group, and Count, the indexer and
            // Contains depend on that.
            if (nullKeyElements != null)
                nullGrouping = new Grouping<TKey, TElement>(default(TKey), nullKeyElements);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public int Count
        {
            get
            {
                // Example: three keyed groups plus some null-key elements give a Count of 4.
                return (this.nullGrouping != null) ? (this.groups.Count + 1) : this.groups.Count;
            }
        }
        
        public IEnumerable<TElement> this[TKey key]
        {
            get
            {
                if (key == null && this.nullGrouping != null)
                    return this.nullGrouping;
                IGrouping<TKey, TElement> group;
                if (key != null && this.groups.TryGetValue(key, out group))
                    return group;
                // An absent key returns an empty array, never null.
                return new TElement[0];
            }
        }
        
        /// <summary>
        /// Lazily projects each group into a result, the null-key group first and then the rest in
        /// dictionary order.
        /// </summary>
        public IEnumerable<TResult> ApplyResultSelector<TResult>(Func<TKey, IEnumerable<TElement>, TResult> resultSelector)
        {
            if (this.nullGrouping != null)
                yield return resultSelector(this.nullGrouping.Key, this.nullGrouping);
            foreach (IGrouping<TKey, TElement> group in this.groups.Values)
                yield return resultSelector(group.Key, group);
            yield break;
        }
        
        public bool Contains(TKey key)
        {
            return (key == null) ? (this.nullGrouping != null) : this.groups.ContainsKey(key);
        }

        public IEnumerator<IGrouping<TKey, TElement>> GetEnumerator()
        {
            if (this.nullGrouping != null)
                yield return this.nullGrouping;
            foreach (IGrouping<TKey, TElement> group in this.groups.Values)
                yield return group;
            yield break;
        }
    }
}
