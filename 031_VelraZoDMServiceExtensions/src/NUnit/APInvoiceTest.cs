/*
 * Opens a Document Management query for an AP invoice record. It stores test index values on a
 * document, opens master.apm in the given data folder and fetches the first record of record type
 * 1. It then initializes a DMQueryLauncher with that file number and record type and launches the
 * query.
 */
using System;
using System.Globalization;
using Sage.Data.CRE.Transactional;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	internal class APInvoiceTest : IInquiryAppTest
	{
		public void LaunchQuery(string dataFolder, string userId, string pwd)
		{
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Invoice";
            indexes["TS_DM_InvoiceNumber"] = "987";
            indexes["TS_AP_Vendor"] = "100";
            // These indexes are stored on the test document before the query runs.
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);
 
            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\master.apm", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 1 here must match the record number passed to Initialize below.
            // AllowQuery looks that number up as XioRecordNum in the provider file.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 1, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // The file number is narrowed to short because Initialize takes short file and record
            // numbers.
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                1, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
