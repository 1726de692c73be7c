using Sage.Data.CRE.Transactional;
using System;
using System.Globalization;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	/// <summary>
	/// Opens a Document Management query for a change order record. It stores a "Change Order"
	/// type, a change order number and a job as test indexes, opens document.pjd and fetches the
	/// first record of record type 22. It then initializes a DMQueryLauncher with that file and
	/// record type and launches the query.
	/// </summary>
	internal class PJChangeOrderTest : IInquiryAppTest
	{		
	    public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Change Order";
            indexes["TS_DM_ChangeOrderNumber"] = "0300100";
            indexes["TS_JC_Job"] = "03-001";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);

            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\document.pjd", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // The same document.pjd file is used by other tests with other record types, so record
            // type 22 selects the change order provider. It must match the value passed to
            // Initialize.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 22, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                22, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
