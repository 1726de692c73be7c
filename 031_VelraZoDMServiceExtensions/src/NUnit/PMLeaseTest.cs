/*
 * Runs a manual query test for a property management lease. Lease GAT-COL001(0) is set as an index
 * with document type Invoice. Then lease.pml is opened in the data folder under the given user and
 * the first record with number 1 is fetched. A DMQueryLauncher on the same file number and 1
 * launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Lease" document type
    /// </summary>
    class PMLeaseTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Invoice";
            indexArgs["TS_PM_Lease"] = "GAT-COL001(0)";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);
            // Find a PMLease document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            // Unlike the job cost tests, the file opened is lease.pml rather than master.jcm; the
            // rest of the flow is the same.
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\lease.pml", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 1, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                1, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
