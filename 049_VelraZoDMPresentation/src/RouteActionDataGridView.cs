#region using directives
using System.Windows.Forms;
#endregion using directives

namespace VelraZo.DMPresentation
{
  /// <summary>
  /// Enter is marked handled in both key paths without calling the base class, so it never moves or
  /// commits the grid selection.
  /// </summary>
  public class RouteActionDataGridView : DataGridView
  {
    #region Protected Methods

    protected override bool ProcessDataGridViewKey(KeyEventArgs e)
    {
      //
      // 1.  If this is a carriage return (enter key),
      //     it should not select a performer. The "enter"
      //     action will be handled by the dialog key. Not
      //     by the datagridview.
      //
      if (e.KeyCode == Keys.Return)
      {
        return true;
      }

      return base.ProcessDataGridViewKey(e);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      //
      // 1.  If this is a carriage return (enter key),
      //     it should not select a performer. Rather, this
      //     should be handled like the double click event.
      //     This function will consume the carriage
      //     return key event.  So we have to leave here
      //     before calling the base class.
      //
      if (keyData == Keys.Return)
      {
        return true;
      }

      return base.ProcessDialogKey(keyData);
    }

    #endregion Protected Methods
  }
}
