using System;
using System.Data;
using System.Runtime.InteropServices;

namespace Sage.Formatting
{
    /// <summary>
    /// A fixed GUID with a dual interface lets COM and scripting clients bind both early and late;
    /// changing the GUID or the member order breaks clients already built against it.
    /// </summary>
    [Guid("FB11D00E-F18D-43c7-B453-70ACF885567B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [AutomationProxy(true)]
    public interface IFormattingService
    {
        string ReplaceDescriptions(string input);

        string ReplaceRawDescriptions(string input);

        /// <summary> refreshes the cache </summary>
        void Refresh();

        /// <summary> replicates the accounting dll Refresh functionality. 
        /// Refreshes the cache with the accounting data dll and language </summary>
        void RefreshWithPath(string accountingDataPath, string userId, string password);

        /// <summary> formats the given text according to its field format </summary>
        string FormatText(string tableName, string fieldName, string input);

        /// <summary>
        /// Overload of FormatText that takes a section number, matching the sections reported by
        /// GetSectionCount and GetSection.
        /// </summary>
        string FormatText(string tableName, string fieldName, string input, int sectionNumber);

        /// <summary>
        /// Takes text produced by FormatText for the same table and field.
        /// </summary>
        string UnformatText(string tableName, string fieldName, string input);

        string GetSection(string tableName, string fieldName, int sectionNum, string text);

        /// <summary>
        /// Tells how many sections GetSection can return for the field.
        /// </summary>
        int GetSectionCount(string tableName, string fieldName);

        /// <summary>
        /// Takes a numeric field and section rather than table and field names.
        /// </summary>
        int GetSectionLength(int field, int section);

        int GetCustomLength(int field, int section);

        DataTable GetCustomListForFieldCode(int fieldCode);

        DataTable GetSanitizedCustomListForFieldCode(int fieldCode);

        ICustomListInformation GetCustomListInformation(DataRow customListRow);

    }
}
