/*
 * Launches a job inquiry against master.jcm after tagging the first DocuVault document with a job
 * index. It follows the same order as the other inquiry tests: set indexes, open, fetch,
 * initialize, launch.
 */
namespace VelraZo.DMServiceExtensions.NUnit
{
  using System;
  using System.Globalization;

  using VelraZo.DMBusiness;
  using VelraZo.DMCommon;
  using VelraZo.DMQuery;

  using Sage.Data.CRE.Transactional;

  internal class JCJobTest : IInquiryAppTest
  {
    private const int JobMasterRecordType = 1;

    public void LaunchQuery(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      // The document type written here is Change Request, not a job type, so the query runs
      // against a document tagged that way.
      idxsToTest["CP_DM_TYPE"] = "Change Request";    // Document type
      idxsToTest["TS_JC_Job"] = "03-001";              // Job
      InquiryAppHelper.SetTestIndexesOnDocInDV(idxsToTest);

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      string fullpath = String.Format(CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);
      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary dict = new XioDictionary(dataFolderObj, masterFile.FileNum);
      XioRecord masterRecord = new XioRecord(dataFolderObj, masterFile.FileNum, JobMasterRecordType, dict);
      masterRecord.FetchFirst(FetchOpt.Next, false);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();
      // Both values are cast to short for Initialize, so each must fit in that range.
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)JobMasterRecordType, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
