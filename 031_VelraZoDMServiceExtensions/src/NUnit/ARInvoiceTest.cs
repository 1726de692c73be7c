/*
 * Opens a Document Management query for an AR invoice record. It stores a "Customer Invoice"
 * document type and an invoice number as test indexes, opens activity.ara and fetches the first
 * record of record type 2. It then initializes a DMQueryLauncher with that file and record and
 * launches the query.
 */
using System;
using System.Globalization;
using Sage.Data.CRE.Transactional;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	internal class ARInvoiceTest : IInquiryAppTest
	{
		public void LaunchQuery(string dataFolder, string userId, string pwd)
		{
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Customer Invoice";
            indexes["TS_DM_CustomerInvoiceNumber"] = "010010000001";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);
 
            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            // The file name is joined to the data folder with a backslash, for example a folder of
            // C:\Data gives C:\Data\activity.ara.
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\activity.ara", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 2 is passed to Initialize as well, and there it picks the QueryProvider
            // entry and the type lookup key.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 2, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                2, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
