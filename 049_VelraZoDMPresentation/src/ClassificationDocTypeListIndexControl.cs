using System;
using System.Collections;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// ClassificationDocTypeListIndexControl displays DocumentType values
	/// filtering the DocTypes by permissions and visibility then displaying the list for the user to select.
	/// </summary>
	public class ClassificationDocTypeListIndexControl : DotNetListIndexControl
	{
		#region Constructors
		public ClassificationDocTypeListIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
		}
		#endregion


		#region Properties
		/// <summary>
		/// The current value displayed; if no list item matches the selection
		/// the empty value message is returned
		/// </summary>
		public override string Value
		{
			get
			{
				int matchIdx = -1;
				if( _listItems != null )
				{
					for( int i = 0; i < _listItems.Count; i++ )
					{
						DisplayItem item = _listItems[i] as DisplayItem;
						// The match uses the item value rather than the combo index, because this
						// list is rebuilt and its indexes can shift.
						if( item != null && item.Value == (string)InnerDropDown.SelectedItem )
						{
							matchIdx = i;
							break;
						}
					}
				}

				if( matchIdx < 0 )
				{
					return DMResources.msgEmpty;
				}
				else
				{
					return ((DisplayItem)_listItems[ matchIdx ]).Value;
				}
			}
			set
			{
				// The list is rebuilt before the base setter runs, so the current document's type
				// is included when it gets selected.
				_listItems = System.Collections.ArrayList.Adapter( CreateListItems() );
				((System.Collections.ArrayList)_listItems).Sort();
				base.Value = value;
			}
		}
		#endregion

		#region Explicitly overridden methods

		protected override System.Collections.IList CreateListItems()
		{
			return CreateDocTypeList();
		}

		internal override void OnListDropDown(object o, EventArgs e)
		{
			_listItems = System.Collections.ArrayList.Adapter( CreateListItems() );
			((System.Collections.ArrayList)_listItems).Sort();

			FillDropDown();
		}

		/// <summary>
		/// Override this due to the nature of the list items
		/// </summary>
		protected override void FillDropDown()
		{
			if( _listItems != null && _listItems.Count > 0 )
			{
				//Force a repopulation if we have less items in the drop down list than available.
				if(InnerDropDown.Items.Count != _listItems.Count || _bForcePopulate)
				{
					_bForcePopulate = false;
					// The selection is read before Clear empties it and is put back afterwards; a
					// value that is no longer listed leaves nothing selected.
					string currentValue = this.Value;
					System.Windows.Forms.ComboBox cb = InnerDropDown;
					cb.Items.Clear();
					foreach(DisplayItem item in _listItems)
					{
						cb.Items.Add(item.Display);
					}

					//Set the selected item
					InnerDropDown.SelectedItem = currentValue;
				}
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Builds the list of document types the current user may select
		/// </summary>
		private IList CreateDocTypeList()
		{
			string currentDocTypeDesc = string.Empty;

			//Make sure we always include the current doctype of this document in the combobox and that we include it in the sort
			if( ActiveDocument != null && ActiveDocument.DocType != null )
				currentDocTypeDesc = ActiveDocument.DocType.Description;

			ArrayList docTypeList = new ArrayList();
			bool bInComboList, bHasViewPermission;
			foreach(DocumentType docType in DocumentManager.Settings.DocumentTypeList)
			{
				bInComboList = docType.Description == currentDocTypeDesc;

				// && binds tighter than ||, so the current type passes this check whatever its
				// active, visible or display state.
				if( docType.IsActive && docType.Visible &&  docType.DisplayConditionsMet || bInComboList)
				{
					bHasViewPermission = DocumentManager.Settings.DoesCurrentUserHavePermission(docType.Security.SecurityUnion, 
                        DmSecurityPermissionTypes.View);
					if(bInComboList || bHasViewPermission)
					{
						// Linked document types are offered only when a valid app shell instance
						// exists.
						if(HasValidAppShellInstance || !docType.LinkedDocType)
						{
							//Set the control to repopulate the next time it's displayed 
							if (!docType.Visible) _bForcePopulate = true;
							docTypeList.Add(new DisplayItem(docType.Description));
						}
					}
				}
			}

			return docTypeList;
		}
		#endregion

		#region Event handlers

		internal override void OnSelectionCommited(object sender, System.EventArgs e)
		{
			// push our selection back over to the DM
			CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
		}
		#endregion

		#region Properties

		public bool HasValidAppShellInstance
		{
			set
			{
				_bHasValidAppShell = value;
			}
			get
			{
				return this._bHasValidAppShell;
			}
		}
		#endregion

		#region Private fields

		// Flag used to force the display list to refill for the case where
		// we have made a deliverable DocType invisible, but we don't want it
		// to disappear from the list at the control level.
		private  bool _bForcePopulate = false;

		private bool _bHasValidAppShell = true;
		#endregion
	}
}
