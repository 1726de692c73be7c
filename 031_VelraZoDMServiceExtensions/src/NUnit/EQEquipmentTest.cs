/*
 * Drives an equipment inquiry. It tags the first DocuVault document with equipment-related
 * indexes, opens master.eqm in browse mode, loads its dictionary and first record, then hands the
 * file and record type to DMQueryLauncher. The indexes are written first so that a matching
 * document exists when the query runs.
 */
namespace VelraZo.DMServiceExtensions.NUnit
{
  using System;
  using System.Globalization;

  using VelraZo.DMBusiness;
  using VelraZo.DMCommon;
  using VelraZo.DMQuery;

  using Sage.Data.CRE.Transactional;

  internal class EQEquipmentTest : IInquiryAppTest
  {
    /// <summary>
    /// Passed to both the XioRecord and Initialize, so the fetched record and the launched query
    /// use the same record type.
    /// </summary>
    private const int EquipmentRecordType = 1;

    public void LaunchQuery(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "AP Invoice";             // Document type 
      idxsToTest["TS_DM_InvoiceNumber"] = "987";        // Invoice number
      idxsToTest["TS_AP_Vendor"] = "100";              // Vendor Id 
      // Linked is stored as a number, unlike the string-valued indexes around it.
      idxsToTest["TS_DM_Linked"] = 1.0;                  // Linked 
      idxsToTest["TS_EQ_EquipmentID"] = "BH-1001";              // Equipment ID
      InquiryAppHelper.SetTestIndexesOnDocInDV(idxsToTest);

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      string fullpath = String.Format(CultureInfo.InvariantCulture, "{0}\\master.eqm", dataFolder);
      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary dict = new XioDictionary(dataFolderObj, masterFile.FileNum);
      XioRecord masterRecord = new XioRecord(dataFolderObj, masterFile.FileNum, EquipmentRecordType, dict);
      masterRecord.FetchFirst(FetchOpt.Next, false);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)EquipmentRecordType, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
