/*
 * Runs a manual query test for a job extra. Job 03-002 with extra 1 goes to InquiryAppHelper as a
 * Change Request index set. Then master.jcm is opened with the given credentials and the first
 * record with number 02 is fetched. A DMQueryLauncher built on that file number and 02 launches
 * its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Change Request" document type
    /// </summary>
    class JCExtra : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Change Request";
            indexArgs["TS_JC_Job"] = "03-002";
            indexArgs["TS_JC_Extra"] = "1";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);

            // Find a JCExtra document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            // A folder named Data gives Data\master.jcm; invariant culture keeps this the same
            // under any locale.
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\master.jcm", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 02, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // The unchecked cast needs FileNum within short range; 02 matches the record number
            // above.
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                02, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
