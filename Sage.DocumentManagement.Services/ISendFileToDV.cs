using System.Runtime.InteropServices;

namespace Sage.DocumentManagement.Services
{
    /// <summary>
    /// Files a document into the document vault with its indexes; returns "" on success, else the
    /// error text.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISendFileToDV
    {
        string SendFileToDocuVault(string fileNameWithPath, string xmlIndexes);
    }
}
