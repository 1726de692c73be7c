/*
 * Declares a COM-visible interface through which clients look up products by suite name, suite
 * version and product name, and compare two version strings.
 */
using System;
using System.Runtime.InteropServices;
namespace Sage.Services
{
    [ComVisible(true)]
    [Guid("589EC5D1-1174-4251-8CFF-120F8420D957")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICOMEnabledProductManifest
    {
        string GetProductVersion(string suitename, string suiteversion, string productname);

        string GetProductCurrentVersion(string suitename, string suiteversion, string productname);

        bool HasProduct(string suitename, string suiteversion, string productname);

        int CompareSIMVersions(string version1, string version2);
    }
}
