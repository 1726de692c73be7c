/*
 * Runs the installer's manifest writer against the shared folder read from the registry. A test
 * fails by throwing when the writer returns false, because WriteProductManifestInfo catches its
 * own exceptions and reports them only by logging.
 */
using System;
using NUnit.Framework; 
using Sage.Services;

namespace MiscProducts.UnitTests
{
    [TestFixture] 
    public class UnitTests
    {
        MiscProductsInstaller _miscProductsInstaller = new MiscProductsInstaller();
        string _xmlFile = "MiscProducts.xml";
        string _productSuiteName = "Timberline Office";
        /// <summary>
        /// Stored on the suite as "9.2"; products whose version file is found get "9.2.0 Rev 1".
        /// </summary>
        string _productSuiteVersion = "9.2.0";
        /// <summary>
        /// When both values are "NotUsed", a new suite's alpha version and description are left
        /// unset, and an existing suite's are cleared.
        /// </summary>
        string _alphaVersion = "NotUsed";
        string _description = "NotUsed";

        [Test]
        public void WriteProductManifestOnInstallTest()
        {
            bool wrote = this._miscProductsInstaller.WriteProductManifestInfo(this._xmlFile, this._productSuiteName, this._productSuiteVersion, this._alphaVersion, this._description);
            if (!wrote)
                throw new Exception("WriteProductManifestInfo failed.  Check log file.");
        }

        [Test]
        public void WriteProductManifestOnUnInstallTest()
        {
            bool wrote = this._miscProductsInstaller.WriteProductManifestInfo(this._xmlFile, this._productSuiteName, this._productSuiteVersion, this._alphaVersion, this._description);
            if (!wrote)
                throw new Exception("WriteProductManifestInfo failed.  Check log file.");
        }
    }
}
