// Stand-in for the FrameworkPatch back-port library (outside code that can't be had): the
// Enumerable methods the parts call, handed on to the framework's own System.Linq.
using System;
using System.Collections.Generic;

namespace FrameworkPatch.Linq
{
    public static class Enumerable
    {
        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Reverse(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.FirstOrDefault(source); }
        public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.FirstOrDefault(source, predicate); }
        public static T First<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.First(source); }
        public static T Last<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Last(source); }
        public static int Count<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Count(source); }
        public static bool Contains<T>(this IEnumerable<T> source, T value) { return System.Linq.Enumerable.Contains(source, value); }
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.Where(source, predicate); }
        public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return System.Linq.Enumerable.Select(source, selector); }
    }
}
