using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Collections;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMCommon;
using Sage.Diagnostics;
using VelraZo.DMItemLists;
using System.Security.Permissions;
using Cypress.DVA;
using System.Threading;
using System.Globalization;
using System.ComponentModel;
using System.Configuration.Install;
using Sage.LinkedSourceCodeFiles;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// This class defines the custom DMXmlUpgrade action. This class replaces the default 
    /// System.Configuration.Action.Installers.ComponentInstaller.  This gives us the ability to 
    /// do our desired upgrade while still deligiating to the default ComponentInstaller 
    /// when we are done.
    /// 
    /// The reason we need to do this in a project installer like this is that it gives us a windows
    /// installer log file to diagnose any issues that arise during the execution our upgrader.
    /// </summary>
    [RunInstaller( true )]
    public sealed class DMXmlUpgradeInstaller : Installer
    {
        /// <summary>
        /// Executed when the installer is run before the files are copied to the installation directory.
        /// </summary>
        /// <param name="stateSaver">An IDictionary used to save information needed to perform a commit, rollback, or uninstall operation.</param>
        public override void Install( System.Collections.IDictionary stateSaver )
        {
            // Nothing is upgraded here; the upgrade waits for Commit because the files are not in
            // place yet.
            this.Context.LogMessage(
            string.Format( CultureInfo.CurrentCulture, Resources.DMInstaller.msgBeginInstall, this.GetType().FullName, Assembly.GetExecutingAssembly().CodeBase ) );
            base.Install( stateSaver );
            // Our DMXml file has not yet been upgraded because nothing had to be copied during
            // setup.  This is delievered later in the Commit() method and won't be called untill
            // after the files are copied.
        }

        /// <summary>
        /// Executed when the installer is run after the files are copied to the installation directory.
        /// </summary>
        /// <param name="savedState">An IDictionary containing the state of the computer after the files were installed.</param>
        public override void Commit( IDictionary savedState )
        {
            this.Context.LogMessage(
                string.Format( CultureInfo.CurrentCulture, Resources.DMInstaller.msgBeginCommit, GetType().FullName, Assembly.GetExecutingAssembly().CodeBase ) );
            try
            {
                // Runs AfterCommit in a separate app domain; DMXmlUpgradeInstallerImp is public
                // and MarshalByRef so it can be passed by name. The base Commit is handed over for
                // the helper to run.
                IsolatedAppDomainInstallMethodHelper.ExecuteInstallerMethod( this.Context, savedState, typeof( VelraZo.DMInstaller.DMXmlUpgradeInstallerImp ), null, "AfterCommit", base.Commit );
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed upgrade does not stop the
                // install.
                Context.LogMessage(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.errorExcDuringInstall, ex.ToString()));
            }
            finally
            {
                this.Context.LogMessage(
                    string.Format( CultureInfo.CurrentCulture, Resources.DMInstaller.msgEndCommit, GetType().FullName, Assembly.GetExecutingAssembly().CodeBase ) );
            }
        }
    }

    /// <summary>
    /// Scans the DMItemLists.xml file to see if any upgrades are needed.
    /// </summary>
    // This is an implementation class (public since need to pass it by name to other marshalled class).
    public class DMXmlUpgradeInstallerImp : MarshalByRefObject
    {
        /// <summary>
        /// Name of the installer context parameter; the upgrade runs only when it is present and
        /// not empty.
        /// </summary>
        const string _UPGRADING = "upgrading";
        const string _DvConnectionLocalhost = "DocuVault@127.0.0.1";
        const string _appName = "DMUpgradeInstaller";

        /// <summary>
        /// Writes to the given log and never throws: every exception is caught and logged.
        /// </summary>
        public void AfterCommit( TextWriter installContextLogWriter, System.Collections.IDictionary installContextParameters, IDictionary savedState )
        {
            try
            {
                installContextLogWriter.WriteLine(
                    string.Format( CultureInfo.CurrentCulture, Resources.DMInstaller.msgInstallerStarting, Assembly.GetExecutingAssembly().GetName().Version.ToString(), Environment.UserName ) );

                string fileArg = installContextParameters[_UPGRADING] as string;
                if (!string.IsNullOrEmpty(fileArg))
                {
                    // Does the upgrade only when it is told via context parameter (e.g. via msiexec).
                    // This can/should also be done as a DMXmlUpgradeAction command with a specific
                    // upgrade xml file.

                    try
                    {
                        // Get the upgrade info xml path.
                        string upgradeXmlPath = string.Format( CultureInfo.InvariantCulture, @"{0}\UpgradeInfo.xml", ServerLocator.RootFolderPath );
                        installContextLogWriter.WriteLine(
                            string.Format( CultureInfo.CurrentCulture, Resources.DMInstaller.msgUpgradeInfoFileUsed, upgradeXmlPath ) );
                        // Default Upgrader
                        IUpgradeAppInfo upgradeApp = new DMAppUpgrader();

                        //Call XmlUpgradeDriver.Upgrade() with upgrade seed xml path.
                        string upgradedFilePath = XmlUpgradeDriver.Upgrade( upgradeXmlPath, upgradeApp, installContextLogWriter );

                        // If upgradedFilePath is null then either upgrader encountered an error or no upgrade is necessary.
                        if ( upgradedFilePath == null || upgradedFilePath.Length == 0 )
                        {
                            //No Upgrade Necessary
                            installContextLogWriter.WriteLine( Resources.DMInstaller.msgNoUpgradeNecessary );

                            //Delete the old_ file....
                            string oldFilePath =
                                string.Format( CultureInfo.InvariantCulture, @"{0}\{1}", ServerLocator.ServerSettingsFolderPath, @"old_DocumentManagement.xml" );

                            // When no upgrade was needed, any leftover old_DocumentManagement.xml
                            // is removed. Its read-only flag is cleared first so the delete can
                            // succeed.
                            if( File.Exists( oldFilePath ) )
                            {
                                // remove the read only attribute so we can delete the file....
                                File.SetAttributes( oldFilePath, FileAttributes.Normal );
                                File.Delete( oldFilePath );
                            }

                            // make sure cypress is ok with the user stuff
                            XmlUpgradeDriver.VerifyCypressService( installContextLogWriter );
                        }
                        else
                        {
                            //Swap Files and Delete Old

                            // remove the read only attribute so we can delete the file....
                            File.SetAttributes( upgradedFilePath, FileAttributes.Normal );
                            // A non-empty result is a file path that is deleted here; the upgraded
                            // file itself is found through upgradeApp.GetUpgradedPath.
                            File.Delete( upgradedFilePath );
                            installContextLogWriter.WriteLine( Resources.DMInstaller.msgUpgradeComplete );

                            string newFilePath = upgradeApp.GetUpgradedPath();
                            installContextLogWriter.WriteLine(
                                string.Format( System.Threading.Thread.CurrentThread.CurrentCulture, Resources.DMInstaller.msgNewXmlSavedAt, newFilePath ) );
                        }
                    }
                    catch ( Exception ex )
                    {
                        // Only the exception message is logged, not the stack trace.
                        installContextLogWriter.WriteLine(
                            string.Format( CultureInfo.InvariantCulture, Resources.DMInstaller.errorExcInAfterCommit, ex.Message ) );
                    }
                }
                else
                {
                    // Without the parameter, no upgrade step runs at all.
                    installContextLogWriter.WriteLine( Resources.DMInstaller.msgNoUpgradeMissingParam );
                }
            }
            catch( Exception exceptionCommit )
            {
                installContextLogWriter.WriteLine(
                    string.Format( CultureInfo.InvariantCulture, Resources.DMInstaller.errorExcInAfterCommit, exceptionCommit.Message ) );
            }
        }
    }
}
