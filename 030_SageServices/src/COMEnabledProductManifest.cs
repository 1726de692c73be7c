using System;
using System.Runtime.InteropServices;
using Sage.Services;

namespace Sage.Services
{
    /// <summary>
    /// COM/VB6 API to access the ProductManifestLite assembly
    /// </summary>
    [Guid("6B503FF1-67B0-4f28-A695-BCD03BF31E98")]
    [ComVisible(true)]
    public class COMEnabledProductManifest : ICOMEnabledProductManifest
    {
        
        public string GetProductVersion(string suitename, string suiteversion, string productname)
        {
            // This is one of the API functions that becomes available through COM so must be exception safe
            string version = "";
            // Any failure, including a missing or unreadable manifest, comes back as an empty
            // string, so COM callers cannot tell "not found" from "error".
            try
            {
                // create an object of the type being defined
                ProductManifestLite pm = new ProductManifestLite();

                // return a value according to the definition
                version = pm.GetProductVersion(suitename, suiteversion, productname);
            }
            catch (Exception)
            {
                version = "";
            }
            return version;
        }
        
        public string GetProductCurrentVersion(string suitename, string suiteversion, string productname)
        {
            string version = "";
            try
            {
                // create an object of the type being defined
                ProductManifestLite pm = new ProductManifestLite();

                // return a value according to the definition
                version = pm.GetProductCurrentVersion(suitename, suiteversion, productname);
            }
            catch (Exception)
            {
                version = "";
            }
            return version;
        }

        /// <summary>
        /// Any failure reports false, the same answer as a suite or product that is absent.
        /// </summary>
        public bool HasProduct(string suitename, string suiteversion, string productname)
        {
            bool hasproduct = false;
            try
            {
                ProductManifestLite pm = new ProductManifestLite();

                hasproduct = pm.HasProduct(suitename, suiteversion, productname);
            }
            catch
            {
            }
            return hasproduct;
        }
        /// <summary>
        /// Parse failures are already absorbed inside ProductManifestLite; this catch only covers
        /// construction, and any failure yields 0, which reads as "equal".
        /// </summary>
        public int CompareSIMVersions(string version1, string version2)
        {
            int comparison = 0;
            try
            {
                ProductManifestLite pm = new ProductManifestLite();
                comparison = pm.CompareSIMVersions(version1, version2);
            }
            catch
            {
            }
            return comparison;
        }
    }
}
