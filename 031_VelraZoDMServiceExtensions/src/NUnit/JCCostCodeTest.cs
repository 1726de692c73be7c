using Sage.Data.CRE.Transactional;
using System;
using System.Globalization;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	/// <summary>
	/// Opens a Document Management query for a job cost code record. It sets "Change Order" type,
	/// job, extra and cost code indexes on the test document, opens master.jcm and fetches the
	/// first record of record type 3. A DMQueryLauncher initialized with that file and record then
	/// launches the query.
	/// </summary>
	internal class JCCostCodeTest : IInquiryAppTest
	{
		public void LaunchQuery(string dataFolder, string userId, string pwd)
		{
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Change Order";
            indexes["TS_JC_Job"] = "03-001";
            // The extra index is stored as an empty string rather than being left out.
            indexes["TS_JC_Extra"] = "";
            indexes["TS_JC_CostCode"] = "1-000";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);
            
            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\master.jcm", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 3 is the same value given to Initialize, which the launcher appends to
            // the file abbreviation to choose a query provider.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 3, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                3, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
