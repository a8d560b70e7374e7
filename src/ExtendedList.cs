/*
 * Wraps a List in a serializable class whose indexer, Count, Add, AddFirst, RemoveAt and Clear
 * pass straight through to that list; StringExtendedList fixes the element type to string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExtendedList<object_template>
{
	[SerializeField]
	public List<object_template> CurrentList = new List<object_template>();

	public bool ItCouldBeEmpty = true;

	public object_template this[int index]
	{
		get { return this.CurrentList[index]; }
		set { this.CurrentList[index] = value; }
	}

	public int Count()																				 { return this.CurrentList.Count;}
	public void Add(object_template object_to_add) 													 { CurrentList.Add(object_to_add); }
	/// <summary>
	/// Inserting at index 0 shifts every existing element up by one position.
	/// </summary>
	public void AddFirst(object_template object_to_add) 												{ CurrentList.Insert(0, object_to_add); }
	public void RemoveAt(int index) 																	{ CurrentList.RemoveAt(index); }
	public void Clear() 																				{ CurrentList.Clear(); }
}

[Serializable]
public class StringExtendedList : ExtendedList<string>
{
}
