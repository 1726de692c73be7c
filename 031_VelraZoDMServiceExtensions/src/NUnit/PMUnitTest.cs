/*
 * Launches a property-unit inquiry. It tags the first DocuVault document as a Lease with property
 * and unit indexes, opens PROPERTY.PMP in browse mode, and loads a record of the unit type. It
 * then initializes and runs DMQueryLauncher with that file and record type.
 */
namespace VelraZo.DMServiceExtensions.NUnit
{
  using System;
  using System.Globalization;

  using VelraZo.DMBusiness;
  using VelraZo.DMCommon;
  using VelraZo.DMQuery;

  using Sage.Data.CRE.Transactional;

  internal class PMUnitTest : IInquiryAppTest
  {
    /// <summary>
    /// Passed to both the XioRecord and Initialize, which keeps the fetched record and the launched
    /// query on the same record type within PROPERTY.PMP.
    /// </summary>
    private const int UnitMasterRecordType = 17;

    public void LaunchQuery(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "Lease";           // Document type
      idxsToTest["TS_PM_Property"] = "GAT-2000";    // Propery 
      idxsToTest["TS_PM_Unit"] = "100";             // Unit
      InquiryAppHelper.SetTestIndexesOnDocInDV(idxsToTest);

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      string fullpath = String.Format(CultureInfo.InvariantCulture, "{0}\\PROPERTY.PMP", dataFolder);
      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary dict = new XioDictionary(dataFolderObj, masterFile.FileNum);
      XioRecord masterRecord = new XioRecord(dataFolderObj, masterFile.FileNum, UnitMasterRecordType, dict);
      masterRecord.FetchFirst(FetchOpt.Next, false);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)UnitMasterRecordType, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
