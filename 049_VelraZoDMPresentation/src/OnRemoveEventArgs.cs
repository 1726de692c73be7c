/*
 * Carries the key of an item being removed as event data; the key is an untyped object and can be
 * reassigned.
 */
using System;

namespace VelraZo.DMPresentation
{
	public class OnRemoveEventArgs : EventArgs
	{
		object _removeKey;

		public OnRemoveEventArgs(object removeKey)
		{ 
			_removeKey = removeKey;
		}
		
		public object RemoveKey
		{
			get { return _removeKey; }
			set { _removeKey = value; }		
		}
	}
}
