using System;
using System.Globalization;
using Sage.Data.CRE.Transactional;
using VelraZo.DMCommon;

namespace VelraZo.DMServiceExtensions.NUnit
{
	/// <summary>
	/// Opens a Document Management query for an equipment cost record. It stores an "AP Invoice"
	/// document with vendor, invoice number, equipment and cost code indexes, opens master.eqm and
	/// fetches the first record of record type 3. A DMQueryLauncher is then initialized with that
	/// file and record type and asked to launch the query.
	/// </summary>
	internal class EQEquipmentCostTest : IInquiryAppTest
	{
		public void LaunchQuery(string dataFolder, string userId, string pwd)
		{
            DMIndexesCollection indexes = new DMIndexesCollection();
            indexes["CP_DM_TYPE"] = "AP Invoice";
            indexes["TS_DM_InvoiceNumber"] = "987";
            indexes["TS_AP_Vendor"] = "100";
            // This index is stored as the double 1, not as a string like the other values.
            indexes["TS_DM_Linked"] = 1d;
            indexes["TS_EQ_EquipmentID"]="BH-1001";
            indexes["TS_EQ_CostCode"]="10-040";
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexes);
 
            IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Read, userId, pwd);
            XioDataFile dataFileObj = new XioDataFile(dataFolderObj);
            string dataFilePath = String.Format(CultureInfo.InvariantCulture, @"{0}\master.eqm", dataFolder);
            dataFileObj.Open(dataFilePath, CursorMode.Read);

            IVirtualDictionary dataFileDictionaryObj = new XioDictionary(dataFolderObj, dataFileObj.FileNum);
            // Record type 3 is repeated in the Initialize call below. The two must agree for the
            // launcher to find a matching provider entry.
            XioRecord dataRecordObj = new XioRecord(dataFolderObj, dataFileObj.FileNum, 3, dataFileDictionaryObj);
            dataRecordObj.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)dataFileObj.FileNum,
                3, userId, pwd);
            queryLauncher.LaunchQuery();
        }
	}
}
