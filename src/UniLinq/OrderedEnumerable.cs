/*
 * Base for sorted sequences. It keeps the unsorted source and sorts it again on every enumeration
 * through Sort. CreateOrderedEnumerable adds another key level by making this sequence the parent
 * of a new OrderedSequence over the same source.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq
{
    internal abstract class OrderedEnumerable<TElement> : IEnumerable, IEnumerable<TElement>, IOrderedEnumerable<TElement>
    {
        IEnumerable<TElement> source;
        
        public abstract SortContext<TElement> CreateContext(SortContext<TElement> current);
        protected abstract IEnumerable<TElement> Sort (IEnumerable<TElement> source);
        
        protected OrderedEnumerable (IEnumerable<TElement> source)
        {
            this.source = source;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator ();
        }
        
        public virtual IEnumerator<TElement> GetEnumerator()
        {
            // Each enumeration sorts the source anew, so changes made to the source before it are
            // reflected.
            return Sort (source).GetEnumerator ();
        }

        public IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey> (Func<TElement,TKey> selector, IComparer<TKey> comparer, bool descending)
        {
            return new OrderedSequence<TElement,TKey> (this, source, selector, comparer, descending ? SortDirection.Descending : SortDirection.Ascending);
        }
    }
}
