/*
 * Wraps a Syncfusion combo box as an index field whose choices are DisplayItem entries, loaded
 * once and sorted when the control is built. The entries are copied into the combo box only when
 * the list drops down or a value is assigned. The combo's selected position is mapped back to the
 * same position in the stored list, so the field yields the item's Value rather than its displayed
 * text.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using Sage.Windows.Forms.SyncfusionExtensions;

using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
	public class ListIndexControl : ListControl
	{
		/// <summary>
		/// Sorted DisplayItem entries. Their order must match the order of strings in the combo
		/// box, because the Value getter indexes this list by the combo's SelectedIndex.
		/// </summary>
		private IList _listItems;
		private bool _bProcessingGetList = false;

		public ListIndexControl(Index index, DocumentManager dm)
			: base(index, dm)
		{
			SetInnerControl(new ComboBoxAdv1());
			InitializeProperties(index);
			RegisterEvents();
			_listItems = ArrayList.Adapter(CreateListItems());
			// The adapter sorts the wrapped list in place, so _listItems is already sorted before
			// FillDropDown copies it into the combo box.
			ArrayList.Adapter(_listItems).Sort();
		}

		#region Properties

		protected ComboBoxAdv1 InnerDropDown
		{
			get { return InnerControl as ComboBoxAdv1; }
		}

		protected bool ProcessingGetList
		{
			get { return _bProcessingGetList; }
			set { _bProcessingGetList = value; }
		}

		protected IList ListItems
		{
			get { return _listItems; }
			set { _listItems = value; }
		}

		public override object CypressValue
		{
			get { return Value; }
		}

		public override String Value
		{
			get
			{
				ComboBoxAdv1 cb = InnerDropDown;
				// When no entry is selected, such as typed text that matches no item, the raw edit
				// text is returned as the value.
				if (cb.SelectedIndex < 0)
				{
					return cb.Text;
				}
				DisplayItem di = (DisplayItem)_listItems[cb.SelectedIndex];
				return di.Value;
			}
			set
			{
					// Items must be loaded before the lookup below. Contains compares against the
					// Display strings that FillDropDown added, so an entry is selected only when
					// the value equals an item's display text.
					FillDropDown();
					InnerDropDown.Text = value;
					if (InnerDropDown.Items.Contains(value))
						InnerDropDown.SelectedText = value;
			}
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing) 
		{
			try
			{
				if (disposing)
				{
					UnregisterEvents();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion

		#region Private/Protected/Internal

		private void InitializeProperties(Index index)
		{
			InnerDropDown.Name = index.Id;
			InnerDropDown.DropDownStyle = ComboBoxStyle.DropDown;
			InnerDropDown.MaxLength = index.Length;
			InnerDropDown.FlatStyle = ComboFlatStyle.Flat;
        }

		private void RegisterEvents()
		{
			InnerDropDown.DropDown += new EventHandler(OnListDropDown);
			InnerDropDown.SelectionChangeCommitted += new EventHandler(OnSelectionCommited);
			InnerControl.CausesValidation = true;
			InnerControl.Validated += new EventHandler(OnValidatedHandler);
			InnerDropDown.KeyPress += new KeyPressEventHandler(OnKeyPress);
		}

		private void UnregisterEvents()
		{
			if (InnerDropDown != null)
			{
				InnerDropDown.DropDown -= new EventHandler(OnListDropDown);
				InnerDropDown.SelectionChangeCommitted -= new EventHandler(OnSelectionCommited);
				InnerControl.Validated -= new EventHandler(OnValidatedHandler);
				InnerDropDown.KeyPress -= new KeyPressEventHandler(OnKeyPress);
			}
		}

		protected virtual IList CreateListItems()
		{
			return IndexDataReader.GetListData() as IList;
		}

		/// <summary>
		/// Retrieves the data for the list and drops down the
		/// list portion of the combobox.
		/// </summary>
		protected override void GetListData()
		{
			// Setting DroppedDown to true below can raise the DropDown event, which calls back
			// into this method. The flag makes that nested call return at once.
			if (_bProcessingGetList)
				return;

			// A combo box that already holds items has been filled, so the data is not copied in
			// again.
			if (InnerDropDown.Items.Count > 0)
				return;

			ComboBoxAdv1 cb = InnerDropDown;
			try
			{
				cb.Cursor = Cursors.WaitCursor;
				InnerDropDown.DroppedDown = false;
				FillDropDown();
				_bProcessingGetList = true;
				InnerDropDown.DroppedDown = true;
				_bProcessingGetList = false;
			}
			finally
			{
				cb.Cursor = Cursors.Default;
			}
		}

		protected virtual void FillDropDown()
		{
			// Runs only when there is data and the combo box is still empty, so repeated calls
			// never add duplicate entries. Items go in list order, keeping their positions aligned
			// with _listItems.
			if (_listItems != null && _listItems.Count > 0 && InnerDropDown.Items.Count <= 0)
			{
				ComboBoxAdv1 cb = InnerDropDown;
				foreach (DisplayItem di in _listItems)
				{
					cb.Items.Add(di.Display);
				}
			}
		}

		#endregion

		#region Event Handler Methods

		private void OnValidatedHandler(object sender, EventArgs args)
		{
			// make sure to call the base event handler so events will be raised
			OnFocusChangeEvent();
		}
		private void OnListDropDown(object o, EventArgs e)
		{
			GetListData();
		}

		private void OnSelectionCommited(object sender, EventArgs e)
		{
			CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
            SetActiveDocumentDirty();
		}
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            SetActiveDocumentDirty();
        }
		#endregion
	}
}
