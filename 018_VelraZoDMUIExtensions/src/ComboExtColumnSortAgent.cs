using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.Collections;

using Sage.AOF;
using Sage.Windows.Forms.AOF;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;

namespace VelraZo.DMUIExtensions
{
  /// <summary>
  /// Adds sorting to the drop-down grid of a combo box by clicking on the 
  /// column header.
  /// </summary>
  [Description("Add sorting capability to columns in GridControl")]
  [System.ComponentModel.Category("Presentation")]
  public class ComboExtColumnSortAgent : Agent
  {
    
      #region confused old logic

	  public enum SortOrderOptions
	  {
		  DESC, ASC, UNDEFINED
	  }

	  private ComboBoxBase _comboBox;
	  private bool _useNumericStringSort = false;

	  public ComboExtColumnSortAgent()
	  {
	  }

	  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	  public ComboBoxBase ComboBoxReference
	  {
		  get { return _comboBox; }
		  set { _comboBox = value; }
	  }

	  // Keeps track of current sorting order (ascending or descending) of the column
	  private Hashtable _sortOrder = new Hashtable();
    
    #endregion

    /// <summary>
    /// Activates the WindowsFormsAgent when associated with an activated
    /// TaskPane or ExplorerBar pane.
    /// </summary>
    /// <remarks>
    /// This method will attach event handler to DropDownCloseOnClick event on ComboExt to perform sorting.
    /// </remarks>
    protected override void OnActivate()
    {
      // Validate we have a combo box
      if (ComboBoxReference == null)
        return;

      // The handler is hooked only if ComboBoxReference is set when the agent activates; this call
      // does not hook a reference assigned later.
      ComboBoxReference.DropDownCloseOnClick += new Syncfusion.Windows.Forms.Tools.MouseClickCancelEventHandler(ComboBoxReference_DropDownCloseOnClick);
    }

    private void ComboBoxReference_DropDownCloseOnClick(object sender, Syncfusion.Windows.Forms.Tools.MouseClickCancelEventArgs args )
    {
      // The drop-down must be a GridListControl whose DataSource is a DataTable.
      GridListControl gridList = ((ComboBoxBase)sender).ListControl as GridListControl;
      
      int rowIndex, colIndex;
      gridList.Grid.PointToRowCol(gridList.PointToClient(args.MouseClickPoint), out rowIndex, out colIndex);

      // only the header row should be clickable
      if (rowIndex != 0 || colIndex < 1)
        return;

      // basic understanding of the how the columns are laid out
      // columns begin at index=1 with col=0 acting as a "row header"
      // -- with that knowledge, col-num == (col-index - 1 ) for the check defined
      // in our case it is (1, 3, 5, 7, 9, ...) for the value and description columns visible at runtime
      // (even though there appear to be a lot more columns in the grid)

      DataTable tab = gridList.DataSource as DataTable;
	    // mapping name and refers to the column name in the data-source
	    string colName = "[" + tab.Columns[colIndex - 1].ColumnName + "]";

      // Uses the same one-column offset as the table. For example, a click on grid column 3 reads
      // table column 2.
      GridStyleInfo style = gridList.GetColumnStyle(colIndex - 1);

      // Sort state is keyed by the bracketed column name. The first click on a column finds
      // UNDEFINED and sorts ascending, and later clicks alternate.
      SortOrderOptions sortOrder = GetSortingOrder(colName);

      // toggle sorting order
      if (sortOrder == SortOrderOptions.ASC)
      {
        sortOrder = SortOrderOptions.DESC;
      }
      else
      {
        sortOrder = SortOrderOptions.ASC;
      }

      SetSortingOrder(colName, sortOrder);

      // do a string based sort
      // for example => "1, 2, 11" according to framework is lesser that "2"
      // was causing issues with the 2nd/3rd value cell focus
      // so added the sort on a string
      // Note: searched and searched and did not find a way to sort the column
      // generically without re-creating the datasource table
      if (style.CellValueType == typeof(string) && UseNumericStringSort)
      {
        // The rebuilt table is a clone with the same column names, so the stored sort state still
        // applies after the data source is replaced.
        DataTable sortedTable = SortDataTableByStringColumn(tab, colIndex, sortOrder);

        // using the table re-assignment approach here => so kill off the existing table to free-up resource
        gridList.DataSource = sortedTable;
        // The old table is disposed once the grid is bound to the new one.
        tab.Dispose();
        tab = null;
      }
      else  // normal dataview sort; supports only numeric/specialized sorting
      {
        DataView view = tab.DefaultView;

        if (sortOrder == SortOrderOptions.ASC)
        {
          // The brackets in colName let DataView.Sort accept column names that contain spaces.
          view.Sort = colName;
        }
        else
        {
          view.Sort = colName + " DESC";
        }

      }

      gridList.Refresh();

      // the top line is the header row - so don't show a combo button
      // and don't let the combo-box pop-up
      args.Cancel = true;
    }

    /// <summary>
    /// Does a numeric based sort of a data table
    /// </summary>
    /// <param name="dTable">Table to be sorted</param>
    /// <param name="col">Colunm/Field Index</param>
    /// <param name="dir">Sort order --> ASC or DESC</param>
    /// <returns>Sorted Table</returns>
    /// <remarks>Table cannot be SORTED in place.</remarks>
    /// <seealso cref="IndexedString"/>
    /// <seealso cref="ReverseIndexedStringComparer"/>
    private static DataTable 
      SortDataTableByStringColumn(DataTable dTable, int col, SortOrderOptions dir)
    {
      // use an array list to help with sorting

      ArrayList al = new ArrayList();
      // i follows the row's position in dTable.Rows, and that position is later used to copy the
      // row.
      int i = 0; 
      foreach (DataRow dr in dTable.Rows)
      {
        al.Add(new IndexedString(i++, dr[col - 1].ToString()));
      }

      // sort the string array
      if (dir == SortOrderOptions.ASC)
      {
        // ArrayList.Sort is not stable, so rows with equal values may change their relative order.
        al.Sort();
      }
      else
      {
        // create the dummy object to do the reverse sort
        ReverseIndexedStringComparer ric = new ReverseIndexedStringComparer();
        System.Collections.IComparer temp = ric;
        al.Sort(temp);
      }

      // create the new sorted table
      DataTable tempTable = new DataTable();
      tempTable.Locale = CultureInfo.InvariantCulture;
      tempTable = dTable.Clone();

      foreach (IndexedString str in al)
      {
        // replicate the existing table data into the temporary table
        int dRowIndex = str.RowIndex;
        // Rows are imported in sorted order into a clone with the same schema.
        tempTable.ImportRow( dTable.Rows[dRowIndex] );
      }

      // return the sorted table
      return tempTable;
    }

	  /// <summary>
	  /// Remember sorting order for the column so the next function callback
	  /// can toggle it
	  /// </summary>
	  private void SetSortingOrder(string column, SortOrderOptions dir)
	  {
		  _sortOrder[column] = dir;
	  }

	  /// <summary>
	  /// Sorting order function callback
	  /// </summary>
	  /// <param name="column"></param>
	  /// <returns></returns>
	  private SortOrderOptions GetSortingOrder(string column)
	  {
		  if (_sortOrder.ContainsKey(column))
			  return (SortOrderOptions)_sortOrder[column];
		  
		  // UNDEFINED means the column has not been clicked yet.
		  return SortOrderOptions.UNDEFINED;
	  }

	  [System.ComponentModel.Category("Agent Properties"),
		  System.ComponentModel.Description("Specify if numeric based string sort should be used")]
	  public bool UseNumericStringSort
	  {
      get { return  _useNumericStringSort; }
      set { _useNumericStringSort = value; }
    }
  }

  /// <summary>
  /// This dummy object class is used to help with sorting an array/collection 
  /// of strings - but we need to preserve the original index of the string 
  /// so that we may create the sorted table if any
  /// </summary>
  class IndexedString : IComparable
  {
    private int _rowIndex = 0;
    private string _value = null;
    public IndexedString(int i, string v)
    {
      _rowIndex = i;
      _value = v;
    }

    public int RowIndex
    {
      get { return _rowIndex; }
    }

    public string Value
    {
      get { return _value; }
    }

    /// <summary>
    /// For convenience, the value alone is displayed
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return _value;
    }

    /// <summary>
    /// Precompiled sorting method... 
    /// <br>used when we are sorting in ascending order</br>
    /// </summary>
    /// <param name="obj">Comparison Object</param>
    /// <returns>CompareTo Result</returns>
    /// <seealso cref="ReverseIndexedStringComparer"/>
    public int CompareTo(object obj)
    {
      // When both values are all digits they compare as integers, so "2" sorts before "11". Any
      // other pair uses a plain string comparison.
      IndexedString temp = obj as IndexedString;

      // match numeric based sort
      if (IsNumber(this.Value) && IsNumber(temp.Value))
      {
        // A digit string outside the Int32 range, such as "3000000000", makes Convert.ToInt32
        // throw OverflowException.
        int tempVal = Convert.ToInt32(this.Value, CultureInfo.InvariantCulture);
        int tempTempVal = Convert.ToInt32(temp.Value, CultureInfo.InvariantCulture);
        return tempVal.CompareTo(tempTempVal);
      }

      return this.Value.CompareTo(temp.Value);
    }

    /// <summary>
    /// Check value if it is a number
    /// </summary>
    /// <param name="value">numeric </param>
    /// <returns>check result</returns>
    public static bool IsNumber(string value)
    {
      // True only when the first run of ASCII digits spans the whole string. So "123" is true,
      // while "12a", "-5" and "" are false.
      System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[0-9]+");
      System.Text.RegularExpressions.Match match = regex.Match(value);

      if (!match.Success || match.Index < 0 || match.Value.Length != value.Length)
      {
        return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Do a reverse sort of the class objects - that is ... descending ordering
  /// </summary>
  /// <seealso cref="IndexedString.CompareTo"/>
  class ReverseIndexedStringComparer : IComparer
  {
    /// <summary>
    /// Objects that are not IndexedString fall back to their own IComparable in reverse. A pair
    /// that cannot be compared counts as equal.
    /// </summary>
    public int Compare(object ox, object oy)
    {
      IndexedString x = ox as IndexedString;
      IndexedString y = oy as IndexedString;

      if (x == null || y == null)
      {
        // an approach to generically support sorting
        IComparable comparable1 = ox as IComparable;
        IComparable comparable2 = oy as IComparable;

        if (comparable1 != null && comparable2 != null)
        {
          return comparable2.CompareTo(comparable1);
        }

        return 0;
      }

      
      // Mirrors IndexedString.CompareTo with the operands swapped, so descending order is the
      // exact reverse of ascending.
      if (IndexedString.IsNumber(x.Value) && IndexedString.IsNumber(y.Value))
      {
        int tempVal = Convert.ToInt32(x.Value, CultureInfo.InvariantCulture);
        int tempTempVal = Convert.ToInt32(y.Value, CultureInfo.InvariantCulture);
        return tempTempVal.CompareTo(tempVal);
      }

      return y.Value.CompareTo(x.Value);
    }
  }
}
