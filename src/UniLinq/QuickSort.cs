/*
 * Copies the source into an array and sorts an array of positions, using the context as comparer,
 * then yields the elements in position order. Because Sort is an iterator, this work happens on
 * the first MoveNext, not when Sort is called.
 */
using System;
using System.Collections.Generic;

namespace UniLinq
{
    internal class QuickSort<TElement>
    {
        TElement [] elements;
        int [] indexes;
        SortContext<TElement> context;
        
        QuickSort (IEnumerable<TElement> source, SortContext<TElement> context)
        {
            var list = new List<TElement> ();
            foreach (var e in source)
                list.Add (e);

            elements = list.ToArray ();
            indexes = CreateIndexes (elements.Length);
            
            this.context = context;
        }
        
        static int [] CreateIndexes (int length)
        {
            int [] indexes = new int [length];
            for (int i = 0; i < length; ++i)
                indexes [i] = i;
            
            return indexes;
        }
        
        void PerformSort ()
        {
            // With zero or one element the positions are already in order, so the context is never
            // initialized.
            if (elements.Length <= 1)
                return;

            // Keys must be computed before Array.Sort starts calling Compare.
            context.Initialize (elements);
            Array.Sort (indexes, context);
        }
        
        public static IEnumerable<TElement> Sort (IEnumerable<TElement> source, SortContext<TElement> context)
        {
            var sorter = new QuickSort<TElement> (source, context);
            sorter.PerformSort ();

            for (int i = 0; i < sorter.elements.Length; ++i) 
            {
                yield return sorter.elements [sorter.indexes [i]];
            }
        }
    }
}
