/*
 * Carries an index and an accompanying value as event data; both start as null and are set through
 * their properties.
 */
using System;

using VelraZo.DMIndex;

namespace VelraZo.DMPresentation
{
	public class IndexChangeEventArgs: EventArgs
	{
		private Index _indexRef = null;

		public Index IndexRef
		{
			get { return _indexRef;}
			set { _indexRef = value;}
		}

		private object _indexValue = null;

		public object IndexValue
		{
			get { return _indexValue;}
			set { _indexValue = value;}
		}
	
	}
}
