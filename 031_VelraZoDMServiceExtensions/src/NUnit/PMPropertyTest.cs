/*
 * Runs a manual query test for a property. Property GAT-2000 is set as an index with document type
 * Invoice. Then PROPERTY.PMP is opened in the data folder with the given credentials and the first
 * record with number 1 is fetched. A DMQueryLauncher on that file number and 1 launches its query.
 */
using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Property" document type
    /// </summary>
    class PMPropertyTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Invoice";
            indexArgs["TS_PM_Property"] = "GAT-2000";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);
            // Find a PMProperty document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            // The file name is passed in upper case as written; a folder named Data gives
            // Data\PROPERTY.PMP.
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\PROPERTY.PMP", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 1, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            // FileNum must fit in a short for the unchecked cast.
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                1, userId, pwd);

            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
