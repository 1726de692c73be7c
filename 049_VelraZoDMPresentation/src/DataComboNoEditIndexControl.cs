#region using directives
#region SageUsings
using System.Globalization;
using VelraZo.DMBusiness;
#endregion SageUsings
#region SystemUsings
using System;
using System.Diagnostics;
using System.Windows.Forms;
#endregion SystemUsings
#endregion using directives

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// Select-only variant: the text cannot be typed, and Value can only be set to an entry found in
  /// the loaded list.
  /// </summary>
  public class DataComboNoEditIndexControl : DataComboIndexControl
  {
    #region Constructors

    public DataComboNoEditIndexControl(VelraZo.DMIndex.Index index, DocumentManager dm) : base (index, dm)

    {
      // Override the editability
      DataComboControl.DropDownStyle = ComboBoxStyle.DropDownList;
      // A click opens the list, but only until the first DropDown, which removes this handler
      // again.
      DataComboControl.Click += new EventHandler(DataComboControl_Click);

      // remove click event on combobox dropdown
      DataComboControl.DropDown += new EventHandler(DataComboControl_DropDown);
    }

    #endregion Constructors

    #region Event Handlers

    private void DataComboControl_Click(object sender, EventArgs e)
    {
      DataComboControl.DroppedDown = true;
    }

    private void DataComboControl_DropDown(object sender, EventArgs e)
    {
       // this code prevents the combo contents to change (client request) [DM00290325]
       DataComboControl.Click -= new EventHandler(DataComboControl_Click);
    }

    #endregion Event Handlers

    #region Public Properties

    public override string Value
    {
      get
      {
        return DataComboControl.Text;
      }
      set
      {
        // Reading PopupDataGrid creates and attaches a grid if there is none, so it can be cleared
        // or searched below.
        Syncfusion.Windows.Forms.Grid.GridListControl popupDataGrid = PopupDataGrid;

        if (String.IsNullOrEmpty(value))
        {
          //Accessing the popup grid makes sure it exists so that it can be cleared
          popupDataGrid.DataSource = null;
          DataComboControl.UpdateText(false);
        }
        else
        {
          // The list is loaded first so FindString has rows to search. If data is already bound
          // and caching is on, no reload happens.
          this.GetListData();
          try
          {
            //Get the index of the item that should be set.
            //this is case insensitive
            int selectIndex = popupDataGrid.FindString(value);
            
            // An unknown value leaves the control empty instead of failing.
            if (selectIndex == -1)
            {
              //Index not found, do not break the control
              popupDataGrid.DataSource = null;
              DataComboControl.UpdateText(false);
            }
            else
            {
              popupDataGrid.SelectedIndex = selectIndex;
              DataComboControl.UpdateText(false);
              //After update text, we need to set the value to combobox directly. Some time we will 
              //lost the value which is set from SFU, becuase selectedIndex is not the only cause that
              //can trigger the updatetext, it may be triggered by grid's refreshing or grid's processing mouse event.
              DataComboControl.Text = value;
            }
          }
          catch (Exception ex)
          {
            // Errors are only traced; the list is unbound and the exception does not reach the
            // caller.
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Exception when setting the value of the DataComboNoEditIndexControl:  {0}", ex.Message));
            popupDataGrid.DataSource = null;
          }
        }
      }
    }

    #endregion Public Properties
  }
}
