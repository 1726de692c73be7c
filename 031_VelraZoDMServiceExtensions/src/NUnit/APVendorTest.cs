/*
 * Opens a Document Management query for an AP vendor record. It stores an "Invoice" document type
 * and vendor "100" as test indexes, opens master.apm and fetches the first record of record type
 * 9. It then initializes a DMQueryLauncher with that file and record type 9 and calls LaunchQuery.
 */
using System;
using System.Globalization;
using Sage.Data.CRE.Transactional;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	internal class APVendorTest : IInquiryAppTest
	{
		public void LaunchQuery(string dataFolder, string userId, string pwd)
		{
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Invoice";
            indexes["TS_AP_Vendor"] = "100";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);

            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\master.apm", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 9 must be the same value passed to Initialize, because the launcher
            // resolves its provider from the file abbreviation plus this number.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 9, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                9, userId, pwd);
            // LaunchQuery throws DMBaseException if the provider file has no QueryProvider entry
            // for record number 9.
            queryLauncher.LaunchQuery();
        }
	}
}
