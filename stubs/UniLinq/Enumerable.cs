// Stand-in for UniLinq (missing parts).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq
{
	public static partial class Enumerable
	{
		public static TSource First<TSource>(this IEnumerable<TSource> source) { throw new NotImplementedException(); }
		public static UniLinq.IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { throw new NotImplementedException(); }
		public static UniLinq.IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer) { throw new NotImplementedException(); }
		public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, int count) { throw new NotImplementedException(); }
	}
}
