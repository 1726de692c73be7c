/*
 * Runs a manual query test for a commitment change order. Index values for commitment 2308, change
 * order 1, go to InquiryAppHelper. Then master.jcm is opened with the given credentials and the
 * first record with number 14 is fetched. A DMQueryLauncher set to the same file number and 14
 * launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Commitment Change Order" document type
    /// </summary>
    class JCCommitmentChangeOrderTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Subcontract Change Order";
            indexArgs["TS_JC_Commitment"] = "2308";
            indexArgs["TS_DM_SubcontractChangeOrderNumber"] = "1";
            
            // Indexes are handed over before any data file is opened, so a failure opening the
            // folder comes after they are already handed over.
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);

            // Find a JCCommitmentChangeOrder document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 14, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // The record number 14 is passed here too; the file number is cast to short unchecked.
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                14, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
