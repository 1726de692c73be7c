/*
 * Runs a manual query test for a job cost document. Fixed index values go to InquiryAppHelper.
 * Then master.jcm is opened in the data folder with the given credentials and its first record
 * with number 04 is fetched. A DMQueryLauncher is initialized on that file number and 04, and
 * launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Change Request" document type
    /// </summary>
    class JCCategoryTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Change Request";
            indexArgs["TS_JC_Job"] = "03-001";
            indexArgs["TS_JC_Extra"] = "";
            indexArgs["TS_JC_CostCode"] = "1-040";
            indexArgs["TS_JC_Category"] = "E";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);

            // Find a JCCategory document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            // Invariant culture keeps the format the same under any locale; a folder named Data
            // gives Data\master.jcm.
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 04, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // FileNum is cast to short unchecked, so it must fit that range; 04 matches the
            // XioRecord above.
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                04, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
