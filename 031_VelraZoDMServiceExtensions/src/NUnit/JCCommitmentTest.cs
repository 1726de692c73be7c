/*
 * Runs a manual query test for a commitment. The document type and commitment 2307 go to
 * InquiryAppHelper as index values. Then master.jcm is opened in the data folder under the given
 * user and the first record with number 12 is fetched. A DMQueryLauncher initialized with the same
 * file number and 12 launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Commitment" document type
    /// </summary>
    class JCCommitmentTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Subcontract";
            indexArgs["TS_JC_Commitment"] = "2307";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);

            // Find a JCCommitment document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            // The 12 here and the 12 in Initialize below are kept equal.
            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 12, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                12, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
