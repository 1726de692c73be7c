/*
 * Runs a manual query test for a tenant. Tenant AMI001 is set as an index with document type
 * Lease. Then TENANT.PMN is opened in the data folder under the given user and the first record
 * with number 1 is fetched. A DMQueryLauncher on the same file number and 1 launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Lease" document type
    /// </summary>
    class PMTenantTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Lease";
            indexArgs["TS_PM_Tenant"] = "AMI001";
            
            // Indexes go to InquiryAppHelper before the data folder is opened, as in the other
            // tests.
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);
            // Find a PMTenant document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\TENANT.PMN", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 1, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // Record number 1 matches the XioRecord above.
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                1, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
