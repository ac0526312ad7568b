/*
 * A list-backed stack whose top is the last item. Peek and Pop return default(T) when empty
 * instead of throwing, and Remove deletes an item from any position.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace cyriLia.Certificati.Droid
{
	public class DynamicStack<T> : ICollection, ICloneable
	{
		private List<T> items = new List<T>();

		/// <summary>
		/// Pushing the item already on top moves its first occurrence to the end. Any other item is
		/// appended even if it sits lower down, so pushing A onto [A, B] gives [A, B, A].
		/// </summary>
		public void Push(T item) {
			
			T stackPeek = Peek();
			
			if(stackPeek != null && stackPeek.Equals(item))
            {
			    Remove(item);
			    items.Add(item);
			}
			
			if (stackPeek == null || (!stackPeek.Equals(item))) {
				items.Add(item);
			}
		}

		public T Peek() {
			if(items.Count > 0)
				return items[items.Count-1];
			else return default(T);
		}

		public T Pop() {
			if(items.Count > 0) {
				T item = items[items.Count-1];
				items.RemoveAt(items.Count-1);
				return item;
			} else return default(T);
		}
		
		public void Remove(T item) {
			if(items.Contains(item)) {
				items.Remove(item);
			}
		}
		
		public void Remove(int itemAtPosition) {
			items.RemoveAt(itemAtPosition);
		}
		
		/// <summary>
		/// Copies the items bottom to top into the target array, starting at index.
		/// </summary>
		public void CopyTo(Array array, int index) {
			Array sourceArray = Array.CreateInstance(typeof(T), items.Count);
			for (int i = 0; i < items.Count; i++) { sourceArray.SetValue(items[i], i); }
			Array.Copy(sourceArray, 0, array, index, items.Count);
		}
		
		public int Count { get { return items.Count; } }
		public bool IsSynchronized { get { return true; } }
		public object SyncRoot { get { return null; } }

		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}

		public object Clone() {
			DynamicStack<T> clone = new DynamicStack<T> ();
			clone.items.AddRange (this.items.ToArray ());
			return clone;
		}
	}
}
