/*
 * Installer custom action that, on commit and on uninstall, rebuilds a suite entry in the product
 * manifest from the activation configuration and from the files it finds on disk. Commit and
 * Uninstall read the suite name, the version and two optional special-build values from the
 * installer context and pass them to WriteProductManifestInfo. That method locates and loads
 * AccActivation.xml, finds or adds the suite, records each configured app as a product with its
 * file version, and saves the manifest. Every step logs through WriteLogString, which reopens,
 * appends to and closes a log file in TEMP on each call. The constructor hooks assembly resolution
 * so that dependencies are loaded from the installer's own directory.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using System.Configuration.Install;
using System.IO;

namespace Sage.Services
{
    [RunInstaller(true/*This is *REALLY* required, when false, it does nothing*/)]
    public class PatchUtilityInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Designer container created by InitializeComponent and disposed only through
        /// Dispose(true).
        /// </summary>
        private System.ComponentModel.Container components = null;
        private string _strLogFile = null;
        /// <summary>
        /// Open only while a single WriteLogString call runs; that call closes it and sets it to
        /// null in its finally block, and InitStreamWriter reopens it for the next message.
        /// </summary>
        private System.IO.StreamWriter _LogFileStream = null;

        public PatchUtilityInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();

            // Add event handler to resolve external assemblies.  
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // With this handler registered, any assembly load the runtime cannot satisfy during
            // the install step is retried from this assembly's directory.
            currentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
        }

        /// <summary>
        /// Closes the log stream if a WriteLogString call left it open; errors are swallowed
        /// because an exception escaping a finalizer would terminate the process.
        /// </summary>
        ~PatchUtilityInstaller()
        {
            try
            {
                if (_LogFileStream != null)
                {
                    _LogFileStream.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Disposes only the designer container; the log stream is handled by WriteLogString and
        /// the finalizer, not here.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    
        /// <summary>
        /// Takes the simple name from the requested full name, so "tsActivationDataObjects,
        /// Version=..., Culture=neutral" gives "tsActivationDataObjects", and loads the matching
        /// file from this installer's directory. Any failure, such as a missing file, is logged and
        /// null is returned, which leaves the runtime to raise its usual load error.
        /// </summary>
        private Assembly ResolveAssembly(Object sender, ResolveEventArgs args)
        {
            try
            {
                WriteLogString("Inside ResolveAssembly in PatchUtilityInstaller.");
                string[] nameParts = args.Name.Split(',');
                string path = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), nameParts[0]);

                if (path.EndsWith("XmlSerializers"))
                {
                    path = Path.ChangeExtension(path, ".dll");
                }
                else
                {
                    // Other names simply get ".dll" appended, so "X" becomes "<installer
                    // dir>\X.dll".
                    path = string.Format("{0}.dll", path);
                }
                WriteLogString(string.Format("ResolveAssembly path: {0}", path));
                return System.Reflection.Assembly.LoadFrom(path);
            }
            catch (Exception ex)
            {
                WriteLogString(string.Format("Exception thrown in ResolveAssembly: {0}\n{1}", ex.Message, ex.StackTrace));
            }
            return null;
        }

        /// <summary>
        /// Creates a writer only when none is open: a new file the first time, and append mode
        /// afterwards, so every call adds to the same log. If TEMP is unset, Path.Combine receives
        /// null and throws, and WriteLogString catches that.
        /// </summary>
        private void InitStreamWriter()
        {
            string strTemp = null;

            if (_LogFileStream == null)
            {
                strTemp = System.Environment.GetEnvironmentVariable("TEMP");
                _strLogFile = System.IO.Path.Combine(strTemp, "Solvinor Product Manifest Writer.log");

                if (!File.Exists(_strLogFile))
                {
                    _LogFileStream = File.CreateText(_strLogFile);
                }
                else
                {
                    _LogFileStream = File.AppendText(_strLogFile);
                }
            }
        }

        /// <summary>
        /// Each message goes to Trace first and then to the log file. If opening or writing the
        /// file fails, the error is sent to Trace and is not rethrown from the try block.
        /// </summary>
        private void WriteLogString(string strMessage)
        {
            try
            {
                InitStreamWriter();

                Trace.WriteLine(strMessage);
                _LogFileStream.WriteLine(strMessage);
            }
            catch (Exception E)
            {
                Trace.WriteLine(string.Format("PatchUtilityInstaller.WriteLogString exception:\n{0}\n{1}", E.Message, E.StackTrace));
            }
            finally
            {
                // Flushing and closing after every message keeps the file complete even if the
                // install process ends abruptly, at the cost of reopening the file for each line.
                if (_LogFileStream != null)
                {
                    // Flush buffers and close
                    _LogFileStream.Flush();
                    _LogFileStream.Close();
                    _LogFileStream = null;
                }
            }
        }
	
        /// <summary>
        /// Looks for AccActivation.xml first under the application data folder in
        /// Accounting\WININST, treated as the administrator-install location. It then falls back to
        /// the WinInst subfolder of the accounting folder, treated as a workstation install. It
        /// returns the folder rather than the file path, so callers must append the file name
        /// again. It throws when neither location holds the file, and WriteProductManifestInfo
        /// turns that into a false result.
        /// </summary>
        private string GetAccActivationXmlDirectory() {
			Trace.WriteLine("=> Sage.Services.PatchUtilityInstaller.GetAccActivationXmlDirectory()");
            string strAppDataFolder = tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetApplicationDataFolder();
            WriteLogString(string.Format("strAppDataFolder='{0}'", strAppDataFolder));

            // orchid dir in administrator install
            string strAccActivationXmlFolder = System.IO.Path.Combine(strAppDataFolder, @"Accounting\WININST");
            WriteLogString(string.Format("strAccActivationXmlFolder='{0}'",strAccActivationXmlFolder));

            string strAccActivationXmlFullpath = System.IO.Path.Combine(strAccActivationXmlFolder, "AccActivation.xml");
            WriteLogString(string.Format("testing existence of file '{0}'", strAccActivationXmlFullpath));
            if (!File.Exists(strAccActivationXmlFullpath)) {
                WriteLogString(string.Format("file '{0}' does not exist, assuming workstation install", strAccActivationXmlFolder));
                
                // orchid dir in workstation install
			    string strSystemDir = tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetAccountingFolder();
                WriteLogString(string.Format("System Directory='{0}'",strSystemDir));
			    strAccActivationXmlFolder = System.IO.Path.Combine(strSystemDir, "WinInst");
                WriteLogString(string.Format("strAccActivationXmlFolder='{0}'",strAccActivationXmlFolder));
			    strAccActivationXmlFullpath = System.IO.Path.Combine(strAccActivationXmlFolder, "AccActivation.xml");
                WriteLogString(string.Format("strAccActivationXmlFullpath='{0}'",strAccActivationXmlFullpath));
                if (!File.Exists(strAccActivationXmlFullpath)) {
                    WriteLogString(string.Format("file '{0}' does not exist either! AccActivation.xml not found!",strAccActivationXmlFullpath));
                    throw new System.Exception("path not found for AccActivation.xml");
                }
            }
            
            WriteLogString(string.Format("AccActivation.xml FOUND at {0}", strAccActivationXmlFullpath));
            
			Trace.WriteLine("<= Sage.Services.PatchUtilityInstaller.GetAccActivationXmlDirectory()");
            return strAccActivationXmlFolder;
        }

        private string GetSharedDirectory() {
            string strDir = tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetSharedFolder();
            WriteLogString(string.Format("SharedFolder directory: {0}", strDir));
            return strDir;
        }

        /// <summary>
        /// Logs every installer context parameter as a key/value pair, so the values passed to
        /// Commit or Uninstall can be checked in the log. A failure while enumerating is logged
        /// rather than thrown, so it cannot abort the install step.
        /// </summary>
        private void TraceContextParameters() {
			try {
				WriteLogString("****Context Parameters for PatchUtilityInstaller:");
				foreach (DictionaryEntry entry in Context.Parameters) {
					WriteLogString(string.Format("Key: {0} Value: {1}", entry.Key, entry.Value));
				}
			}
			catch (Exception ex) {
				WriteLogString(string.Format("Exception when writing Context Parameters: {0}", ex.Message));
			}
        }
	
	/// <summary>
	/// Returns true only when HKLM\SOFTWARE\Solvinor\General exists and has a WSInstallMode value,
	/// whatever that value contains. A missing key returns false without logging anything.
	/// </summary>
	public bool IsThisAWorkstationInstall()
	{
		RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
		bool bRetVal = false;

		if (key != null)
		{
			object value = null;
			                        
			value= key.GetValue ("WSInstallMode");
			if (value != null)
			{				
				WriteLogString("This is a workstation install.");
				bRetVal = true;
			}
			else
			{
				WriteLogString("This is not a workstation install.");
				bRetVal = false;
			}
		}

		return bRetVal;
	}

        /// <summary>
        /// Rebuilds the manifest entry for one suite and its products, then saves it. Any exception
        /// is logged and makes the method return false, so true means Save completed. Causes
        /// include a missing AccActivation.xml, a null or malformed version string, or a failed
        /// save.
        /// </summary>
        public bool WriteProductManifestInfo(string strProductSuiteName, string strProductSuiteVersion, string strAlphaVersion, string strDescription) {
            bool bRetVal = true;
            
            try
            {
                WriteLogString("in Sage.Services.PatchUtilityInstaller.WriteProductManifestInfo(), writing the product manifest using AccActivation.xml");
                string strXmlFile = String.Empty;
                strXmlFile = System.IO.Path.Combine(GetAccActivationXmlDirectory(), "AccActivation.xml");
                WriteLogString(string.Format("strXmlFile='{0}'",strXmlFile));

                tsActivationDataObjects.Configuration config = tsActivationDataObjects.Configuration.DeSerialize(strXmlFile);
                WriteLogString(string.Format("Configuration.DeSerialize() succeeded, config={0}", config.ToString()));
                ProductManifest manifest = new ProductManifest(true);
                WriteLogString(string.Format("manifest={0}", manifest.ToString()));

                // A null or malformed string throws here; "9.2.0" parses to Major 9, Minor 2 and
                // Build 0.
                Version verProductSuiteVersion = new Version(strProductSuiteVersion);
                
                WriteLogString(string.Format("Product Suite Name: {0}", strProductSuiteName));
                // As a result, "9.2.0" and "9.2.7" both map to suite version "9.2" and update the
                // same suite.
                string strThisSuiteVersion = string.Format("{0}.{1}", verProductSuiteVersion.Major, verProductSuiteVersion.Minor);  // we only want 9.0, not 9.0.0
                WriteLogString(string.Format("Product Suite Version: {0}", strThisSuiteVersion));
                bool bNewSuite = true;
                // The manifest may have previously been written, so first check to see if the specified suite has already been created
                // If not found, then we'll create it; Otherwise, attach to the already existing suite
                // And then we'll check to see if the two special-build alpha version and description have been passed to us.
                // If they are not, then we'll use what is already in the manifest.
                Suite suite = manifest.GetSuite(strProductSuiteName, strThisSuiteVersion);
                if (suite == null)
                {
                    // bNewSuite ends up false when no suite was found; the add step below reads
                    // it, and false there means this newly created suite must be added to the
                    // manifest.
                    bNewSuite = false;
                    suite = new Suite();

                    WriteLogString("checking the two special-build parameters to see if we need to write them to the manifest.");
                    // Only the pair "NotUsed"/"NotUsed" skips both fields; if just one of them is
                    // "NotUsed", both values are written as passed.
                    if (strAlphaVersion == "NotUsed" && strDescription == "NotUsed")
                    {
                        WriteLogString("The 2 special parameters are not being used or written to the manifest.");
                    }
                    else
                    {
                        WriteLogString("Adding the special parameters to the manifest.");
                        suite.AlphaVersion = strAlphaVersion;
                        suite.Description = strDescription;
                    }
                }
                else
                {
                    // For an existing suite, the checks below run in order and the first match
                    // wins. Matching values, or stored values that are both empty, leave the suite
                    // untouched. A "NotUsed" pair clears both fields to empty strings rather than
                    // null, and anything else overwrites them.
                    WriteLogString(string.Format("Found Suite:\t\t\t {0}\t\t{1}", suite.Name, suite.Version));
                    WriteLogString("Suite: " + suite.AlphaVersion + "***Description: " + suite.Description);

                    // Why is this so convoluted?  Because we don't want any null tags in the manifest.
                    if (suite.AlphaVersion == strAlphaVersion && suite.Description == strDescription)
                    {
                        WriteLogString("Suite alpha version and description are the same.");
                    }
                    else if (suite.AlphaVersion == "" && suite.Description == "")
                    {
                        WriteLogString("Suite alpha version and description are empty.");
                    }
                    else if (strAlphaVersion == "NotUsed" && strDescription == "NotUsed")
                    {
                        WriteLogString("The 2 special parameters are not being used or written to the manifest, setting them back to empty.");
                        suite.AlphaVersion = "";
                        suite.Description = "";
                    }
                    else
                    {
                        WriteLogString("Adding the special parameters to the manifest.");
                        suite.AlphaVersion = strAlphaVersion;
                        suite.Description = strDescription;
                    }
                }
                                
                // Name and version are assigned for found and new suites alike, so a new suite
                // gets its key here before it is added.
                suite.Name = strProductSuiteName;
                suite.Version = strThisSuiteVersion;
                if (bNewSuite == false)
                {
                    WriteLogString(string.Format("Adding Suite:\t\t\t {0}\t\t{1}", suite.Name, suite.Version));
                    manifest.Suites.Add(suite);
                }
                // Each configured app is checked with IsValidAppToInstall; apps that fail the
                // check are only logged and leave any existing product entry unchanged.
                foreach (tsActivationDataObjects.AccountingApp app in config.AccountingApps) {
                    if (config.IsValidAppToInstall(app)) {
                        WriteLogString(string.Format("App Installed:\t\t\t{0}", app.FullAppName));
                        
                        string strAccountingFolder = "";

						// get the Accounting folder for this workstation
						if (IsThisAWorkstationInstall()) 
						{	    strAccountingFolder = tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetWorkstationAccountingFolder();
						} 
						else 
						{					
							strAccountingFolder = tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetAccountingFolder();
						}

                        // The version info file is searched in the accounting folder, workstation
                        // or normal according to the registry check, and then in the shared
                        // folder. bFound records whether either file exists, and
                        // strVersionInfoFile keeps the last path tried.
                        bool bFound = false;
                        string strVersionInfoFile = System.IO.Path.Combine(strAccountingFolder, app.VersionInfoFile);
                        WriteLogString(string.Format("Searching for file: {0}", strVersionInfoFile));
                        if (File.Exists(strVersionInfoFile)) {
                            WriteLogString(string.Format("Found file: {0}", strVersionInfoFile));
                            bFound = true;
                        }
                        else {
                            WriteLogString(string.Format("File NOT found: {0}", strVersionInfoFile));
                            strVersionInfoFile = System.IO.Path.Combine(tsMsiActivationAccessor.tsMsiActivationAccessorClass.GetSharedFolder(), app.VersionInfoFile);
                            WriteLogString(string.Format("Searching for file: {0}", strVersionInfoFile));
                            if (File.Exists(strVersionInfoFile)) {
                                WriteLogString(string.Format("Found file: {0}", strVersionInfoFile));
                                bFound = true;
                            }
                            else {
                                WriteLogString(string.Format("File NOT found: {0}", strVersionInfoFile));
                            }
                        }
                        bool bNewProduct = true;
                        // check to see if the product is already in the manifest and if so, update it
                        Product product = suite.GetProduct(app.ScreenName);
                        if (product == null)
                        {
                            // As with suites, bNewProduct is false when no product was found,
                            // which marks the new Product for adding below.
                            bNewProduct = false;
                            product = new Product();
                        } else {
                            WriteLogString(string.Format("Found Product:\t\t\t {0}", app.ScreenName));
                        }
                        product.ProductName = app.ScreenName;
                        product.ProductDescription = app.FullAppName;
                        // Active starts false on every pass, so an existing product whose file is
                        // no longer found stays in the suite, marked inactive, with its earlier
                        // version strings unchanged.
                        product.Active = false;
                        if (bFound == true) 
                        {   
                            product.Active = true;   // we found the product on disk
                            
                            System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(strVersionInfoFile);
                            product.CurrentVersion = string.Format("{0}.{1}.{2}.{3}",fvi.FileMajorPart,fvi.FileMinorPart,fvi.FileBuildPart,fvi.FilePrivatePart);
                            
                            string strPatch = "";
                            string strRev = " Rev 1"; // by default, its the first revision

							// strPatch is always empty and the revision is always " Rev 1", so
							// suite version "9.2.0" (or "9.2") gives "9.2.0 Rev 1".
							product.Version = string.Format("{0}.{1}.{2}{3}{4}",verProductSuiteVersion.Major,verProductSuiteVersion.Minor,Math.Max(verProductSuiteVersion.Build, 0),strPatch,strRev);
                            WriteLogString(string.Format("File: {0}\t\t\tVersion Info: {1}", strVersionInfoFile, fvi.FileVersion));
                            // Only products whose version file was found are added, so a new app
                            // with no file on disk leaves no entry in the manifest.
                            if (bNewProduct == false)
                            {
                                WriteLogString(string.Format("Adding product to suite:\t\t\t {0}", product.ProductName));
                                suite.Products.Add(product);
                            }

                        }
                    }
                    else {
                        WriteLogString(string.Format("App NOT Installed:\t\t\t{0}", app.FullAppName));
                    }
                }

			WriteLogString("Saving product manifest");
                // The manifest is saved once, after all apps are processed, so an exception at any
                // earlier point leaves the manifest file unsaved.
                manifest.Save();
            }
            catch (Exception ex)
            {
                WriteLogString(string.Format("Exception thrown in WriteProductManifestInfo: {0}", ex.Message));
                bRetVal = false;
            }

            return bRetVal;
        }

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	

        /// <summary>
        /// Reads the suite name, version and the two special-build values from the installer
        /// context and rewrites the manifest. The boolean result is not checked, so a failed write
        /// shows only in the log. Exceptions are logged, and base.Commit runs in finally, so the
        /// commit continues either way.
        /// </summary>
        public override void Commit(IDictionary savedState)
        {
            try
            {
                TraceContextParameters();
                string strProductSuiteName = Context.Parameters["productSuiteName"];
                string strProductSuiteVersion = Context.Parameters["productVersion"];
                string strAlphaVersion = Context.Parameters["alphaVersionfromCommitAction"];
                string strDescription = Context.Parameters["descriptionfromCommitAction"];
                bool bSetActive = Convert.ToBoolean(Context.Parameters["SetActive"]);

                WriteProductManifestInfo(strProductSuiteName, strProductSuiteVersion, strAlphaVersion, strDescription);
            }
            catch (Exception ex)
            {
                WriteLogString(string.Format("Exception thrown in Commit: {0}", ex.Message));
            }
            finally {
    		    base.Commit(savedState);
            }
	    }

        /// <summary>
        /// Uses the same context keys and the same write as Commit, so the manifest is refreshed
        /// from whichever product files are present when it runs, and products whose files are gone
        /// are marked inactive. base.Uninstall runs in finally whatever happens.
        /// </summary>
        public override void  Uninstall(IDictionary savedState)
        {
            try
            {
                TraceContextParameters();
                string strProductSuiteName = Context.Parameters["productSuiteName"];
                string strProductSuiteVersion = Context.Parameters["productVersion"];
                string strAlphaVersion = Context.Parameters["alphaVersionfromCommitAction"];
                string strDescription = Context.Parameters["descriptionfromCommitAction"];
                bool bSetActive = Convert.ToBoolean(Context.Parameters["SetActive"]);

                WriteProductManifestInfo(strProductSuiteName, strProductSuiteVersion, strAlphaVersion, strDescription);
            }
            catch (Exception ex)
            {
                WriteLogString(string.Format("Exception thrown in Uninstall: {0}", ex.Message));
            }
            finally {
                base.Uninstall(savedState);
            }
	}

    }
}
