/*
 * Orders items by a key taken from the selector, ascending by default and reversed when descending
 * is true. The selector runs twice for each comparison and must not return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace COTK.Utils
{
    public class SortComparator<T, TResult> : IComparer<T> where TResult : IComparable
    {
        Func<T, TResult> selector;
        bool descending;

        public SortComparator(Func<T, TResult> selector, bool descending = false)
        {
            this.selector = selector;
            this.descending = descending;
        }

        public int Compare(T x, T y)
        {
            if (!descending)
            {
                return selector(x).CompareTo(selector(y));
            }
            else
            {
                // E.g. for keys 3 and 5, ascending gives a negative result; descending flips it to
                // positive, so 5 sorts first.
                return -selector(x).CompareTo(selector(y));
            }
        }
    }
}
