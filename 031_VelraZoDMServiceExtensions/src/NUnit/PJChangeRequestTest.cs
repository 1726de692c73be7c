using System.Globalization;
using Sage.Data.CRE.Transactional;

namespace VelraZo.DMServiceExtensions.NUnit
{
    /// <summary>
    /// This is the test class for the "Change Request" document type
    /// </summary>
    class PJChangeRequestTest : IInquiryAppTest
    {
        #region IInquiryAppTest Members

        /// <summary>
        /// Launch a query for a Change Request
        /// </summary>
        /// <param name="dataFolder">Data folder to use</param>
        /// <param name="userId">the user id to use</param>
        /// <param name="pwd">the password to use for the user's account</param>
        public void LaunchQuery(string dataFolder, string userId, string pwd)
        {
            // Sets the change request indexes, then opens document.pjd and queries record type 18.
            VelraZo.DMCommon.DMIndexesCollection indexArgs = new VelraZo.DMCommon.DMIndexesCollection();
            indexArgs["CP_DM_TYPE"] = "Change Request";
            // The change request number and job are left empty, so the vault document is indexed
            // with blank values for them.
            indexArgs["TS_DM_ChangeRequestNumber"] = "";
            indexArgs["TS_JC_Job"] = "";
            
            InquiryAppHelper.SetTestIndexesOnDocInDV(indexArgs);

            // Find a PJChangeRequest document to test
            IVirtualDataFolder vdf = new DataFolder(dataFolder,
                                                       CursorMode.USER,
                                                       userId,
                                                       pwd);

            XioDataFile oXIODataFile = new XioDataFile(vdf);
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}\\document.pjd", dataFolder);
            oXIODataFile.Open(fileName, CursorMode.USER);

            XioDictionary dict = new XioDictionary(vdf, oXIODataFile.FileNum);

            // Record type 18 must match the value passed to Initialize below.
            XioRecord oXIOTest = new XioRecord(vdf, oXIODataFile.FileNum, 18, dict);
            oXIOTest.FetchFirst(0, false);

            DMQueryLauncher queryLauncher = new DMQueryLauncher();
            queryLauncher.Initialize(dataFolder, (short)oXIODataFile.FileNum,
                18, userId, pwd);

            // Launches the query for the record fetched above, using the blank indexes that were
            // set.
            queryLauncher.LaunchQuery();
        }

        #endregion
    }
}
