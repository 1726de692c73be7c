/*
 * Runs PatchUtilityInstaller through Install, Commit and Uninstall on an empty manifest. After
 * Commit, the "Office" 9.6 suite must list TS but not AP and carry alpha version "A2". After
 * Uninstall, that alpha version must be empty while TS remains.
 */
using System.Collections;
using System.Configuration.Install;
using NUnit.Framework;
using Sage.Services;

namespace PatchUtility.UnitTests
{
    [TestFixture]
    public class InstallerTests
    {
        [Test]
        public void CommitAddsActivatedAppsAndUninstallRewritesTheSuite()
        {
            TestEnvironment.ClearManifest();
            // what InstallUtil does with /name=value arguments
            PatchUtilityInstaller installer = new PatchUtilityInstaller { Context = new InstallContext() };
            installer.Context.Parameters["productSuiteName"] = "Office";
            installer.Context.Parameters["productVersion"] = "9.6.0";
            // These two are the values Commit writes to the suite; "A2" is read back below.
            installer.Context.Parameters["alphaVersionfromCommitAction"] = "A2";
            installer.Context.Parameters["descriptionfromCommitAction"] = "Spring build";
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
            ProductManifestLite lite = new ProductManifestLite();
            Assert.IsTrue(lite.HasProduct("Office", "9.6", "TS"));
            // Only some apps are added; AP must stay absent.
            Assert.IsFalse(lite.HasProduct("Office", "9.6", "AP"));
            Assert.AreEqual("A2", lite.GetSuiteAlphaVersion("Office", "9.6"));

            // Changing these before Uninstall shows that Uninstall does not write them back: the
            // alpha version becomes "", not "NotUsed".
            installer.Context.Parameters["alphaVersionfromCommitAction"] = "NotUsed";
            installer.Context.Parameters["descriptionfromCommitAction"] = "NotUsed";
            installer.Uninstall(state);
            Assert.AreEqual("", lite.GetSuiteAlphaVersion("Office", "9.6"));
            Assert.IsTrue(lite.HasProduct("Office", "9.6", "TS"));
        }
    }
}
