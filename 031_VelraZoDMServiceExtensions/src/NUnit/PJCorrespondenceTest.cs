using Sage.Data.AOF;
using Sage.Data.CRE;
using Sage.Data.CRE.Transactional;
using System;
using System.Globalization;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{	
	/// <summary>
	/// Opens a Document Management query for a correspondence record. It stores a "Correspondence"
	/// type, a job and a document date as test indexes, then opens correspondence.PJC and fetches
	/// the first record of record type 1. A DMQueryLauncher initialized with that file and record
	/// launches the query.
	/// </summary>
	internal class PJCorrespondenceTest : IInquiryAppTest
	{		
	    
        
        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Correspondence";
            indexes["TS_JC_Job"] = "03-001";
            // The date index is stored as an OLE Automation double from ToOADate, not as a
            // DateTime or string. DateTime.Parse reads the text under the current culture.
            indexes["TS_DM_DocDate"] = DateTime.Parse("1/2/2003").ToOADate();
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);

            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\correspondence.PJC", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 1 is passed to Initialize as well.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 1, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                1, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
