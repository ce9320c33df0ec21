/*
 * Compares positions by keys that are computed once per element, and on a tie falls back to the
 * child level and then to original position.
 */
using System;
using System.Collections.Generic;

namespace UniLinq
{
    internal class SortSequenceContext<TElement, TKey> : SortContext<TElement>
    {
        Func<TElement, TKey> selector;
        IComparer<TKey> comparer;
        TKey [] keys;


        public SortSequenceContext (Func<TElement, TKey> selector, IComparer<TKey> comparer, SortDirection direction, SortContext<TElement> child_context)
            : base (direction, child_context)
        {
            this.selector = selector;
            this.comparer = comparer;
        }

        public override void Initialize (TElement[] elements)
        {
            // Children are initialized first, so every level has its keys before any comparison.
            if (child_context != null)
                child_context.Initialize (elements);
            
            this.keys = new TKey [elements.Length];
            for (int i = 0; i < keys.Length; ++i) 
            {
                this.keys [i] = selector (elements [i]);
            }
        }

        public override int Compare (int first_index, int second_index)
        {
            int result = comparer.Compare (keys [first_index], keys [second_index]);
            
            // On a tie, the child's result is returned unchanged under its own direction; without
            // a child, positions decide. Example: equal keys at positions 2 and 5 under Descending
            // give 5 - 2 = 3, which is negated below to -3, so position 2 still comes first and
            // ties keep source order in both directions.
            if (result == 0)
            {
                if (child_context != null)
                    return child_context.Compare (first_index, second_index);
                else
                    result = direction == SortDirection.Descending ? (second_index - first_index) : (first_index - second_index);
            }

            return direction == SortDirection.Descending ? -result : result;
        }
    }
}
