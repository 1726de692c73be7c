namespace VelraZo.DMPresentation
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Text;
  using System.Windows.Forms;

  using Sage.Diagnostics;
  using VelraZo.DMPresentation.Utils;
  using Sage.UI.Help;

  /// <summary>
  /// UserControl for AddRemove functionality
  /// </summary>
  public class AddRemoveControl : System.Windows.Forms.UserControl
  {
    #region Fields

    private System.Windows.Forms.Button addButton;
    private System.Windows.Forms.Button addAllButton;
    private System.Windows.Forms.Button removeButton;
    private System.Windows.Forms.Button removeAllButton;
    private System.Windows.Forms.Panel buttonPanel;
    private System.Windows.Forms.ListView availableList;
    private System.Windows.Forms.ListView selectedList;
    private System.Windows.Forms.Label availableLabel;
    private System.Windows.Forms.Label selectedLabel;
    /// <summary>
    /// Custom provider for popping up context help
    /// </summary>
    private Sage.UI.Help.HelpProvider _helpProvider;
    private System.Windows.Forms.ColumnHeader available;
    private System.Windows.Forms.ColumnHeader selected;
    /// <summary>
    /// Upper bound on selectedList.Items.Count, where 0 means no cap. Only addButton_Click and
    /// UpdateUI enforce it; SetListItems and SetSelectedItems load the selected list without
    /// checking it.
    /// </summary>
    private int _nMaximumSelectedItems;
    private System.ComponentModel.Container components;
    
    #endregion Fields 

    #region Events

    /// <summary>
    /// Event fired after add operation
    /// </summary>
    public event EventHandler<AddRemoveControlEventArgs> AddEvent;

    /// <summary>
    /// Event fired after add all operation
    /// </summary>
    public event EventHandler<AddRemoveControlEventArgs> AddAllEvent;

    /// <summary>
    /// Event fired after remove operation
    /// </summary>
    public event EventHandler<AddRemoveControlEventArgs> RemoveEvent;

    /// <summary>
    /// Event fired after remove all operation
    /// </summary>
    public event EventHandler<AddRemoveControlEventArgs> RemoveAllEvent;

    /// <summary>
    /// Event fired after add/remove/add all/remove all operation
    /// </summary>
    public event EventHandler<EventArgs> UpdateObjectsEvent;
    
    /// <summary>
    /// Allows client to get the key of the item being removed
    /// </summary>
    public event EventHandler<OnRemoveEventArgs> RemovingItemEvent;

    #endregion Events 

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public AddRemoveControl()
    {
      // InitializeComponent must run first, because InitializeContextHelp attaches help pages to
      // the buttons it creates.
      this.InitializeComponent();
      this.InitializeContextHelp();
    }

    #endregion Constructors 

    #region Properties

    /// <summary>
    /// Get/Set the available list label
    /// </summary>
    public string AvailableListLabel
    {
      get
      {
        return this.availableLabel.Text;
      }

      set
      {
        ArgumentValidator.ValidateNonNullReference(
          value,
          "value",
          "AddRemoveControl.set_AvailableListLabel");

        this.availableLabel.Text = value;
      }
    }

    /// <summary>
    /// Get/Set the selected list label
    /// </summary>
    public string SelectedListLabel
    {
      get
      {
        return this.selectedLabel.Text;
      }

      set
      {
        ArgumentValidator.ValidateNonNullReference(
          value,
          "value",
          "AddRemoveControl.set_SelectedListLabel");

        this.selectedLabel.Text = value;
      }
    }

    /// <summary>
    /// Set the context help string (F1 help) for the selected list box
    /// </summary>
    public string SelectedListContextHelp
    {
      set
      {
        ArgumentValidator.ValidateNonNullReference(
          value,
          "value",
          "AddRemoveControl.set_SelectedListContextHelp");

        // The same page goes on both the list and its label, so F1 works from either.
        this._helpProvider.SetHelpFile(this.selectedList, null);
        this._helpProvider.SetHelpPage(this.selectedList, value);
        this._helpProvider.SetHelpFile(this.selectedLabel, null);
        this._helpProvider.SetHelpPage(this.selectedLabel, value);
      }
    }

    /// <summary>
    /// Set the context help string (F1 help) for the available list box
    /// </summary>
    public string AvailableListContextHelp
    {
      set
      {
        ArgumentValidator.ValidateNonNullReference(
          value,
          "value",
          "AddRemoveControl.set_AvailableListContextHelp");

        this._helpProvider.SetHelpFile(this.availableList, null);
        this._helpProvider.SetHelpPage(this.availableList, value);
        this._helpProvider.SetHelpFile(this.availableLabel, null);
        this._helpProvider.SetHelpPage(this.availableLabel, value);
      }
    }

    /// <summary>
    /// Get the available list
    /// </summary>
    public ListView AvailableList
    {
      get
      {
        return this.availableList;
      }
    }

    /// <summary>
    /// Get the selected list
    /// </summary>
    public ListView SelectedList
    {
      get
      {
        return this.selectedList;
      }
    }

    /// <summary>
    /// Maximum number of items that can be selected (0 = unlimited)
    /// </summary>
    public int MaxSelectedItems
    {
      get
      {
        return this._nMaximumSelectedItems;
      }

      set
      {
        // Negative values are ignored and the previous cap stays in force.
        if (value >= 0)
        {
          this._nMaximumSelectedItems = value;
        }
      }
    }

    /// <summary>
    /// Get/Set the list of items that cannot be removed
    /// </summary>
    public List<CannotRemoveItem> CannotRemoveList
    {
      get { return this._cannotRemoveList; }
      // Must not be null: UpdateUI and every remove enumerate it. Entries are matched by ItemKey
      // against the string form of the remove key.
      set { this._cannotRemoveList = value; }
    }

    #endregion Properties 

    #region Methods

    // Public Methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Display selected items in the selected list
    /// </summary>
    /// <param name="lstSelectedItems">List containing selected items</param>
    public void SetSelectedItems(IList lstSelectedItems)
    {
      // Null leaves the list untouched. Unlike SetListItems, this neither filters against the
      // available list nor calls UpdateUI.
      if (lstSelectedItems == null)
      {
        return;
      }

      this.selectedList.Items.Clear();

      foreach (object obj in lstSelectedItems)
      {
        ListViewItem listViewItem;
        listViewItem = new ListViewItem(obj.ToString());
        // The Tag carries the caller's object. GetUserSelectedList returns Tags, so the text is
        // for display only.
        listViewItem.Tag = obj;

        this.selectedList.Items.Add(listViewItem);
      }
    }

    /// <summary>
    /// Display items in the appropriate lists (selected on left and available to the right)
    /// </summary>
    /// <param name="lstSelectedItems">List containing selected objects</param>
    /// <param name="lstAvailableItems">List containing available objects</param>
    public void SetListItems( IList lstSelectedItems, IList lstAvailableItems )
    {
      ArgumentValidator.ValidateNonNullReference(lstSelectedItems, "lstSelectedItems", "AddRemoveControl.SetListItems");
      ArgumentValidator.ValidateNonNullReference(lstAvailableItems, "lstAvailableItems", "AddRemoveControl.SetListItems");

      // Order matters here: the selected list must be filled before SetAvailableItems runs,
      // because that method skips anything already shown there.
      this.selectedList.Items.Clear();

      // Exclude the items that are not in Available list.
      for ( int nIndex = 0; nIndex < lstSelectedItems.Count; nIndex++ )
      {
        object obj = lstSelectedItems[ nIndex ];

        // IList.Contains uses Equals, so a selected object absent from the available list is
        // dropped without notice.
        if ( lstAvailableItems.Contains( obj ) )
        {
          ListViewItem listViewItem = new ListViewItem( obj.ToString() );
          listViewItem.Tag = obj;
          this.selectedList.Items.Add( listViewItem );
        }
      }

      // Set the items in Available list.
      this.SetAvailableItems( lstAvailableItems );

      this.UpdateUI();
    }

    /// <summary>
    /// Returns all items in the selected list
    /// </summary>
    /// <param name="lstSelectedList">List to be populated with the selected items</param>
    public void GetUserSelectedList(IList lstSelectedList)
    {
      if (lstSelectedList == null )
      {
        return;
      }

      // The caller's list is cleared first, so it ends up holding exactly the Tags in display
      // order, which is ascending by text.
      lstSelectedList.Clear();

      foreach (ListViewItem listViewItem in this.selectedList.Items)
      {
        lstSelectedList.Add(listViewItem.Tag);
      }
    }

    /// <summary>
    /// Checks whether the selected list has items or not
    /// </summary>
    /// <returns>true - If it has</returns>
    public bool SelectedListHasItems()
    {
      return (this.selectedList.Items.Count > 0);
    }

    /// <summary>
    /// Update the UI when the visible state changes 
    /// </summary>
    public void UpdateUI()
    {
      //Check if there are any items in the available list
      //if not disable the button
      if (this.availableList.Items.Count == 0)
      {
        this.addButton.Enabled = false;
        this.addAllButton.Enabled = false;
      }
      else
      {
        //If no item is selected then disable add button
        if (this.availableList.SelectedItems.Count == 0)
        {
          // Add needs both a selection and focus in the available list, so a selection left there
          // while the user works in the selected list does not enable it.
          this.addButton.Enabled = false;
        }
        else
        {
          //if no focus on list do not enable the button
          this.addButton.Enabled = this.availableList.Focused;
        }
        //Enable the buttons
        this.addAllButton.Enabled = true;
      }
      
      //Check if there are any items in the selectedlists
      //if not disable the remove/remove all buttons
      if (this.selectedList.Items.Count == 0)
      {
        this.removeButton.Enabled = false;
        this.removeAllButton.Enabled = false;
      }
      else
      {
        //If no item is selected then disable remove button
        if (this.selectedList.SelectedItems.Count == 0)
        {
          // Remove needs a selection and is withheld while the available list has focus, mirroring
          // the Add rule.
          this.removeButton.Enabled = false;
        }
        else
        {
          //if focus is on the available list do not enable the button
          this.removeButton.Enabled = !this.availableList.Focused;
        }
        //Enable the buttons
        this.removeAllButton.Enabled = true;
      }

      // Do not allow additions if there already are as many items in the 
      // list as is permitted
      if (this.MaxSelectedItems > 0)
      {
        // Add All does not check the cap itself, so it is disabled once the selected and available
        // counts together reach MaxSelectedItems.
        if (this.selectedList.Items.Count + this.availableList.Items.Count >= this.MaxSelectedItems)
        {
          this.addAllButton.Enabled = false;
        }

        // Add stops at the cap; addButton_Click also stops partway through a move when the cap is
        // reached.
        if (this.selectedList.Items.Count >= this.MaxSelectedItems)
        {
          this.addButton.Enabled = false;
        }
      }

      // This runs last because it can only disable a button the rules above left enabled. Remove
      // checks the selection, and Remove All checks every item.
      this.CheckWhetherSelectedItemsCanBeRemoved(this.removeButton, this.selectedList.SelectedItems);
      this.CheckWhetherSelectedItemsCanBeRemoved(this.removeAllButton, (IList)this.selectedList.Items);

      this.Parent.Invalidate();
    }

    // Private Methods

    /// <summary>
    /// Add all items into the selected ListView
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event args</param>
    private void addAllButton_Click(object sender, System.EventArgs e)
    {
      this.addButton.Cursor = Cursors.WaitCursor;

      // Fire Pre AddAllEvent
      // If there is stuff like filter/sort in the grid above
      if (!this.OnAddAll(this.availableList.Items))
      {
        return;
      }
      ListViewItem listViewItem;

      foreach (ListViewItem listviewitem in availableList.Items)
      {
        // New items are built from the Tag because an item cannot sit in two ListViews; the
        // originals are discarded by the Clear below. Their text becomes Tag.ToString().
        listViewItem = new ListViewItem(listviewitem.Tag.ToString());
        listViewItem.Tag = listviewitem.Tag;
        this.selectedList.Items.Add(listViewItem); 
      }
      // Clearing only after the loop keeps the foreach over availableList.Items valid.
      this.availableList.Items.Clear();
      
       if( this.UpdateObjectsEvent != null )
       {
         this.UpdateObjectsEvent(this, new EventArgs());
       }
      // Update the UI
      this.UpdateUI();		
      this.addButton.Cursor = Cursors.Default;
		
    }

    private void AddRemoveControl_Load( object sender, System.EventArgs e )
    {
      this.UpdateUI();
    }

    /// <summary>
    /// Add all selected items into ListView
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event args</param>
    private void addButton_Click(object sender, System.EventArgs e)
    {
      this.addButton.Cursor = Cursors.WaitCursor;
      //Array to store the selected items
      ListView.SelectedListViewItemCollection arlSelectedItems = this.availableList.SelectedItems;

      // Fire Pre AddEvent (includes the list of items to be added)
      if (!this.OnAdd(arlSelectedItems))
      {
        // Cancelled by an AddEvent handler. The handler received the live selection, so changing
        // the selection changes what is moved.
        return;
      }

      //Iterate thru each selected item and move it to the selected list
      while (arlSelectedItems.Count > 0)
      {
        // When the cap is reached, the remaining items stay selected in the available list,
        // although AddEvent handlers were told about all of them.
        if (this.MaxSelectedItems > 0 && this.selectedList.Items.Count >= this.MaxSelectedItems)
        {
          break;
        }

        // SelectedItems is live: removing objectToMove from availableList also drops it from
        // arlSelectedItems. That is what ends the loop, and index 0 is always the next item.
        ListViewItem objectToMove = arlSelectedItems[0];
        // Cloned before the removal because a ListViewItem can belong to only one ListView at a
        // time.
        ListViewItem objectToAdd = (ListViewItem)objectToMove.Clone();
        this.availableList.Items.Remove(objectToMove);
        this.selectedList.Items.Add(objectToAdd);
      }

      if( this.UpdateObjectsEvent != null )
      {
        this.UpdateObjectsEvent(this, new EventArgs());
      }

      //Set the focus to available list
      this.availableList.Focus();

      // Update the UI
      this.UpdateUI();
      this.addButton.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Updates the UI when the available list gets focus
    /// </summary>
    private void availableList_GotFocus(object sender, System.EventArgs e)
    {
      this.UpdateUI();
    }

    private void availableList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.UpdateUI();
    }

    /// <summary>
    /// Initializes the context sensitive help for the control and its buttons
    /// </summary>
    private void InitializeContextHelp()
    {
      // ContextSensitive help
      this._helpProvider = new Sage.UI.Help.HelpProvider();        
      this._helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
      this._helpProvider.Parent = this.FindForm();

      this._helpProvider.SetHelpFile(this, null);
      this._helpProvider.SetHelpPage(this, "");

      this._helpProvider.SetHelpFile(this.addAllButton, null);
      // Common_AddAllButton.htm
      this._helpProvider.SetHelpPage(this.addAllButton, "Common_AddAllButton.htm");

      this._helpProvider.SetHelpFile(this.addButton, null);
      // Common_AddButton.htm
      this._helpProvider.SetHelpPage(this.addButton, "Common_AddButton.htm");

      this._helpProvider.SetHelpFile(this.removeAllButton, null);
      // Common_RemoveAllButton.htm
      this._helpProvider.SetHelpPage(this.removeAllButton, "Common_RemoveAllButton.htm");

      this._helpProvider.SetHelpFile(this.removeButton, null);
      // Common_RemoveButton.htm
      this._helpProvider.SetHelpPage(this.removeButton, "Common_RemoveButton.htm");
    }

    /// <summary>
    /// Returns the key checked against CannotRemoveList, defaulting to the Tag itself. All
    /// RemovingItemEvent handlers share one args object, so the RemoveKey left after the last one
    /// runs wins. This is called for each item on every UpdateUI, so handlers run often.
    /// </summary>
    private object GetRemoveKeyFromClient(object tag)
    {
      object removeKey = tag;

      if (this.RemovingItemEvent != null)
      {//provide opportunity to client to provide the remove key
        OnRemoveEventArgs onRemoveEventArgs = new OnRemoveEventArgs(tag);
        this.RemovingItemEvent(this, onRemoveEventArgs);
        removeKey = onRemoveEventArgs.RemoveKey;
      }

      return removeKey;
    }
    /// <summary>
    /// CalledupWhen the user control becomes visible (in practice, this happens
    /// when the parent form of the user control becomes visible)
    /// </summary>
    private void OnVisibleChanged(object sender, System.EventArgs e)
    {
      if (this.Visible)
      {
        this.availableList.Focus();
        this.availableList.Select();

        if (this.availableList.Items.Count > 0)
        {
          // Item 0 is the first by text because the list sorts ascending. Selecting it lets Return
          // or Add act at once.
          this.availableList.Items[0].Selected = true;
        }
      }
    }

    /// <summary>
    /// Removes the selected items when the selected list is double clicked
    /// </summary>
    private void OnDoubleClickselectedList(object sender, System.EventArgs e)
    {
      // Routed through the click handler so RemoveEvent, the cannot-remove checks and UpdateUI all
      // apply.
      this.removeButton_Click(sender, e);
    }

    /// <summary>
    /// Adds the selected items when the available list is double clicked
    /// </summary>
    private void OnDoubleClickavailableList(object sender, System.EventArgs e)
    {
      this.addButton_Click(sender, e);
    }

    /// <summary>
    /// Adds the selected items when Return is pressed in the available list
    /// </summary>
    private void OnKeyDownavailableList(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode.Equals(Keys.Return))
      {
        this.addButton_Click(sender, e);
      }
    }

    /// <summary>
    /// Removes the selected items when Return is pressed in the selected list
    /// </summary>
    private void OnKeyDownselectedList(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode.Equals(Keys.Return))
      {
        this.removeButton_Click(sender, e);
      }
    }

    /// <summary>
    /// Remove all items from the selected list and move to available list
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event args</param>
    private void removeAllButton_Click(object sender, EventArgs e)
    {
      //Call the event to signify remove all starting
      removeButton.Cursor = Cursors.WaitCursor;
      // Handlers receive the live Items collection, which RemoveItemsFromSelectedList then shrinks
      // as it walks it.
      if (!this.OnRemoveAll(this.selectedList.Items))
      {
        return;
      }

      // UpdateObjectsEvent and UpdateUI run only if at least one item moved. When every item is
      // protected, only the warning appears.
      if (RemoveItemsFromSelectedList( this.selectedList.Items ))
      {
        if (this.UpdateObjectsEvent != null)
        {
          this.UpdateObjectsEvent(this, new EventArgs());
        }
        // Update the UI
        this.UpdateUI();
      }
      removeButton.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Remove the selected item from the selected list and move to available list
    /// </summary>
    /// <param name="sender">Source of the event</param>
    /// <param name="e">Event args</param>
    private void removeButton_Click(object sender, EventArgs e)
    {
      removeButton.Cursor = Cursors.WaitCursor;
      //Make an array to store the items selected to remove the selected items from the list.
      ListView.SelectedListViewItemCollection array = this.selectedList.SelectedItems;

      //Call the event to signify remove starting
      if (!this.OnRemove(array))
      {
        return;
      }
      bool bItemsRemovedFromSelectedList = this.RemoveItemsFromSelectedList(array);

      if (bItemsRemovedFromSelectedList)
      {
        if (this.UpdateObjectsEvent != null)
        {
          this.UpdateObjectsEvent(this, new EventArgs());
        }
        //Set focus to selected list
        this.selectedList.Focus();
        // Update the UI
        this.UpdateUI();
      }
      removeButton.Cursor = Cursors.Default;		  
    }

    private void selectedList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.UpdateUI();
    }

    private void selectedList_GotFocus(object sender, System.EventArgs e)
    {
      this.UpdateUI();
    }

    /// <summary>
    /// Set the items in the available list - exluding the set of items already
    /// selected for the list
    /// </summary>
    /// <param name="lstAvailableItems">Items to be displayed in the available list</param>
    private void SetAvailableItems(IList lstAvailableItems)
    {
      // Null leaves the available list as it was.
      if (lstAvailableItems == null)
      {
        return;
      }
      
      this.availableList.Items.Clear();

      bool bAvailable = false;
      ListViewItem listviewitem;
      foreach(object obj in lstAvailableItems)
      {
        bAvailable = false;
        foreach (ListViewItem listViewItem in this.selectedList.Items)
        {
          // This compares with Equals, like the Equals-based Contains in SetListItems.
          if (object.Equals(listViewItem.Tag, obj))
          {
            bAvailable = true;
            break;
          }
        } 
        if (!bAvailable)
        {
          listviewitem = new ListViewItem(obj.ToString());
          listviewitem.Tag = obj;
          this.availableList.Items.Add(listviewitem);
        }
      }      
    }

    /// <summary>
    /// Lays out the contained controls according to the size of the user control.
    /// </summary>
    protected override void OnLayout( LayoutEventArgs levent )
    {
      // The two lists share equally what the button panel and a 16-pixel margin leave. Example:
      // Width 450 and a panel of 112 give (450 - 112 - 16) / 2 = 161 per list, with the panel
      // placed at availableList.Left + 161.
      int nWidth = this.Width;

      // Take the width of the control and dedcut the width of the buttons to determine the
      // lenth of the list boxes.
      nWidth = nWidth - this.buttonPanel.Width - 16;
      nWidth = nWidth / 2;

      // Set the widths of the list boxes
      this.availableList.Width = nWidth;
      this.availableLabel.Width = nWidth;
      this.selectedList.Width = nWidth;
      this.selectedLabel.Width = nWidth;
      this.buttonPanel.Left = this.availableList.Left + nWidth;

      // Set the lefts of the list boxes
      this.selectedList.Left = this.buttonPanel.Right;
      this.selectedLabel.Left = this.buttonPanel.Right;

      // Set the heights of the list boxes
      this.availableList.Height = this.Height - this.availableList.Top;
      this.selectedList.Height = this.Height - this.selectedList.Top;
      this.buttonPanel.Height = this.Height - this.buttonPanel.Top;
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.buttonPanel = new System.Windows.Forms.Panel();
      this.removeAllButton = new System.Windows.Forms.Button();
      this.removeButton = new System.Windows.Forms.Button();
      this.addAllButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.availableList = new System.Windows.Forms.ListView();
      this.available = new System.Windows.Forms.ColumnHeader();
      this.selectedList = new System.Windows.Forms.ListView();
      this.selected = new System.Windows.Forms.ColumnHeader();
      this.availableLabel = new System.Windows.Forms.Label();
      this.selectedLabel = new System.Windows.Forms.Label();
      this.buttonPanel.SuspendLayout();

      this.SuspendLayout();

      this.buttonPanel.Controls.AddRange(
        new System.Windows.Forms.Control[] {
        this.removeAllButton,
        this.removeButton,
        this.addAllButton,
        this.addButton});
      this.buttonPanel.Location = new System.Drawing.Point( 165, 24 );
      this.buttonPanel.Name = "buttonPanel";
      this.buttonPanel.Size = new System.Drawing.Size( 112, 136 );
      this.buttonPanel.TabIndex = 2;

      this.removeAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.removeAllButton.Location = new System.Drawing.Point( 8, 104 );
      this.removeAllButton.Name = "removeAllButton";
      this.removeAllButton.Size = new System.Drawing.Size( 96, 23 );
      this.removeAllButton.TabIndex = 3;
      this.removeAllButton.Text = VelraZo.DMPresentation.Resources.DMResources.cmdRemoveAllButtonText;
      this.removeAllButton.Click += new System.EventHandler( this.removeAllButton_Click );
      //
      // removeButton
      //
      this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.removeButton.Location = new System.Drawing.Point( 8, 72 );
      this.removeButton.Name = "removeButton";
      this.removeButton.Size = new System.Drawing.Size( 96, 23 );
      this.removeButton.TabIndex = 2;
      this.removeButton.Text = VelraZo.DMPresentation.Resources.DMResources.cmdRemoveButtonText;
      this.removeButton.Click += new System.EventHandler( this.removeButton_Click );
      //
      // addAllButton
      //
      this.addAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.addAllButton.Location = new System.Drawing.Point( 8, 40 );
      this.addAllButton.Name = "addAllButton";
      this.addAllButton.Size = new System.Drawing.Size( 96, 23 );
      this.addAllButton.TabIndex = 1;
      this.addAllButton.Text = VelraZo.DMPresentation.Resources.DMResources.cmdAddAllButtonText;
      this.addAllButton.Click += new System.EventHandler( this.addAllButton_Click );
      //
      // addButton
      //
      this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.addButton.Location = new System.Drawing.Point( 8, 8 );
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size( 96, 23 );
      this.addButton.TabIndex = 0;
      this.addButton.Text = VelraZo.DMPresentation.Resources.DMResources.cmdAddButtonText;
      this.addButton.Click += new System.EventHandler( this.addButton_Click );
      //
      // availableList
      //
      this.availableList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.available});
      this.availableList.FullRowSelect = true;
      this.availableList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.availableList.Location = new System.Drawing.Point( 1, 24 );
      this.availableList.Name = "availableList";
      this.availableList.Size = new System.Drawing.Size( 152, 134 );
      this.availableList.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.availableList.TabIndex = 1;
      this.availableList.View = System.Windows.Forms.View.Details;
      this.availableList.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnKeyDownavailableList );
      this.availableList.DoubleClick += new System.EventHandler( this.OnDoubleClickavailableList );
      this.availableList.SelectedIndexChanged += new System.EventHandler( this.availableList_SelectedIndexChanged );
      this.availableList.GotFocus += new System.EventHandler( this.availableList_GotFocus );
      //
      // available
      //
      this.available.Width = 200;
      //
      // selectedList
      //
      this.selectedList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.selected});
      this.selectedList.FullRowSelect = true;
      this.selectedList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.selectedList.Location = new System.Drawing.Point( 288, 24 );
      this.selectedList.Name = "selectedList";
      this.selectedList.Size = new System.Drawing.Size( 160, 134 );
      this.selectedList.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.selectedList.TabIndex = 4;
      this.selectedList.View = System.Windows.Forms.View.Details;
      this.selectedList.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnKeyDownselectedList );
      this.selectedList.DoubleClick += new System.EventHandler( this.OnDoubleClickselectedList );
      this.selectedList.SelectedIndexChanged += new System.EventHandler( this.selectedList_SelectedIndexChanged );
      this.selectedList.GotFocus += new System.EventHandler( this.selectedList_GotFocus );
      //
      //selected
      //
      this.selected.Width = 200;
      //
      // availableLabel
      //
      this.availableLabel.Cursor = System.Windows.Forms.Cursors.Default;
      this.availableLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.availableLabel.Location = new System.Drawing.Point( 1, 8 );
      this.availableLabel.Name = "availableLabel";
      this.availableLabel.Size = new System.Drawing.Size( 152, 13 );
      this.availableLabel.TabIndex = 0;
      //
      // selectedLabel
      //
      this.selectedLabel.Cursor = System.Windows.Forms.Cursors.Default;
      this.selectedLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.selectedLabel.Location = new System.Drawing.Point( 292, 8 );
      this.selectedLabel.Name = "selectedLabel";
      this.selectedLabel.Size = new System.Drawing.Size( 160, 13 );
      this.selectedLabel.TabIndex = 3;

      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(450, 170);
      this.Controls.AddRange(
        new System.Windows.Forms.Control[] {
        this.selectedLabel,
        this.selectedList,
        this.availableList,
        this.buttonPanel,
        this.availableLabel});
      this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "AddRemoveControl";
      this.Size = new System.Drawing.Size(376, 88);
      this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
      this.Load += new System.EventHandler( this.AddRemoveControl_Load );
      this.buttonPanel.ResumeLayout( false );
      this.ResumeLayout( false );
    }

    /// <summary>
    /// To remove the items from the selected list
    /// </summary>
    /// <param name="itemsToRemove">The list of items to be removed</param>
    /// <returns>bool which signifier whether the item is removed or not</returns>
    private bool RemoveItemsFromSelectedList(IList itemsToRemove)
    {
      List<CannotRemoveItem> itemsNotRemoved = new List<CannotRemoveItem>();
      bool bItemRemovedFromSelectedList = false;

      // Walks backwards because itemsToRemove is normally the selected list's own SelectedItems or
      // Items collection. Each Remove shrinks it, and counting down keeps the remaining indices
      // valid.
      for ( int nIndex = itemsToRemove.Count - 1; nIndex >= 0; nIndex-- )
      {
        ListViewItem objectToMove = (ListViewItem) itemsToRemove[ nIndex ];

        //To check whether Item can be removed from the ListView.
        object removeKey = this.GetRemoveKeyFromClient( objectToMove.Tag );
        // Keys compare as strings through ToString, matching ItemKey exactly (ordinal,
        // case-sensitive).
        CannotRemoveItem cannotRemoveItem = this.CanRemoveItem( removeKey.ToString() );

        if (cannotRemoveItem == null)
        {
          // Removed before adding so the same instance can move; the available list re-sorts it by
          // text.
          this.selectedList.Items.Remove(objectToMove);
          this.availableList.Items.Add(objectToMove);
          bItemRemovedFromSelectedList = true;
        }
        else
        {
          itemsNotRemoved.Add(cannotRemoveItem);
        }
      }

      // Protected items stay where they are, and one message covers all of them.
      this.DisplayWarningForItemsNotRemoved(itemsNotRemoved);

      // True when at least one item moved; callers skip UpdateObjectsEvent and UpdateUI otherwise.
      return bItemRemovedFromSelectedList;
    }

    /// <summary>
    /// To enable/disable the remove button based on the criteria given by client
    /// </summary>
    /// <param name="button"> Remove or RemoveAll</param>
    /// <param name="selectedList">List Items from selected List</param>
    private void CheckWhetherSelectedItemsCanBeRemoved(Button button, IList selectedList)
    {
      // This only ever disables. The button stays enabled while any item in the list has a remove
      // key absent from CannotRemoveList, and is turned off when every item is protected. The flag
      // below is set on a match, that is, when the item is protected.
      if (button.Enabled)
      {
        bool bItemFound = false;

        foreach (ListViewItem objectToMove in selectedList)
        {
          object removeKey = this.GetRemoveKeyFromClient(objectToMove.Tag);

          bool bCanRemoveItem = false;

          foreach (CannotRemoveItem cannotRemoveItem in this._cannotRemoveList)
          {
            if (removeKey.ToString() == cannotRemoveItem.ItemKey)
            {
              bCanRemoveItem = true;
            }
          }
          if (!bCanRemoveItem)
          {
            bItemFound = true;
          } 
        }

        if (!bItemFound)
        {
          button.Enabled = false;
        }
      }   
    }

    /// <param name="selectedItems">Items from AvailableList that will be added to the SelectedList.</param>
    /// <returns>Returns true if the operation has to continue.</returns>
    private bool OnAddAll(IList selectedItems)
    {
      // The args start with Cancel false. Handlers share them, so the value left after all have
      // run decides whether the move goes ahead.
      bool bCanContinueOperation = true;

      if (this.AddAllEvent != null)
      {
        AddRemoveControlEventArgs eventArgs = new AddRemoveControlEventArgs(selectedItems, false);
        AddAllEvent(this, eventArgs);
        bCanContinueOperation = !eventArgs.Cancel;    
      }

      return bCanContinueOperation;
    }

    /// <param name="selectedItems">Items from AvailableList that will be added to the SelectedList.</param>
    /// <returns>Returns true if the operation has to continue.</returns>
    private bool OnAdd(IList selectedItems)
    {
      // Same contract as OnAddAll, for AddEvent.
      bool bCanContinueOperation = true;

      if (this.AddEvent != null)
      {
        AddRemoveControlEventArgs eventArgs = new AddRemoveControlEventArgs(selectedItems, false);
        AddEvent(this, eventArgs);
        bCanContinueOperation = !eventArgs.Cancel;    
      }

      return bCanContinueOperation;
    }

    /// <param name="selectedItems">Items from SelectedList that will be removed from the SelectedList.</param>
    /// <returns>Returns true if the operation has to continue.</returns>
    private bool OnRemove(IList selectedItems)
    {
      // Same contract as OnAddAll, for RemoveEvent.
      bool bCanContinueOperation = true;

      if (this.RemoveEvent != null)
      {
        AddRemoveControlEventArgs eventArgs = new AddRemoveControlEventArgs(selectedItems, false);
        RemoveEvent(this, eventArgs);
        bCanContinueOperation = !eventArgs.Cancel;    
      }

      return bCanContinueOperation;
    }

    /// <param name="selectedItems">Items from SelectedList that will be removed from the SelectedList.</param>
    /// <returns>Returns true if the operation has to continue.</returns>
    private bool OnRemoveAll(IList selectedItems)
    {
      // Same contract as OnAddAll, for RemoveAllEvent.
      bool bCanContinueOperation = true;

      if (this.RemoveAllEvent != null)
      {
        AddRemoveControlEventArgs eventArgs = new AddRemoveControlEventArgs(selectedItems, false);
        RemoveAllEvent(this, eventArgs);
        bCanContinueOperation = !eventArgs.Cancel;    
      }

      return bCanContinueOperation;
    }
    
    /// <summary>
    /// Returns the CannotRemoveList entry whose ItemKey matches, which blocks removal, or null when
    /// the item may be removed. The first match wins.
    /// </summary>
    private CannotRemoveItem CanRemoveItem(string itemToRemove)
    {
      foreach (CannotRemoveItem cannotRemoveItem in this._cannotRemoveList)
      {
        if (cannotRemoveItem.ItemKey == itemToRemove)
        {
         return cannotRemoveItem;
        }
      }

      return null;
    }
    
    private void DisplayWarningForItemsNotRemoved(List<CannotRemoveItem> itemsNotRemoved)
    {
      if (itemsNotRemoved.Count > 0)
      {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < itemsNotRemoved.Count; i++)
        {
          // Descriptions are joined with line breaks, with none after the last one.
          if (i < itemsNotRemoved.Count - 1)
          {
            sb.AppendLine(itemsNotRemoved[i].ItemDescription);
          }
          else
          {
            sb.Append(itemsNotRemoved[i].ItemDescription);
          }
        }

        //Message to be displayed.
        CultureInfo provider = CultureInfo.InvariantCulture;
        // Only the first entry's Reason is used as the format string, with the joined descriptions
        // as {0}. Reasons of later entries are not shown. A Reason without a placeholder shows no
        // names, and unbalanced braces make Format throw.
        string messagetoDisplay = string.Format(
          provider,
          itemsNotRemoved[0].Reason, 
          sb.ToString());

        CommonUIFunctions.DMMessageBox(
          this, 
          messagetoDisplay, 
          MessageBoxButtons.OK, 
          MessageBoxIcon.Error);
      }
    }    

    /// <summary>
    /// Starts empty, so nothing is protected until a caller sets CannotRemoveList.
    /// </summary>
    private List<CannotRemoveItem> _cannotRemoveList = new List<CannotRemoveItem>();

    #endregion Methods 
  }
}
