/*
 * Launches a change-order inquiry. It writes job and change-order indexes onto the first DocuVault
 * document, opens master.jcm in browse mode, and builds its dictionary and a record of the
 * change-order type. It then fetches, and initializes and runs DMQueryLauncher for that file and
 * record type.
 */
#region Using Declarations

using System;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMQuery;

using Sage.Data.CRE.Transactional;

#endregion

namespace VelraZo.DMServiceExtensions.NUnit
{
  internal class JCChangeOrderTest : IInquiryAppTest
  {
    /// <summary>
    /// Shared by the XioRecord and Initialize so both name the same record type. It differs from
    /// the job test's type, although both tests open master.jcm.
    /// </summary>
    private const int ChangeOrderMasterRecordType = 9;

    public void LaunchQuery(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "Change Order";    // Document type
      idxsToTest["TS_JC_Job"] = "03-001";           // Job
      idxsToTest["TS_DM_ChangeOrderNumber"] = "1";  // Change Order #
      InquiryAppHelper.SetTestIndexesOnDocInDV(idxsToTest);

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      string fullpath = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);

      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary dict = new XioDictionary(dataFolderObj, masterFile.FileNum);
      XioRecord masterRecord = new XioRecord(dataFolderObj, masterFile.FileNum, ChangeOrderMasterRecordType, dict);
      masterRecord.FetchFirst(FetchOpt.Next, false);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)ChangeOrderMasterRecordType, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
