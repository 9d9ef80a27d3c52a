/*
 * Orders values by priority with a SortedDictionary, whose keys are kept in ascending order. Each
 * key holds a LinkedList of values in insertion order, so Dequeue returns the oldest value among
 * those with the smallest priority. Empty lists are always removed, which keeps IsEmpty equal to
 * having no values.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriorityQueue<P,V> {

	private SortedDictionary<P, LinkedList<V>> list = new SortedDictionary< P, LinkedList<V> >();
	
	public void Enqueue(V value, P priority) {
		LinkedList<V> valueList;
		if (!list.TryGetValue(priority, out valueList)) {
			valueList = new LinkedList<V>();
			list.Add(priority, valueList);
		}
		valueList.AddLast(value);
	}

	public V Dequeue() {
		SortedDictionary<P, LinkedList<V>>.KeyCollection.Enumerator enumerator = list.Keys.GetEnumerator();
		// This requires a non-empty queue, so callers check IsEmpty first.
		enumerator.MoveNext();
		P k = enumerator.Current;
		LinkedList<V> valueList = list[k];
		V v = valueList.First.Value;
		valueList.RemoveFirst();
		if (valueList.Count == 0) {
			list.Remove(k);
		}
		return v;
	}
	
	/// <summary>
	/// The value must already sit under oldPriority. LinkedList.Remove drops only its first
	/// occurrence, and the value is then appended at the back of the newPriority list.
	/// </summary>
	public void Replace(V value, P oldPriority, P newPriority) {
		LinkedList<V> valueList = list[oldPriority];
		valueList.Remove (value);
		if (valueList.Count == 0) {
			list.Remove(oldPriority);
		}
		Enqueue (value, newPriority);
	}
	
	public bool IsEmpty {
		get {
			return list.Count == 0;
		}
	}

	public override string ToString() {
		string elements = string.Empty;
		foreach (P priority in list.Keys) {
			foreach (V value in list[priority]) {
				elements += value + ", ";
			}
		}
		return elements;
	}
	
}
