/*
 * Runs the manifest update tool through StartClass.StartMethod and checks the written manifest
 * with ProductManifestLite. The arguments are version, suite, product list file and product
 * family; the seven-argument form adds two values before the final directory, and one of them
 * becomes the suite description. With five arguments, the suite's description-type text stays
 * empty and the AlwaysInstall and activated apps are left out. Failures come back as exitCodeEnum
 * values and not as exceptions. Main reports its result through Environment.ExitCode.
 */
using System;
using System.Reflection;
using NUnit.Framework;
using Sage.Services;
using UpdateCaldeLixProductManifest;

namespace SageServices.Tests
{
    [TestFixture]
    public class UpdateManifestTests
    {
        /// <summary>
        /// One reader is shared by all tests, so its queries must reflect manifests written after
        /// it was created.
        /// </summary>
        ProductManifestLite lite = new ProductManifestLite();

        [SetUp]
        public void SetUp() { TestEnvironment.ClearManifest(); }

        [Test]
        public void SevenArgumentsForAccountingWriteMiscProductsAndActivatedApps()
        {
            // An older suite version holding TS is saved first, so the run can be checked for
            // deactivating the old version's products.
            using (ProductManifest old = new ProductManifest())
            {
                Suite suite = new Suite { Name = "Office", Version = "9.5" };
                suite.Products.Add(new Product { ProductName = "TS" });
                old.Suites.Add(suite);
                old.Save();
            }
            // An exit code of 0 means success; TestEnvironment.Dir is always the last argument.
            int rc = new StartClass().StartMethod(new[] { "9.6", "Office", "MiscProducts.xml", "Accounting", "A2", "Spring build", TestEnvironment.Dir });
            Assert.AreEqual(0, rc);
            Assert.AreEqual("9.6.0 Rev 1", lite.GetProductVersion("Office", "9.6", "Test Framework"));
            Assert.IsFalse(lite.HasProduct("Office", "9.6", "Report Pack"));   // no version file
            Assert.AreEqual("9.6.0 Rev 1", lite.GetProductVersion("Office", "9.6", "TS")); // AlwaysInstall
            Assert.IsFalse(lite.HasProduct("Office", "9.6", "AP"));            // no activation: refused
            Assert.AreEqual("Spring build", lite.GetSuiteDescription("Office", "9.6"));
            // Reads the old suite back in full; the run is expected to have cleared Active on its
            // first product.
            using (ProductManifest pm = new ProductManifest(true))
                Assert.IsFalse(((Product)pm.GetSuite("Office", "9.5").Products[0]).Active);
        }

        [Test]
        public void FiveArgumentsOutsideAccountingLeaveSuiteTextAndApps()
        {
            // Version "9.6.0" is stored under suite version "9.6", which is the version the
            // following queries use.
            Assert.AreEqual(0, new StartClass().StartMethod(new[] { "9.6.0", "Office", "MiscProducts.xml", "Demo", TestEnvironment.Dir }));
            Assert.IsTrue(lite.HasProduct("Office", "9.6", "Test Framework"));
            Assert.IsFalse(lite.HasProduct("Office", "9.6", "TS"));
            Assert.AreEqual("", lite.GetSuiteAlphaVersion("Office", "9.6"));
            // A one-part version is reported as UnspecifiedError rather than as an exception
            // reaching the caller.
            Assert.AreEqual((int)StartClass.exitCodeEnum.UnspecifiedError,
                new StartClass().StartMethod(new[] { "9", "Office", "MiscProducts.xml", "Demo", TestEnvironment.Dir }));
        }

        [Test]
        public void WrongArgumentCountGivesItsOwnExitCode()
        {
            // Main is private and static, so it is reached by reflection, and its result is read
            // from Environment.ExitCode.
            MethodInfo main = typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                main.Invoke(null, new object[] { new[] { "9.6", "Office", "MiscProducts.xml" } });
                // ExitCode is reset in finally so that a failed assertion does not leave the test
                // process with a nonzero exit code.
                Assert.AreEqual((int)StartClass.exitCodeEnum.InvalidNumberOfParams, Environment.ExitCode);
            }
            finally { Environment.ExitCode = 0; }
        }
    }
}
