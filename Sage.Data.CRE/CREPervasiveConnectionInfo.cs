namespace Sage.Data.CRE
{
    /// <summary>The accounting connection to a data folder of accounting data files.</summary>
    public class CREPervasiveConnectionInfo : AccountingConnectionInfo
    {
    }
}
