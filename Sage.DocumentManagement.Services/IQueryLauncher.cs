using System.Runtime.InteropServices;

namespace Sage.DocumentManagement.Services
{
    /// <summary>
    /// Shows the Document Management documents of an accounting record: the caller names the data
    /// folder, the data file and record numbers and the accounting user, asks whether a query is
    /// offered for that record, then launches it.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IQueryLauncher
    {
        void Initialize(string dataFolder, short fileNum, short recordNum, string uid, string pwd);

        bool AllowQuery();

        void LaunchQuery();

        void Uninitialize();

        string GetQueryProviderFilePath(string fileAbbrv);
    }
}
