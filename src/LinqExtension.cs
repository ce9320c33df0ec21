/*
 * Yields the first element, or null if the sequence is empty, reading at most one item.
 */
using System.Collections.Generic;

public static class LinqExtension {
    public static T FirstOrNull<T>(this IEnumerable<T> sequence) where T : class {
        foreach (var item in sequence) {
            return item;
        }

        return null;
    }
}
