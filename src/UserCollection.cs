using System;
using System.Collections;

namespace RalroLia
{
	public class UserCollection : DictionaryBase
	{
		// Entries are keyed "U" plus their position, as in CallCollection
		public User this[Int32 index]
		{
			get	{	return ((User)Dictionary["U" + index]);	}
		}

		public void Add(User value)
		{
			Dictionary.Add("U" + Dictionary.Count, value);
		}
	}
}
