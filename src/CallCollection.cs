using System;
using System.Collections;
using RalroLia.Utils;

namespace RalroLia
{
	public class CallCollection : DictionaryBase
	{
		#region Variables
		/// <summary>
		/// Maps a CallID to its position so calls can be found by ID without scanning.
		/// </summary>
		private Hashtable htCallIndexes;
		#endregion

		public CallCollection()
		{
			htCallIndexes = new Hashtable();
		}

		public Call this[int index]
		{
			// Entries are keyed "C" plus their position, so index 3 is stored under "C3".
			get	{	return ((Call)Dictionary[("C" + index)]); }
			set
			{
				Call objOld = (Call)Dictionary["C" + index];
				// A replaced call's ID no longer finds this position
				if(objOld != null && Equals(htCallIndexes[objOld.CallID], index))	htCallIndexes.Remove(objOld.CallID);
				Dictionary["C" + index] = value;
				// A second call with the same CallID overwrites the earlier mapping, so lookup
				// finds the latest one.
				htCallIndexes[value.CallID] = index;
			}
		}

		public void Add(Call value)
		{
			// The next position is the current count, so positions stay 0..Count-1 while only Add
			// is used; a position already set ahead of the count is passed over.
			var i = this.Dictionary.Count;
			while(Dictionary.Contains("C" + i))	i++;
			Dictionary.Add("C" + i, value);
			htCallIndexes[value.CallID] = i;
		}

		// Clear empties the ID table too, so no ID finds a reused position
		protected override void OnClearComplete()
		{
			htCallIndexes.Clear();
		}

		public Call GetCallByID(Int32 ID)
		{
			if(htCallIndexes.ContainsKey(ID)) return this[ToolsLib.Val(htCallIndexes[ID])];
			else return null;
		}
	}
}
