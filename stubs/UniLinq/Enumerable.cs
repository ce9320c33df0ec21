// Stand-in for UniLinq's Enumerable (the members the game calls), over src/UniLinq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
	public static partial class Enumerable
	{
		public static TSource First<TSource>(this IEnumerable<TSource> source)
		{
			foreach (var element in source)
				return element;
			throw new InvalidOperationException("The source sequence is empty");
		}

		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return OrderBy(source, keySelector, null);
		}

		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer)
		{
			return new OrderedSequence<TSource, TKey>(source, keySelector, comparer, SortDirection.Ascending);
		}

		/// <summary>
		/// A null source fails only when enumerated here; LINQ's Skip throws ArgumentNullException
		/// at the call.
		/// </summary>
		public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, int count)
		{
			foreach (var element in source)
			{
				if (count-- <= 0)
					yield return element;
			}
		}
	}
}
