using Sage.Data.AOF;
using Sage.Data.CRE;
using Sage.Data.CRE.Transactional;
using System;
using System.Globalization;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{	
	/// <summary>
	/// Opens a Document Management query for a meeting minutes record. It stores a "Meeting
	/// Minutes" type and a job as test indexes, opens document.pjd and fetches the first record of
	/// record type 12. A DMQueryLauncher is then initialized with that file and record type and
	/// launches the query.
	/// </summary>
	internal class PJMeetingMinutesTest : IInquiryAppTest
	{		
	    
        
        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "Meeting Minutes";
            indexes["TS_JC_Job"] = "03-001";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);

            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\document.pjd", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 12 in document.pjd must match the record number passed to Initialize.
            // The launcher builds its provider lookup key from the file abbreviation plus this
            // number.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 12, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                12, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
