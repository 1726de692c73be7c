using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sage.Services;
using Sage.Configuration;
using System.Xml.XPath;

namespace Sage.Services
{
    /// <summary>
    /// Every query rereads the manifest file from disk, so results reflect the file as saved, not
    /// any in-memory ProductManifest.
    /// </summary>
    public class ProductManifestLite
    {

        public const string SIM_MANAGED_PRODUCTS_PREFIX = "SIMManagedProducts.";

        public string GetProductVersion(String suitename, String suiteversion, String productname)
        {
            // This function has a different output based on the product supplied.
            // If the product has 'SIMManagedProducts.' as a prefix, then look at the 
            // SIMManaged area of the ProductManifest.  Otherwise, return as expected.

            string version = string.Empty;
            // Only a name that starts with the prefix is routed to the SIMManagedProducts lookup.
            if (productname.StartsWith(SIM_MANAGED_PRODUCTS_PREFIX))
            {
                version = GetSIMManagedProductVersion(suitename, suiteversion, productname);
            }
            else
            {
                // Every caller-supplied value goes through XPathLiteral so quotes in names cannot
                // break or alter the expression.
                string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/Products/Product[@ProductName={2}]/@Version", XPathLiteral(suitename), XPathLiteral(suiteversion), XPathLiteral(productname));
                string manifestfilename = ProductManifest.GetFileName();
                // Throws if the manifest file is missing or malformed; the COM wrapper turns that
                // into an empty result.
                XPathDocument doc = new XPathDocument(manifestfilename);
                XPathNavigator nav = doc.CreateNavigator();
                XPathNodeIterator it = nav.Select(xpath);
                // Only the first match is used; the UniqueArrayList keys on Name and Version keep
                // the saved manifest from holding duplicates.
                if (it.MoveNext())
                {
                    version = it.Current.Value;
                }
            }
            return version;
        }
        /// <summary>
        /// GetProductCurrentVersion - This function returns the installed version of the 
        /// product in this suite
        /// </summary>
        /// <param name="suitename">Suite name</param>
        /// <param name="suiteversion">Suite version</param>
        /// <param name="productname">Product name</param>
        /// <returns>Current version, if any, for product</returns>
        public string GetProductCurrentVersion(String suitename, String suiteversion, String productname)
        {
            string version = "";

            // Same lookup as GetProductVersion but reads CurrentVersion, which ApplyPatch sets to
            // the applied patch's version; it has no SIMManagedProducts routing.
            string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/Products/Product[@ProductName={2}]/@CurrentVersion", XPathLiteral(suitename), XPathLiteral(suiteversion), XPathLiteral(productname));
            string manifestfilename = ProductManifest.GetFileName();
            XPathDocument doc = new XPathDocument(manifestfilename);
            XPathNavigator nav = doc.CreateNavigator();
            XPathNodeIterator it = nav.Select(xpath);
            if (it.MoveNext())
            {
                version = it.Current.Value;
            }

            return version;
        }

        /// <summary>
        /// HasProduct - This is a test routine to find out if the suite
        /// has a specific product
        /// </summary>
        /// <param name="suitename">Suite name</param>
        /// <param name="suiteversion">Suite version</param>
        /// <param name="productname">Product name</param>
        /// <returns>true if the product is installed</returns>
        public bool HasProduct(String suitename, String suiteversion, String productname)
        {
            bool hasproduct = false;

            // Selects the Product element itself, so a product with no Version attribute still
            // counts as present.
            string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/Products/Product[@ProductName={2}]", XPathLiteral(suitename), XPathLiteral(suiteversion), XPathLiteral(productname));
            string manifestfilename = ProductManifest.GetFileName();
            XPathDocument doc = new XPathDocument(manifestfilename);
            XPathNavigator nav = doc.CreateNavigator();
            XPathNodeIterator it = nav.Select(xpath);
            if (it.MoveNext())
            {
                hasproduct = true;
            }
            return hasproduct;
        }


        /// <summary>
        /// GetSuiteDescription - returns the description in the manifest for the Suite in the argument
        /// </summary>
        /// <param name="suitename">Suite name</param>
        /// <param name="suiteversion">Suite version</param>
        /// <returns>Description for the Suite</returns>
        public string GetSuiteDescription(String suitename, String suiteversion)
        {
            string version = string.Empty;
            // Returns an empty string both when the suite is absent and when its Description is
            // empty.
            string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/@Description", XPathLiteral(suitename), XPathLiteral(suiteversion));
            string manifestfilename = ProductManifest.GetFileName();
            XPathDocument doc = new XPathDocument(manifestfilename);
            XPathNavigator nav = doc.CreateNavigator();
            XPathNodeIterator it = nav.Select(xpath);
            if (it.MoveNext())
            {
                version = it.Current.Value;
            }
            return version;
        }

        public string GetSuiteAlphaVersion(String suitename, String suiteversion)
        {
            string version = string.Empty;
            string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/@AlphaVersion", XPathLiteral(suitename), XPathLiteral(suiteversion));
            string manifestfilename = ProductManifest.GetFileName();
            XPathDocument doc = new XPathDocument(manifestfilename);
            XPathNavigator nav = doc.CreateNavigator();
            XPathNodeIterator it = nav.Select(xpath);
            if (it.MoveNext())
            {
                version = it.Current.Value;
            }
            return version;
        }

        /// <summary>
        /// GetSIMManagedProductVersion - this function seeks the SIM Managed Product, as expected
        /// by the SIM managed text, from the ProductManifest xml structure.
        /// 
        /// Expected form : 
        /// In a compliant InstallPackage.exe,
        /// the SIMManagedProducts is part of the Suite in ProductManifest.  This group is
        /// passed as text in the form SIMManagedProducts.A, SIMManagedProducts.B, etc., in a
        /// semicolon seperated string.  This function determines if the input is one of theses,
        /// and, if so, returns the version in the ProductManifest, if the Suite information 
        /// matches.  Otherwise, it returns the empty string.
        /// </summary>
        /// <param name="suitename">String - Name of the suite</param>
        /// <param name="suiteversion">String - Version of the suite</param>
        /// <param name="SIMManagedProductName">String - Name of an individual product</param>
        /// <returns></returns>
        /// 
        public string GetSIMManagedProductVersion(String suitename, String suiteversion, string SIMManagedProductName)
        {
            // initialize the output variable
            string version = string.Empty;

            // base this function is the search key for the SIM Managed Product name (just the product name, too)
            string SIMManagedProductNameTrimmed = string.Empty;

            // if this string contains the SIM Managed prefix, then strip off the prefix
            if (SIMManagedProductName.StartsWith(SIM_MANAGED_PRODUCTS_PREFIX))
            {
                // Removes the prefix from the start; "SIMManagedProducts.A" becomes "A".
                SIMManagedProductNameTrimmed = SIMManagedProductName.Remove(0, SIM_MANAGED_PRODUCTS_PREFIX.Length);

                // set up the XPath search statement for the ProductManifest xml structure
                string xpath = string.Format("/ProductManifest/Suites/Suite[@Name={0} and @Version={1}]/SIMManagedProducts/SIMManagedProduct[@Name={2}]/@Version", XPathLiteral(suitename), XPathLiteral(suiteversion), XPathLiteral(SIMManagedProductNameTrimmed));

                // get the filename so we can create the document find/navigator
                string manifestfilename = ProductManifest.GetFileName();
                XPathDocument doc = new XPathDocument(manifestfilename);
                XPathNavigator nav = doc.CreateNavigator();

                //make the selection and the iterator
                XPathNodeIterator it = nav.Select(xpath);

                // Pull the value out.  Assumes first pass is the only one found
                if (it.MoveNext())
                {
                    version = it.Current.Value;
                }
            }
            return version;
        }

        /// <summary>
        /// CompareSIMVersions - given two SIM versions, this function compares them.  
        /// Used in SIM Update determination, the argument passed in via the argument
        /// named version1 is the current installed version of SIM.  version2 is the
        /// ProductManifest's value for SIM in the current suite.
        /// </summary>
        /// <param name="version1">SIMVersion - Current installed version of SIM</param>
        /// <param name="version2">SIMVersion - Version from ProductManifest</param>
        /// <returns>integer flag, indicating the result of the comparison, as follows:
        /// if version(1) < version(2), then -1
        /// if version(1) = version(2), then 0
        /// if version(1) > version(2), then 1
        public int CompareSIMVersions(string version1, string version2)
        {
            int comparison = 0;
            // Defaults stand in when parsing fails: an unparsable string compares as 0.0 with the
            // other three parts unused (-1).
            SIMVersion installedVersion = new SIMVersion();
            SIMVersion availableVersion = new SIMVersion();
            try
            {
                // create a SIMVersion object
                SIMVersion installed = new SIMVersion(version1);

                // assign it to the installed
                installedVersion = installed;
            }
            catch (Exception)
            {
                // we won't throw an exception here
            }

            try
            {
                // create a SIMVersion object
                SIMVersion available = new SIMVersion(version2);

                // assign it to the available
                availableVersion = available;
            }
            catch (Exception)
            {
                // we won't throw an exception here
            }
            
            // we're now going to determine if we have an update by executing the simple
            // comparison operators.  If we win, return 1.  
            // If we lose, return -1.  If we're equal, return 0.
            comparison = installedVersion.CompareTo(availableVersion);

            return comparison;
        }

        /// <summary>
        /// Quotes a value for use as a literal inside an XPath expression
        /// </summary>
        private static string XPathLiteral(string value)
        {
            // A null value is quoted as an empty literal, so it matches only empty attributes
            // rather than throwing.
            if (value == null)
            {
                return "''";
            }
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            // A value with a single quote but no double quote is wrapped in double quotes instead.
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            // XPath 1.0 has no escape for quotes, so a value with both kinds is split at each
            // single quote and rejoined with concat; a'b"c becomes concat('a', "'", 'b"c').
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

    }
}
