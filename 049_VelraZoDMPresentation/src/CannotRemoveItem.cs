/*
 * Records one item that could not be removed, with its key, description and the reason, as a
 * serializable object whose values stay settable after construction.
 */
using System;

namespace VelraZo.DMPresentation
{
	[Serializable()]
	public class CannotRemoveItem
	{
		private string _reason;
		private string _itemKey;
		private string _itemDesc;
		/// <summary>
		/// Argument order is key, reason, description; all three are strings, so a swap compiles
		/// unnoticed.
		/// </summary>
		public CannotRemoveItem(string itemKey, string reason, string itemDesc)
		{
			_reason = reason;
			_itemKey = itemKey;
			_itemDesc = itemDesc;
		}
		
        public string Reason
        {
            get	{return _reason;}
            set	{_reason = value;}
        }
        public string ItemKey
        {
            get	{return _itemKey;}
            set	{_itemKey = value;}
        }
        public string ItemDescription
        {
            get	{return _itemDesc;}
            set	{_itemDesc = value;}
        }
	}
}
