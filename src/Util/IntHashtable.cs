using System;
using System.Collections;

namespace GaltaVan.Util
{
	/// <summary>
	/// A hashtable keyed by ints (object numbers).
	/// </summary>
	[Serializable]
	public class IntHashtable : Hashtable
	{
		public IntHashtable()
		{
		}

		/// <summary>
		/// Hashtable throws on a negative capacity.
		/// </summary>
		public IntHashtable( int capacity ) : base( capacity )
		{
		}
	}
}
