/*
 * Drives MiscProductsInstaller through Install, Commit and Uninstall with the context parameters
 * InstallUtil would pass, checking the product manifest after each phase. A copy of
 * nunit.framework.dll named ReportPack.dll makes "Report Pack" a found product. Deleting that copy
 * before Uninstall makes it count as removed, so it must end inactive while "Test Framework" stays
 * active. One state Hashtable goes through all three phases.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using NUnit.Framework;
using Sage.Services;

namespace MiscProducts.UnitTests
{
    [TestFixture]
    public class InstallerTests
    {
        [Test]
        public void CommitAddsFoundProductsAndUninstallDeactivatesRemovedOnes()
        {
            // Called first so that the manifest holds only what this installer writes.
            TestEnvironment.ClearManifest();
            string reportPack = Path.Combine(TestEnvironment.Dir, "ReportPack.dll");
            // Overwrite is true so that a copy left behind by an aborted run does not make
            // File.Copy throw.
            File.Copy(Path.Combine(TestEnvironment.Dir, "nunit.framework.dll"), reportPack, true);
            try
            {
                // what InstallUtil does with /name=value arguments
                MiscProductsInstaller installer = new MiscProductsInstaller { Context = new InstallContext() };
                installer.Context.Parameters["MiscProductsXmlFile"] = "MiscProducts.xml";
                installer.Context.Parameters["productSuiteName"] = "Office";
                // The version is given with three parts, but the manifest is queried under "9.6"
                // below.
                installer.Context.Parameters["productVersion"] = "9.6.0";
                installer.Context.Parameters["SetActive"] = "true";
                Hashtable state = new Hashtable();
                // The same state dictionary must reach Commit and Uninstall, as the installer
                // framework passes it between phases.
                installer.Install(state);
                installer.Commit(state);
                Assert.IsTrue(new ProductManifestLite().HasProduct("Office", "9.6", "Report Pack"));

                // Deleting before Uninstall makes "Report Pack" a removed product. The finally
                // block's delete then finds nothing, which File.Delete tolerates.
                File.Delete(reportPack);
                installer.Uninstall(state);
                using (ProductManifest pm = new ProductManifest(true))
                {
                    Suite suite = pm.GetSuite("Office", "9.6");
                    Assert.IsFalse(suite.GetProduct("Report Pack").Active);
                    Assert.IsTrue(suite.GetProduct("Test Framework").Active);
                }
            }
            finally { File.Delete(reportPack); }
        }
    }
}
