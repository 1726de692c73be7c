#region Using Directives

using System;

using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMQuery;

using Sage.Data.CRE.Transactional;

#endregion

namespace VelraZo.DMServiceExtensions.NUnit
{
  internal static class InquiryAppHelper
  {
    /// <summary>
    /// Test function that sets the specified indexes onto the first document 
    /// found in DV.
    /// </summary>
    /// <param name="idxs">The indexes.</param>
    public static void SetTestIndexesOnDocInDV(DMIndexesCollection idxs)
    {
      // The adapter is created outside the try so the finally block can always disconnect it, even
      // when Connect or the query throws.
      CypressDvaAdapterDocuments dvAdapter = new CypressDvaAdapterDocuments();
      try
      {
        dvAdapter.Connect("DocuVault", "127.0.0.1");

        // Look for first document found in DV - not sure if this will get a specific doc
        DMQueryResultsCollection docIdCollectionDV = dvAdapter.DoQueryDV(VelraZo.DMCommon.CypressQueryExprHelper.AllDocs());
        // Tagging needs at least one stored document; with an empty store the test stops here
        // rather than indexing nothing.
        if (docIdCollectionDV.Count < 1)
          throw new Exception("No documents found in DV - need something to test on!");

        // Whichever document the all-documents query returns first gets tagged, so repeated runs
        // may tag different documents if that order changes.
        CypressDocId testId = docIdCollectionDV[0];
        //Clear all the indexes on this document.  Probably not necessary to do this first but just to test the function, we will do it for now
        dvAdapter.ClearAllIndexes(testId);

        //Now set the test indexes on it
        dvAdapter.SetIndexes(testId, idxs);
      }
      finally
      {
        // Runs on success and on every exception above, so no connection is left open after a
        // failed tag.
        dvAdapter.Disconnect();
      }
    }


    /// <summary>
    /// Tags a document as an invoice for vendor 1000, then launches a search from record number 1
    /// of the module's master file.
    /// </summary>
    public static void TestAPInvoice(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "Invoice";             // Document type 
      idxsToTest["TS_DM_InvoiceNumber"] = "123";        // Invoice number
      idxsToTest["TS_AP_Vendor"] = "1000";              // Vendor Id
      SetTestIndexesOnDocInDV(idxsToTest);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      // The path is built by plain concatenation with a backslash, so dataFolder should not end
      // with one.
      string fullpath = String.Format("{0}\\master.apm", dataFolder);
      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary vdDictionary = new XioDictionary(dataFolderObj, masterFile.FileNum);
      // Record number 1 is also what gets passed to the launcher below, so the search is built
      // from that record's fields.
      TsioRecord tsRecord = new TsioRecord(masterFile.FileNum, 1, vdDictionary);

      // The launcher takes shorts; file and record numbers above 32767 would wrap when cast.
      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)tsRecord.RecordNum, userId, pwd);
      queryLauncher.LaunchQuery();
    }


    /// <summary>
    /// Same flow as the invoice test, but the tagged indexes describe a lien waiver tied to a
    /// vendor, job and commitment.
    /// </summary>
    public static void TestAPLienWaiver(string dataFolder, string userId, string pwd)
    {
      DMIndexesCollection idxsToTest = new DMIndexesCollection();
      idxsToTest["CP_DM_TYPE"] = "Lien Waiver";    // Document type 
      idxsToTest["TS_AP_Vendor"] = "1000";              // Vendor 
      idxsToTest["TS_JC_Job"] = "03-001";              // Job
      idxsToTest["TS_JC_Commitment"] = "01001-06";              // Commitment
      SetTestIndexesOnDocInDV(idxsToTest);

      DMQueryLauncher queryLauncher = new DMQueryLauncher();

      IVirtualDataFolder dataFolderObj = new DataFolder(dataFolder, CursorMode.Browse, userId, pwd);
      XioDataFile masterFile = new XioDataFile(dataFolderObj);
      string fullpath = String.Format("{0}\\master.apm", dataFolder);
      masterFile.Open(fullpath, CursorMode.Browse);

      IVirtualDictionary vdDictionary = new XioDictionary(dataFolderObj, masterFile.FileNum);
      TsioRecord tsRecord = new TsioRecord(masterFile.FileNum, 1, vdDictionary);

      queryLauncher.Initialize(dataFolder, (short)masterFile.FileNum, (short)tsRecord.RecordNum, userId, pwd);
      queryLauncher.LaunchQuery();
    }
  }
}
