/*
 * Tests the installer's manifest writer by calling WriteProductManifestInfo directly with a fixed
 * suite name, version "9.2.0" and the "NotUsed" values. A false result is turned into an
 * exception, so NUnit reports it as a failure and the details must be read from the installer's
 * log file.
 */
using System;
using NUnit.Framework;

namespace PatchUtility.UnitTests
{
    [TestFixture]
    public class UnitTests
    {
        Sage.Services.PatchUtilityInstaller _patchUtilityInstaller = new Sage.Services.PatchUtilityInstaller();
        string _supportDir = "";
        string _productSuiteName = "Solvinor Office";
        string _productSuiteVersion = "9.2.0";
        /// <summary>
        /// "NotUsed" is the value WriteProductManifestInfo checks for to mean "no special-build
        /// value", so these tests never write AlphaVersion or Description into the suite.
        /// </summary>
        string _alphaVersion = "NotUsed";
        string _description = "NotUsed";

        public UnitTests()
        {
            _supportDir = this.GetType().Assembly.Location;
        }

        [Test]
        public void WriteProductManifestOnInstallTest()
        {
            bool bTest = _patchUtilityInstaller.WriteProductManifestInfo(_productSuiteName, _productSuiteVersion, _alphaVersion, _description);
            if (bTest == false)
            {
                throw new Exception("WriteProductManifestInfo failed.  Check log file.");
            }
        }

        [Test]
        public void WriteProductManifestOnUnInstallTest()
        {
            bool bTest = _patchUtilityInstaller.WriteProductManifestInfo(_productSuiteName, _productSuiteVersion, _alphaVersion, _description);
            if (bTest == false)
            {
                throw new Exception("WriteProductManifestInfo failed.  Check log file.");
            }
        }
    }
}
