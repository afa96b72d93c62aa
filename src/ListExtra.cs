using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtra
{
    /// <summary>
    /// Shrinks by removing from the end, or grows by appending copies of fillValue; equal size leaves the
    /// list unchanged.
    /// </summary>
    public static void Resize<T>(this List<T> list, int sz, T fillValue)
    {
        int cur = list.Count;
        if (sz < cur)
            list.RemoveRange(sz, cur - sz);
        else if (sz > cur)
        {
            if (sz > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
                list.Capacity = sz;
            list.AddRange(Enumerable.Repeat(fillValue, sz - cur));
        }
    }

    /// <summary>
    /// Every new slot gets the same single instance of T, so for class types all added entries
    /// share one object.
    /// </summary>
    public static void Resize<T>(this List<T> list, int sz) where T : new()
    {
        list.Resize(sz, new T());
    }
}
