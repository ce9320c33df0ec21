/*
 * Declares a keyed group that enumerates its elements in both generic and non-generic form.
 */
using System.Collections.Generic;
using System.Collections;

namespace UniLinq
{
	public interface IGrouping<TKey, TElement> : IEnumerable<TElement>, System.Collections.IEnumerable
	{
		TKey Key 
        { 
            get; 
        }
	}
}
