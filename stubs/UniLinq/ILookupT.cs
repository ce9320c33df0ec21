// Stand-in for UniLinq's missing interfaces, implemented by src/UniLinq.
using System.Collections.Generic;

namespace UniLinq
{
	public partial interface ILookup<TKey, TElement> : IEnumerable<IGrouping<TKey, TElement>>
	{
		int Count { get; }
		bool Contains(TKey key);
	}
}
