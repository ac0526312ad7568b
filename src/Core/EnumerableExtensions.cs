/*
 * ForEach runs the action on each item, in the source's order and at once. ToObservable copies the
 * items into a new ObservableCollection, which raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace cyriLia.Certificati.Core
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static ObservableCollection<T> ToObservable<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
