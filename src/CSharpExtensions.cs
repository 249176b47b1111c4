/*
 * Extends List<T> with an in-place Union that appends each item of other not already present, then
 * returns the same list; a null other is ignored.
 */
using System.Collections.Generic;
using System;

public static class CSharpExtensions
{
    public static List<T> Union<T>(this List<T> currentList, List<T> other)
    {
        if (other != null)
        {
            foreach (T item in other)
            {
                if (!currentList.Contains(item))
                {
                    currentList.Add(item);
                }
            }
        }
        return currentList;
    }
}
