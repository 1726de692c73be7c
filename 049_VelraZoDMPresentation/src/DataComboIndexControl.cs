using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sage.AOF;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMUIExtensions;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.CRE.Controls;
using Sage.Windows.Forms.SyncfusionExtensions;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// Index field shown as a drop-down whose choice list is read from IndexDataReader when the list
  /// is about to open. Popup grids are kept in a static pool, so they outlive the control that
  /// created them.
  /// </summary>
  public class DataComboIndexControl : ListControl
  {
    #region Fields

    private static Stack ControlStack = new Stack();
    private BestFitAgent _bestFitAgent = new BestFitAgent();
    private ComboExtColumnSortAgent _sortAgent = new ComboExtColumnSortAgent();
    private ComboBoxExt1BestFitAdapter _bestFitAdapter = new ComboBoxExt1BestFitAdapter();
    private bool _bProcessingGetList;
    private WorkingSet ws = new WorkingSet();

    #endregion Fields

    #region Constructors

    public DataComboIndexControl(Index index, DocumentManager dm)
      : base(index, dm)

    {
      ComboBoxExt1 combo = new ComboBoxExt1();
      SetInnerControl(combo);

      _bestFitAdapter.AddComboBox(combo);
      // This key must match BestFitAdapterName below, or the best-fit agent cannot find the
      // adapter in the working set.
      ws.SetValue("ComboBox_BestFitAdapter", _bestFitAdapter);

      _bestFitAgent.BestFitAdapterName = "ComboBox_BestFitAdapter"; //must set before activate
      _bestFitAgent.Activate(ws);

      _sortAgent.ComboBoxReference = combo;
      _sortAgent.UseNumericStringSort = true;
      _sortAgent.Activate(ws);

      // This must follow SetInnerControl, because PopupDataGrid reads DataComboControl and
      // attaches a pooled or new grid to it.
      SetControlProperties(index);

      RegisterEvents();
    }

    #endregion Constructors

    #region Private Methods

    /// <summary>
    /// A pooled grid may still carry settings from its previous owner; SetControlProperties
    /// overwrites its size, name and layout.
    /// </summary>
    private static GridListControl CreateControl()
    {
      if (ControlStack.Count > 0)
      {
        // GridListControl uses a static dictionary for caching grids.
        // By never calling dispose except when intentionally disposing
        // DataComboIndexControls, I can prevent shared grids from being
        // dispose.
        return (GridListControl)ControlStack.Pop();
      }
      return new GridListControl();
    }

    #endregion Private Methods

    #region Protected Methods

    /// <summary>
    /// Handlers are unhooked, and the grid is unbound and returned to the pool before the combo is
    /// disposed. base.Dispose runs even if any of that throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing)
        {
          UnregisterEvents();
          UnregisterEvents2();

          if (ControlToolTip != null)
          {
            ControlToolTip.RemoveAll();
            ControlToolTip.Dispose();
          }

          // The grid is unbound and detached before pooling, so the next owner gets no data or
          // parent from this control.
          DataComboControl.ListControl.DataSource = null;
          DataComboControl.ListControl.Parent = null;
          if (DataComboControl.ListControl != null)
          {
            // GridListControl uses a static dictionary for caching grids.
            // By never calling dispose except when intentionally disposing
            // DataComboIndexControls, I can prevent shared grids from being
            // dispose.
            ControlStack.Push(DataComboControl.ListControl);
          }
          if (InnerControl != null)
          {
            InnerControl.Dispose();
          }
        }
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    #endregion Protected Methods

    #region Public Properties

    public object DataSource
    {
      get { return (DataComboControl.ListControl as GridListControl).DataSource; }
      set { (DataComboControl.ListControl as GridListControl).DataSource = value; }
    }

    public override string Value
    {
      get { return DataComboControl.Text; }
      set { DataComboControl.TextBox.Text = value; }
    }

    public override object CypressValue
    {
      get
      {
        // Should this be necessary?  Depends on null values causing stack errors.
        return Value;
      }
    }

    #endregion Public Properties

    #region Protected Properties

    protected ComboBoxExt1 DataComboControl
    {
      get
      {
        return InnerControl as ComboBoxExt1;
      }
    }

    protected GridListControl PopupDataGrid
    {
      get
      {
        if (DataComboControl.ListControl == null)
        {
          GridListControl control = CreateControl();
          DataComboControl.ListControl = control;
          DataComboControl.PopupControl = control;
        }
        return DataComboControl.ListControl as GridListControl;
      }
    }

    #endregion Protected Properties

    #region Private Methods

    private void RegisterEvents()
    {
      DataComboControl.PopupContainer.BeforePopup += OnBeforeDropDown;
      DataComboControl.SelectionChangeCommitted += OnSelectionCommited;
      InnerControl.CausesValidation = true;
      InnerControl.Validated += OnValidatedHandler;
      DataComboControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
    }

    private void UnregisterEvents()
    {
      if (DataComboControl != null)
      {
        DataComboControl.PopupContainer.BeforePopup -= OnBeforeDropDown;
        DataComboControl.SelectionChangeCommitted -= OnSelectionCommited;
        DataComboControl.KeyPress -= OnKeyPress;
      }
      if (InnerControl != null)
      {
        InnerControl.Validated -= OnValidatedHandler;
      }
    }

    private void OnValidatedHandler(object sender, EventArgs args)
    {
      base.OnFocusChangeEvent();
    }

    private void SetControlProperties(Index idx)
    {
      DataComboControl.SavedValue = DataComboControl.TextBox.Text;

      DataComboControl.FlatStyle = Syncfusion.Windows.Forms.Tools.ComboFlatStyle.Standard;

      PopupDataGrid.Parent = this.DataComboControl.Parent;
      PopupDataGrid.MultiColumn = true;
      PopupDataGrid.Size = new System.Drawing.Size(300, 120);
      PopupDataGrid.Location = this.DataComboControl.Location;
      PopupDataGrid.AutoSizeColumns = true;
      PopupDataGrid.AllowResizeColumns = false;
      PopupDataGrid.TableStyle.WrapText = false;
      PopupDataGrid.Grid.HScrollPixel = true;
      PopupDataGrid.Name = "grid" + idx.Id;
      DataComboControl.MaxLength = idx.Length;
      // Width and height stay zero until data is loaded; SetDropDownSize computes them from the
      // bound grid.
      this.DataComboControl.DropDownWidth = 0;
      PopupDataGrid.Height = 0;
    }

    /// <summary>
    /// The width is the sum of the column widths plus 4 px per column. For example, 3 columns of
    /// 100 px give 300 + 12 = 312.
    /// </summary>
    private void SetDropDownSize(GridListControl grdList)
    {
      DataComboControl.DropDownWidth = 0;
      if (grdList.DataSource != null)
      {
        int totalWidth = 0;
        for (int n = 1; n <= grdList.Grid.ColCount; n++)
        {
          totalWidth += grdList.Grid.GetColWidth(n);
        }
        DataComboControl.DropDownWidth = totalWidth + (grdList.Grid.ColCount * 4);
        SetDropDownHeight(grdList);
        grdList.Refresh();
        // Opening the drop-down raises BeforePopup again; this flag makes that nested
        // InternalGetListData return at once instead of reloading.
        _bProcessingGetList = true;
        DataComboControl.DroppedDown = true;
      }
      else
      {
        // With no source the popup collapses to nothing.
        grdList.Height = 0;
      }
    }

    /// <summary>
    /// Example: 10 rows of 17 px with a 20 px header give 170 + 40 = 210. The height is capped at
    /// half the top-level form's height. With no top-level form the cap is 0, so the grid height
    /// becomes 0.
    /// </summary>
    private void SetDropDownHeight(GridListControl grdList)
    {
      //used to set the size of the drop-down grid.
      // should be the number of rows times a single row height, plus two header heights
      int dropHeight = (grdList.Grid.RowCount * grdList.ItemHeight)
        + (grdList.Grid.Model.RowHeights[0] * 2);

      // the following 2 lines are totally hacked and need to be paremtrized
      // somehow when we move the control to frameworks
      int maxHeight = DataComboControl.TopLevelControl == null
        ? 0
        : DataComboControl.TopLevelControl.Height / 2;

      // set the dropdown to the lesser of the max or needed height
      bool bNeedScrollbar = dropHeight > maxHeight;
      grdList.Height = bNeedScrollbar ? maxHeight : dropHeight;

      // if vertical scrollbar appears, widen the dropdown by its width
      DataComboControl.DropDownWidth += bNeedScrollbar ? SystemInformation.VerticalScrollBarWidth : 0;
    }

    /// <summary>
    /// Binds the grid to the list from IndexDataReader for ParameterIndexes. A null or
    /// non-IListSource result, or an exception, sets args.Cancel so the popup does not open.
    /// </summary>
    private void InternalGetListData(CancelEventArgs args)
    {
      if (_bProcessingGetList)
        return;

      // retrieving the full data list again is not really needed when the control already has a source.
      // However, when the app must work in a 0-data NP situation we'll not receive the data in 
      // the regular response. Therefore, it's necessary to do a refresh when the edit control
      // is refreshed (with eDOC-facts nocache=y).
      if (PopupDataGrid.DataSource != null && !IndexDataReader.IsNoCache())
        return;


      try
      {
        DataComboControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        // The drop-down is closed before rebinding, so the grid is not shown half-filled.
        DataComboControl.DroppedDown = false;

        GridListControl listControl = PopupDataGrid;

        // Unbinding and clearing both members first means stale member names are never resolved
        // against the new source.
        listControl.DataSource = null;
        listControl.DisplayMember = listControl.ValueMember = String.Empty;

        IListSource sourceList = IndexDataReader.GetListData(base.ParameterIndexes) as IListSource;
        if (null == sourceList)
        {
          args.Cancel = true;
        }
        else
        {
          listControl.DataSource = sourceList;
          listControl.DisplayMember = IndexDataReader.GetListDataDisplayMember();
          listControl.ValueMember = IndexDataReader.GetListDataValueMember();
          // No row is preselected after loading.
          listControl.SelectedIndex = -1;
          listControl.Refresh();

          SetDropDownSize(listControl);
        }
        // Cleared once the drop-down is open, so the next BeforePopup loads normally.
        _bProcessingGetList = false;
      }
      catch (Exception ex)
      {
        CommonUIFunctions.FormattedMessageBox(InnerControl, DMResources.msgErrorRetrievingDataList, ex.Message, DMResources.msgDmTitle, MessageBoxIcon.Hand);
        args.Cancel = true;
      }

      // The catch does not rethrow, so the cursor is restored on both the success and the error
      // path.
      DataComboControl.Cursor = System.Windows.Forms.Cursors.Default;
    }

    #endregion Private Methods

    #region Event Handlers

    protected override void GetListData()
    {
      // The Cancel result is ignored here; callers only need the grid filled.
      InternalGetListData(new CancelEventArgs());
    }

    private void OnBeforeDropDown(object sender, CancelEventArgs args)
    {
      InternalGetListData(args);
    }

    private void OnSelectionCommited(object sender, EventArgs e)
    {
      base.OnFocusChangeEvent();
      SetActiveDocumentDirty();
      CommonUIFunctions.RefreshControls(DataComboControl.Parent.Controls);
    }

    private void OnKeyPress(object sender, KeyPressEventArgs e)
    {
      // Every key press counts as a change, even one that leaves the text as it was.
      SetActiveDocumentDirty();
    }

    #endregion Event Handlers
  }
}
