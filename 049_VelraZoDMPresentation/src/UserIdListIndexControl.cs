/*
 * Shows an index value as a drop-down of operators. The list starts with the index's default value
 * and is filled from the document manager's operator list the first time it is requested. Value
 * returns the selected item's Value, or the typed text when nothing is selected. Typing text that
 * matches an item's value replaces it with that item's display text.
 */
using System;
using System.Collections;

using Syncfusion.Windows.Forms.Tools;
using Sage.Windows.Forms.SyncfusionExtensions;

using VelraZo.DMIndex;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMItems;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for UserIdListIndex.
	/// </summary>
	public class UserIdListIndexControl : ListIndexControl
	{
 
		#region constructors:
   
		public UserIdListIndexControl(VelraZo.DMIndex.Index index, DocumentManager dm): base(index, dm) 
		{       
			string defaultOp= IndexDataReader.GetDefaultIndexValue();
        
			// A null or empty default adds no item and leaves Value unset, so the list starts
			// empty.
			if(!string.IsNullOrEmpty(defaultOp))
			{
				InnerDropDown.Items.Add(new DisplayItem(defaultOp));
				Value= defaultOp;
			}


            InnerControl.TextChanged += new EventHandler( InnerControl_TextChanged );
		}

		#endregion // constructors
      
		#region public properties:
        
		public override string Value
		{
			get
			{
				int index= this.InnerDropDown.ListBox.SelectedIndex;          
				// A negative index means no item is selected.
				if(0 <= index)
				{
					DisplayItem objDI= (DisplayItem) InnerDropDown.Items[ index ];          
					if(null != objDI)
						return objDI.Value;
				}          
				return this.InnerDropDown.TextBox.Text;
			}
			set
			{              
				InnerDropDown.TextBox.Text= value;      
			}
		}
   
		#endregion // public properties:
    
		#region private methods:

        private void InnerControl_TextChanged( Object sender, EventArgs e )
        {
            foreach( DisplayItem item in InnerDropDown.Items )
            {
                // The comparison ignores case, so typing a known value in any case shows that
                // item's display text. Setting the text raises this handler again.
                if( 0 == String.Compare( item.Value, InnerDropDown.TextBox.Text, true ) )
                {
                    InnerDropDown.TextBox.Text = item.Display;
                    break;
                }
            }
        }

		protected override IList CreateListItems()
		{
			ArrayList aryItems= new ArrayList();
        
			aryItems.Add(new DisplayItem( IndexDataReader.GetDefaultIndexValue() ));        
			return aryItems;  
		}

		/// <summary>
		/// The seed list holds at most the one default item, so more than one item means the
		/// operators are already loaded. A list of zero or one operators is fetched again on each
		/// call.
		/// </summary>
		protected override void GetListData()
		{
			// there were some cases where clicking on the arrow was spawning multiple events.  This guards against it.
			if(this.ProcessingGetList)
				return;

			//we are caching after the first time we retrieve the operator list - user might not
			//want to see any changes since we have loaded the combo box.
			if(this.InnerDropDown.Items.Count > 1)
				return;

			ComboBoxAdv combo= this.InnerDropDown;
			try
			{
				combo.Cursor = System.Windows.Forms.Cursors.WaitCursor;          
				InnerDropDown.DroppedDown= false;
				// Clearing also removes the seeded default item.
				combo.Items.Clear();
				ListItems  = CreateOperatorList();         
			   
				foreach (DisplayItem di in ListItems)                   
				{                    
					combo.Items.Add( di ) ;                                                
				}			
			
				// Opening the list can call GetListData again, and this flag makes that nested
				// call return early.
				ProcessingGetList = true;
				InnerDropDown.DroppedDown= true;          
				ProcessingGetList = false;
			}
			finally
			{
				combo.Cursor = System.Windows.Forms.Cursors.Default;
			}
        
		}
      
		private IList CreateOperatorList()
		{
			ArrayList aryItems= new ArrayList();

			foreach (DMOperator op in DocumentManager.Settings.OperatorList)
				aryItems.Add( new DisplayItem( op.LogonId, op.SageUserId ) );
      
			return aryItems;
		}

		#endregion // private methods
	}
}
