using Sage.Business.Security;

namespace VelraZo.DMCommon
{
  /// <summary>
  /// What the current user may do with accounts-payable invoices from Document Management: the
  /// framework's activity security decides (SecurityServices.AccessAllowed).
  /// </summary>
  public class APDMSecurity
  {
    public const string CreatePendingActivity = "Accounts Payable > Invoices > Create pending invoice";
    public const string EditPendingActivity = "Accounts Payable > Invoices > Edit pending invoice";
    public const string TaskLinkActivity = "DM > Link document to invoice";

    public bool HasCreatePendingClearance
    {
      get { return SecurityServices.AccessAllowed(CreatePendingActivity); }
    }

    public bool HasEditPendingClearance
    {
      get { return SecurityServices.AccessAllowed(EditPendingActivity); }
    }

    public bool HasTaskLinkClearance
    {
      get { return SecurityServices.AccessAllowed(TaskLinkActivity); }
    }
  }
}
