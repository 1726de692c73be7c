using System;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Drop-down list field whose choices come from the index's list data, sorted once when the
	/// control is built. Combo position i matches _listItems[i].
	/// </summary>
	public class DotNetListIndexControl : ListControl
	{
		internal System.Collections.IList _listItems;
		internal bool _bProcessingGetList;

		#region Constructor
		public DotNetListIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
			SetInnerControl(new ComboBox());
			InitializeProperties( index );
			RegisterEvents();
			// Sorting happens before the combo is filled, so combo indexes stay aligned with
			// _listItems.
			_listItems = System.Collections.ArrayList.Adapter( CreateListItems() );
			((System.Collections.ArrayList)_listItems).Sort();
		}
		#endregion

		#region Properties

		protected ComboBox InnerDropDown
		{
			get
			{
				return InnerControl as ComboBox;
			}
		}

		public override object CypressValue
		{
			get
			{
				return this.Value;
			}
		}

		public override string Value
		{
			get
			{
				if( InnerDropDown.SelectedIndex < 0 )
					return DMResources.msgEmpty;

				// The selected position is taken straight as an index into _listItems, which only
				// holds while the combo was filled from that same list in order.
				return ((DisplayItem)_listItems[InnerDropDown.SelectedIndex]).Value;
			}
			set
			{
				// The combo is filled first so that the matching list position can be selected; a
				// value not in the list clears the selection.
				FillDropDown();

				//We have already checked the old value with our own document. If we have this value in our combobox then check it.
				int index = -1;
				for( int i = 0; _listItems != null && i < _listItems.Count && i < InnerDropDown.Items.Count; i++ )
				{
					if( ((DisplayItem)_listItems[i]).Value == value )
					{
						index = i;
						break;
					}
				}
				InnerDropDown.SelectedIndex = index;

			}
		}
		#endregion

		#region Protected & Private methods
		private void InitializeProperties( Index index )
		{
			InnerDropDown.Name = index.Id;
			// DropDownList stops free typing, so only listed values can be chosen.
			InnerDropDown.DropDownStyle = ComboBoxStyle.DropDownList;
			InnerDropDown.MaxLength = index.Length;
		}

		private void RegisterEvents()
		{
			InnerDropDown.DropDown += OnListDropDown;
			InnerDropDown.SelectionChangeCommitted += OnSelectionCommited;
			//We will use Leave event to check if the new value is good so that we can undo if it's wrong.
			//We need causesvalidation value to be true.
			InnerControl.CausesValidation = true;
			InnerControl.Validated += OnValidatedHandler;
		}

		protected virtual System.Collections.IList CreateListItems()
		{
			System.Collections.IList itemList = IndexDataReader.GetListData() as System.Collections.IList;
			return itemList;
		}

		protected override void GetListData()
		{
			//Turn off cursor
			if( _bProcessingGetList )
				return; 

			// The list is loaded only once; if the combo already has items, nothing is reloaded.
			if( InnerDropDown.Items.Count > 0 )
				return;

			InnerDropDown.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			try
			{
				InnerDropDown.DroppedDown = false;
				FillDropDown();
				_bProcessingGetList = true;
				InnerDropDown.DroppedDown = true;
				_bProcessingGetList = false;
			}
			finally
			{
				InnerDropDown.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		protected virtual void FillDropDown()
		{
			// Filling happens only into an empty combo, so repeated calls never duplicate the
			// entries.
			if( _listItems != null && _listItems.Count > 0 && InnerDropDown.Items.Count <= 0 )
			{
				ComboBox cb = InnerDropDown;

				foreach(DisplayItem item in _listItems )
					cb.Items.Add( item.Display );
			}
		}

		private void OnValidatedHandler( object sender, EventArgs args )
		{
			OnFocusChangeEvent();
		}

		#endregion

		#region Overrides that ensure each deliverable list populates properly
		internal virtual void OnListDropDown(object o, EventArgs e)
		{
			this.GetListData();
		}

		internal virtual void OnSelectionCommited(object sender, EventArgs e)
		{
			//Refresh the sibling controls and mark the document as changed
			CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
			SetActiveDocumentDirty();
		}
		#endregion

	}
}
