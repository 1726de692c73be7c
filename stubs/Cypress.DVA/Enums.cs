// Stand-in for the document server's COM library Cypress.DVA (the DocuVault automation server
// behind the Windows service "Cypress"): the enums its callers pass as integers.
namespace Cypress.DVA
{
    /// <summary>How Import treats the objects of an import file.</summary>
    public enum DvaImportTypes
    {
        Error = 0,
        /// <summary>Adds new objects and replaces existing ones.</summary>
        Replace = 1,
        /// <summary>Adds new objects and leaves existing ones as they are.</summary>
        Leave = 2,
        /// <summary>Deletes the objects named (delete_obj_list or plain objects).</summary>
        Delete = 3,
        /// <summary>Renames the objects of rename_obj_list (obj_name to new_name).</summary>
        Rename = 4,
        /// <summary>Takes only index definitions from the file; everything else is skipped.</summary>
        IndexDefinitions = 5,
        /// <summary>Does what the file holds: delete and rename lists, other objects replaced.</summary>
        ImportXmlFile = 6,
        /// <summary>Resources of any kind, replaced like Replace.</summary>
        dvaResources = 7
    }

    /// <summary>What Export writes; each type has its own file name in the export folder.</summary>
    public enum DvaExportTypes
    {
        Banner = 1,
        Bundle = 2,
        Device = 3,
        DVParam = 4,
        Format = 5,
        Imaging = 6,
        Index = 7,
        RdmGroup = 8,
        Recipient = 9,
        Region = 10,
        Role = 11,
        Stock = 12,
        StockSub = 13,
        /// <summary>Formats and retrieval lists together, written as DocuVault_formats.xml.</summary>
        dvaRetrievalListsAndFormats = 14
    }

    /// <summary>Page indexing done on captured documents (the PageIndexOption property).</summary>
    public enum PageIndexingMode
    {
        prmINDEX_TEXT_ONLY = 0,
        prmINDEX_TEXT_BATCH = 1
    }
}
