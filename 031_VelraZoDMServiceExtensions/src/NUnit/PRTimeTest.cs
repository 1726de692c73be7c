/*
 * Launches a payroll time-sheet inquiry. It tags the first DocuVault document with a period end
 * date, opens current.PRT in browse mode, and loads a time-card record. It then initializes and
 * runs DMQueryLauncher with that file and record type.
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
  internal class PRTimeTest : IInquiryAppTest
  {
    private const int TimeCardMasterRecordType = 1;

    public void LaunchQuery(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "Payroll Time Sheet";    // Document type
      // DateTime.Parse uses the current culture, so whether the first number is read as month or
      // day depends on the machine's settings.
      DateTime endDate = System.DateTime.Parse("2/3/2001 12:00:00 AM");
      // Stored as an OLE Automation date, a double counting days, rather than as a DateTime.
      idxsToTest["TS_GL_PeriodEndDate"] = endDate.ToOADate();
      InquiryAppHelper.SetTestIndexesOnDocInDV(idxsToTest);

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);

      string fileNameToOpen  = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\\current.PRT", dataFolder);
      masterFile.Open(fileNameToOpen, CursorMode.Browse); 
        
      IVirtualDictionary dict = new XioDictionary(dataFolderObj, masterFile.FileNum);
      XioRecord timeCardTransactionRecord = new XioRecord(dataFolderObj, masterFile.FileNum, TimeCardMasterRecordType, dict);
      timeCardTransactionRecord.FetchFirst(FetchOpt.Next, false);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)TimeCardMasterRecordType, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
