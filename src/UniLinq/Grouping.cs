/*
 * Pairs a key with a sequence. Both GetEnumerator forms enumerate the wrapped sequence directly,
 * so it is not copied and changes to it show through.
 */
using System.Collections;
using System.Collections.Generic;

namespace UniLinq
{
    internal class Grouping<K, T> : IEnumerable, IEnumerable<T>, IGrouping<K, T>
    {
        private K key;
        private IEnumerable<T> group;
        public Grouping(K key, IEnumerable<T> group)
        {
            this.group = group;
            this.key = key;
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return group.GetEnumerator();
        }
        
        /// <summary>
        /// Unlike IGrouping, which needs only a getter, Key can also be reassigned here.
        /// </summary>
        public K Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
        
        public IEnumerator<T> GetEnumerator()
        {
            return group.GetEnumerator();
        }
    }
}
