using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMQuery;
using VelraZo.DMServiceManager;
using VelraZo.DMUIExtensions;


namespace VelraZo.DMPresentation
{
  #region AddRemoveControlEventArgs
  /// <summary>
  /// Extension of EventArgs to allow the cancellation of an 
  /// AddRemoveControl ItemAdded or ItemRemoved event and pass the list of selected items back outside the usercontrol
  /// </summary>
  public class AddRemoveControlEventArgs : EventArgs
  {
    private bool _bCancel;
    private IList _selectedItems;

    /// <summary>
    /// EventArgs constructor
    /// </summary>
    /// <param name="selectedItems">cast the IList selectedItems to whatever it needs to be a the event call and destination</param>
    /// <param name="bCancel">initialize the Cancel flag.  Set to <c>false</c> by default</param>
    public AddRemoveControlEventArgs(IList selectedItems, bool bCancel)
    {
      // A handler sets Cancel to true to stop the add or remove.
      _bCancel = bCancel;
      // The list is kept as passed in, so the raiser and the handlers work on the same list.
      _selectedItems = selectedItems;
    }

    /// <summary>
    /// Get or set the ability to cancel the Item Added or Removed event.
    /// </summary>
    public bool Cancel
    {
      get { return _bCancel; }
      set { _bCancel = value; }
    }

    /// <summary>
    /// SelectedItems is a read-only property.  In the consumer you can then cast the IList
    /// to the actual type pulled from the control on the initialization of the data set.
    /// </summary>
    public IList SelectedItems
    {
      // Only the reference is read-only; the items in the list can still be changed.
      get { return _selectedItems; }
    }
  }
  #endregion
}
