// Stand-in for UniLinq's missing interfaces, implemented by src/UniLinq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
	public partial interface IOrderedEnumerable<TElement> : IEnumerable<TElement>
	{
		UniLinq.IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey>(Func<TElement, TKey> keySelector, IComparer<TKey> comparer, bool descending);
	}
}
