using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.DMPresentation
{
 /// <summary>
 /// A class to wrap the ComboBox to be used as a Stamp index control
 /// Lists the available stamps for selection
 /// </summary>
 public class StampIndexControl : IIndexControl, IDisposable
 {
  private System.Collections.ArrayList _listItems;
  private Index _indexRef;
  private ComboBox _control;
  private DocumentTypeList _docTypeListCache;
  private DMIndexesCollection _paramIndexes;
  /// <summary>
  /// A selection change event notification
  /// </summary>
  public event EventHandler DataValueSelected;
  /// <summary>
  /// Constructs a Stamp Control for an index
  /// </summary>
  /// <param name="stampIndex">Stamp Index</param>
  /// <param name="dm">DM instance</param>
  public StampIndexControl( Index stampIndex, DocumentManager dm )
  {
   ArgumentValidator.ValidateNonNullReference(stampIndex, "stampIndex", "StampIndexControl.StampIndexControl");
   ArgumentValidator.ValidateNonNullReference(dm, "dm", "StampIndexControl.StampIndexControl");
   _indexRef = stampIndex;
   _docTypeListCache = dm.Settings.DocumentTypeList;
   _control = new ComboBox();

   _control.Name = "StampCtl";
   // This copy keeps every stamp, including those hidden below. Value maps between stamp values
   // and the display text the combo holds, so two stamps sharing display text resolve to the first
   // one here.
   _listItems = new System.Collections.ArrayList( stampIndex.SelectList );
   _control.BeginUpdate();
   for( int i = 0; i < stampIndex.SelectList.Count; i++ )
   {
    DisplayItem item = (DisplayItem)_listItems[ i ];
    string id = item.Value;

    // NULL value in a stamp index is allowed, otherwise,
    // Ensure that the stamp is associated with at least
    // one active Index
    if( id.Length == 0 || IsStampActive(id) )
    {
     _control.Items.Add( item.Display );
    }
   }
   // DropDownList stops the user typing text that has no matching stamp value.
   _control.DropDownStyle = ComboBoxStyle.DropDownList;
   if( _control.Items.Count > 0 )
   {
    // This selection is made before the handler is attached, so building the control never raises
    // DataValueSelected.
    _control.SelectedIndex = 0;
   }
   // Attached last so that only later selection changes reach subscribers.
   _control.SelectedValueChanged += new EventHandler(OnSelectedValueChanged);
   _control.EndUpdate();
  }//StampIndexControl

  /// <summary>
  /// IDisposable implementation
  /// </summary>
  public void Dispose()
  {
   Dispose( true );
   GC.SuppressFinalize( this );
  }//Dispose

  /// <summary>
  /// IDisposable implementation
  /// </summary>
  /// <param name="disposing"></param>
  protected virtual void Dispose(bool disposing)
  {
   if( disposing && _control != null )
   {
    _control.Dispose();
    _control = null;
   }//if
  }//Dispose(bool disposing);

  /// <summary>
  /// Gets/Sets the location on the parent to position this control
  /// </summary>
  public Point Location
  {
   get { return _control.Location; }
   set { _control.Location = value; }
  }

  /// <summary>
  /// Reference to the stamp index associated with this instance
  /// </summary>
  public Index IndexRef
  {
   get { return _indexRef; }
  }
	
  /// <summary>
  /// Gets/Sets the size of this control within the parent's control collection
  /// </summary>
  public Size Size
  {
   get { return _control.Size; }
   set { _control.Size = value; }
  }
	
  /// <summary>
  /// Gets the value of the stamp index for Cypress
  /// </summary>
  public object CypressValue
  {
   get { return Value; }
  }

  /// <summary>
  /// Parameter indexes this index may require
  /// </summary>
  public DMIndexesCollection ParameterIndexes
  {
   get { return _paramIndexes; }
   set { _paramIndexes = value; }
  }//ParameterIndexes

  /// <summary>
  /// Gets/Sets the value selected in this control
  /// </summary>
  public string Value
  {
   get
   {
    // Returns null when nothing is selected or the selected text has no entry in the list.
    if( _control.SelectedIndex >= 0 )
    {
     object selected = _control.SelectedItem;
     for( int i = 0; i < _listItems.Count; i++ )
     {
      DisplayItem di = (DisplayItem)_listItems[ i ];
      if( object.Equals( di.Display, selected ) )
      {
       return di.Value;
      }
     }
    }
    // Default
    return null;
   }
   set
   {
    for( int i = 0; i < _listItems.Count; i++ )
    {
     DisplayItem di = (DisplayItem)_listItems[ i ];
     // A value that matches no entry, or only hidden ones, leaves the current selection unchanged.
     if( di.Value == value )
     {
      int idx = _control.Items.IndexOf( di.Display );
      // A hidden stamp may share a value with a shown one, so the search goes on to the next
      // matching entry.
      if( idx >= 0 )
      {
       _control.SelectedIndex = idx;
       break;
      }//if( idx >= 0 )
     }//if( di.Value == value )
    }//for
   }//Value{set}
  }//Value

  /// <summary>
  /// Retrieves the Framework element
  /// </summary>
  public Control InnerControl
  {
   get { return _control; }
  }

  /// <summary>
  /// Checks the DocTypeList to ensure that the selected stamp is
  /// associated with some active Index
  /// </summary>
  /// <param name="stampId">Stamp Id</param>
  /// <returns>true/false</returns>
  private bool IsStampActive(string stampId)
  {
   bool active = false;

   StampLayoutManager sManager = new StampLayoutManager();
   StampLayout stamp = sManager.GetStampById(stampId);

   // An unknown stamp id, or a stamp with no elements, counts as inactive.
   if (stamp != null)
   {
    foreach (StampElement elem in stamp.Elements)
    {
     // One active element is enough, so the search stops at the first match.
     if (_docTypeListCache.IsIndexActive(elem.Id))
     {
      active = true;
      break;
     }
    }//foreach(StampElement elem in stamp.Elements)
   }//if (stamp != null)

   return active;
  }//IsStampActive

  /// <summary>
  /// On selection changed
  /// </summary>
  /// <param name="o"></param>
  /// <param name="e"></param>
  private void OnSelectedValueChanged(object o, EventArgs e)
  {
   if( DataValueSelected != null )
   {
    DataValueSelected(this, e);
   }
  }//OnSelectedValueChanged
 }
}
