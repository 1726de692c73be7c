using System;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using tsActivationDataObjects;

namespace Sage.Services
{
	/*
	 * =========================================================================================
	 * The Demo Product line uses the Timberline Shared directory to write a file
	 * containing product information for each suite installed for all Demo Products.
	 * Since the ProductManifest class cannot be customized (it is not a 'Sage' class),
	 * we decided to create this MiscProductsInstaller to handle 'no-brand' or 'generic' 
	 * Products.
	 * The Demo Products should use this class themselves and not use ProductManifest.
	 *	ProductManifest was NOT designed with demo products in mind and throws events
	 * that the product isnt prepared to handle
	 */
	[System.ComponentModel.RunInstaller(true)]
	public class MiscProductsInstaller : Installer
	{
		// Class Variables
		System.ComponentModel.Container components = null;
		/// <summary>
		/// Path of the log file in the user's TEMP folder; set on first use by InitStreamWriter.
		/// </summary>
		string _strLogFile;
		/// <summary>
		/// Open only for the length of one WriteLogString call; it is closed and set back to null
		/// after every message.
		/// </summary>
		System.IO.StreamWriter _LogFileStream;

		//*****************************************
		// METHODS
		//*****************************************
		#region Constructor / Destructor
		public MiscProductsInstaller()
		{
			// Creates the component container that Dispose releases.
			InitializeComponent();
		}
		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// Managed members are released only on an explicit Dispose, never from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion Constructor

		#region Public Methods
		/// <summary>
		/// Opens the log file for writing only when no writer is open: it creates the file when it
		/// is missing and appends to it otherwise, so earlier runs stay in the log. If TEMP is
		/// unset, Path.Combine throws and the caller's catch handles it.
		/// </summary>
		private void InitStreamWriter()
		{
			if( this._LogFileStream == null )
			{
				string strTempDir = Environment.GetEnvironmentVariable("TEMP");
				this._strLogFile = System.IO.Path.Combine(strTempDir, @"Timberline Product Manifest Writer.log");
				if( !File.Exists( this._strLogFile ) )
				{
					this._LogFileStream = File.CreateText(this._strLogFile);
				}
				else
				{
					this._LogFileStream = File.AppendText(this._strLogFile);
				}
			}
		}

		/// <summary>
		/// Logging must never stop the install. Any failure goes only to Trace, and the finally
		/// block flushes, closes and clears the writer even after an error. This means each message
		/// reopens the file, so calling this in a loop costs one file open per line.
		/// </summary>
		private void WriteLogString( string strMessage )
		{
			try
			{
				InitStreamWriter();
                // The message goes to Trace first, so it still appears when the file cannot be
                // written.
                System.Diagnostics.Trace.WriteLine(strMessage);
				this._LogFileStream.WriteLine( strMessage );
			}
			catch(Exception e)
			{
				Trace.WriteLine(string.Format("MiscProductsInstaller.WriteLogString exception:\n{0}\n{1}", e.Message, e.StackTrace));
			}
			finally
			{
				if( this._LogFileStream != null )
				{
					this._LogFileStream.Flush();
					this._LogFileStream.Close();
					this._LogFileStream = null;
				}
			}
		}

		/// <summary>
		/// Logs every installer context parameter, one line each, so each run records the arguments
		/// it was given.
		/// </summary>
		private void TraceContextParameters()
		{
			try
			{
				WriteLogString("****Context Parameters for MiscProductsInstaller:");
				foreach(System.Collections.DictionaryEntry de in Context.Parameters)
				{
					WriteLogString(string.Format("Key: {0} Value: {1}", de.Key, de.Value));
				}
			}
			catch(Exception e)
			{
				WriteLogString(string.Format("Exception when writing Context Parameters: {0}", e.Message));
			}
		}

        /// <summary>
        /// Picks the accounting folder from HKLM\SOFTWARE\Solvinor\General. If WSInstallMode is
        /// present, it uses "Workstation Directory". If not, it uses "Workstation System Directory"
        /// and falls back to "System Directory". Returns an empty string when the key or value is
        /// missing or reading it throws.
        /// </summary>
        public string GetAccountingFolder()
        {
			Trace.WriteLine("=> Sage.Services.MiscProductsInstaller.GetAccountingFolder()");
			string accountingFolder = string.Empty;
			try
			{
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Solvinor\\General");
				if(regKey != null)
				{
					//check to see if its a Standalone install
					// If this key doesnt exist, it's a workstation , so Go find the app files
					object regValue = null;
                    // Only whether the value is present counts here; its content is never read.
                    regValue = regKey.GetValue("WSInstallMode");
					if(regValue != null)
					{
						//Standalone - use "Workstation Directory"
                        regValue = regKey.GetValue("Workstation Directory"); 
						if(regValue != null)
						{
							WriteLogString("Retrieving the Accounting folder from the Workstation Directory registry key.");
							accountingFolder = regValue.ToString();
						}
					}
					else
					{
						//workstation - use "Workstation System Directory"
                        regValue = regKey.GetValue("Workstation System Directory");
						// When this value is absent, the "System Directory" value is tried as a
						// fallback.
						if(regValue == null)
						{
							// Workstation System key Not found
							// must not be a workstation-- try for standalone install
                            regValue = regKey.GetValue("System Directory");
							if(regValue != null)
							{
								WriteLogString("Retrieving the Accounting folder from the System Directory registry key.");
								accountingFolder = regValue.ToString();
							}
						}
						else // found the workstation install folder
						{	
							WriteLogString("Retrieving the Accounting folder from the Workstation System Directory registry key.");
							accountingFolder = regValue.ToString();
						}
					}
				}

			}
			catch(Exception e)
			{
				WriteLogString(string.Format("Exception in GetAccountingFolder: {0}\n{1}", e.Message, e.StackTrace));
			}
            Trace.WriteLine("<= Sage.Services.MiscProductsInstaller.GetAccountingFolder()");
            return accountingFolder;
        }

		/// <summary>
		/// Returns the InstallationPath value from the same key, or an empty string when it is
		/// missing or unreadable. An empty result is logged but not treated as an error.
		/// </summary>
		public string GetEstimatingFolder()
		{
			Trace.WriteLine("=> MiscProductsInstaller.GetEstimatingFolder()");
			string estimatingFolder = String.Empty;
			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Solvinor\\General");
				if(regKey != null)
				{
                    // Use the common registry location and key
					object regValue = regKey.GetValue("InstallationPath");
					if(regValue != null)
					{
						estimatingFolder = regValue.ToString();
					}
				}
			}
			catch(Exception e)
			{
				WriteLogString(string.Format("Exception in GetEstimatingFolder: {0}\n{1}", e.Message, e.StackTrace));
			}

			// The string is never null here, so comparing to String.Empty covers both cases named
			// in the log message.
			if(String.Empty == estimatingFolder)
			{
				WriteLogString("estimatingFolder is empty or null");
			}

			Trace.WriteLine("<= MiscProductsInstaller.GetEstimatingFolder()");
			return estimatingFolder;
		}

		/// <summary>
		/// Gets the shared directory folder, from the registry.
		/// </summary>
		/// <example>C:\Timberline Office\Shared System\Sptprog</example> 
		/// <returns></returns>
		public String GetSharedFolder()
		{
			// A missing "Shared Directory" value makes GetValue return null, so ToString throws;
			// the catch then logs it and an empty string is returned.
			String sharedFolder = String.Empty;

			try
			{
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Solvinor\\General");
				if (regKey != null) 
				{
					sharedFolder = regKey.GetValue("Shared Directory").ToString();
				}
			} 
			catch(Exception e) 
			{
				WriteLogString(string.Format("Exception in GetSharedFolder: {0}", e.Message));
			}

			return sharedFolder;
		}

		/// <summary>
		/// Writes the product manifest information to the Sage Shared directory
		/// </summary>
		/// <param name="strXmlFile">
		/// This XML file contains information about the various suites and products
		/// that this XML file represents. It MUST conform to the ProductManifest schema
		/// </param>
		/// <param name="strProductSuiteName">
		/// The name of the Product Suite to which these Products should be grouped.
		/// This helps the Timberline support Desk couple a Product Suite name with a version
		/// </param>
		/// <param name="strProductSuiteVersion">
		/// The Version of the Suite in the format of Major.Minor.Build (Build is pseudo BuildRevision for now)
		/// NOT Major.Minor.Build.Revision
		/// </param>
		/// <returns></returns>
		public bool WriteProductManifestInfo(string strXmlFile, string strProductSuiteName, string strProductSuiteVersion, string strAlphaVersion, string strDescription)
		{
			// Returns false when any step throws, including when the XML cannot be read, the
			// version string cannot be parsed or the save fails. No partial manifest is saved when
			// a step before Save fails.
			Trace.WriteLine("=> Sage.Services.MiscProductsInstaller.WriteProductManifestInfo()");
			bool success = true;

			try
			{
				//Read the xml into a class, so it can be manipulated and validated.
				//Parameter strXmlFile will be similar to "KidsMentorProducts.xml"
				strXmlFile = System.IO.Path.Combine(GetSharedFolder(), strXmlFile);
				WriteLogString(string.Format("strXmlFile='{0}'", strXmlFile));

				// Deserialize the MiscProductsInfo.xml file into an object.
				tsActivationDataObjects.MiscProductInfo miscProdInfo = tsActivationDataObjects.MiscProductInfo.DeSerialize(strXmlFile);
				WriteLogString(string.Format("miscProdInfo={0}", miscProdInfo.ToString()));

				// Open the product manifest file so we can append the values we extracted
				// from the Kids Mentor Products.xml file
				ProductManifest manifest = new ProductManifest(true);
				WriteLogString(string.Format("manifest={0}", manifest.ToString()));

				// new Version needs at least Major.Minor and throws on bad input. For example,
				// "9.2.0" gives strVer "9.2", and the full value is reused below for
				// product.Version.
				Version ver = new Version(strProductSuiteVersion);
				// The name is different from the RegistryKey value which ends with ".<BuildNumber>", we're just matching
				// up to provide the most common comparison possible
				// This could cause issues if 2 sets of different build numbers and the same Major.Minor version were installed
				string strVer = string.Format("{0}.{1}", ver.Major, ver.Minor);
				WriteLogString(string.Format("Product Suite Name: {0}", strProductSuiteName));
				WriteLogString(string.Format("Product Suite Version: {0}", strVer));
				// Create a Suite with this version
				bool bSuiteFound = true;
				//	The Shared folder may already be populated with these Suite & Product Names, just check version here
				Suite suite = manifest.GetSuite(strProductSuiteName, strVer);
				// A new suite takes the two special values only when they are not both "NotUsed".
				if(null == suite) // if 'null', lets go ahead and create it
				{
					bSuiteFound = false;
					suite = new Suite();
                    WriteLogString("checking the two special-build parameters to see if we need to write them to the manifest.");
                    if ((strAlphaVersion == "NotUsed") && (strDescription == "NotUsed"))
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
					// An existing suite keeps its values when they already match or are both
					// empty. Otherwise the "NotUsed" pair clears them, and any other pair replaces
					// them.
					WriteLogString(string.Format("Found Suite:\t\t\t {0}\t\t{1}", suite.Name, suite.Version));
                    // This may erase an existing AlphaVersion or Description

                    if (((suite.AlphaVersion == strAlphaVersion) && (suite.Description == strDescription)))
                    {
                        WriteLogString("Suite alpha version and description are the same.");
                    }
                    else if (((suite.AlphaVersion == "") && (suite.Description == "")))
                    {
                        WriteLogString("Suite alpha version and description are empty.");
                    }
                    else if ((strAlphaVersion == "NotUsed") && (strDescription == "NotUsed"))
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
				// Always overwrite the suite strings with the strings passed in
				// There is no reason to allow product teams to change values
				suite.Name = strProductSuiteName;
				// Suites are matched on Major.Minor alone, so builds that differ only below Minor
				// share one suite entry.
				suite.Version = strVer;
				// If it's not found, i must not exist so go ahead and add it
				if(!bSuiteFound) 
				{
					WriteLogString(string.Format("Adding Suite:\t\t\t {0}\t\t{1}", suite.Name, suite.Version));
					// The suite is added to the manifest only once, even if it ends up with no
					// products.
					manifest.Suites.Add(suite);
				}

				// for each keysproduct avail add them to teh suite
				bool bFileFound;
				string strMiscProductFile = string.Empty;
				Product product;
				bool bProductFound;

				// What if there are 2 or more products with the same ProductName?
				// For Sage Driver we used ProductName = Sage Driver"??? Seems like trouble for us when we 'get' a product
				// Should we use ProductDescription for updating the Product, since for Driver we have
				//	• ProductName = Sage Driver
				//	• ProductDescription = Filter Translator Utility
				//
				foreach(tsActivationDataObjects.FeatureMiscProduct prod in miscProdInfo.FeatureMiscProducts)
				{
					WriteLogString(string.Format("Checking Product Name:\t\t\t{0}", prod.ProductName));
					// Add the product version information
					// open the file
					bFileFound = false;
					// The version file is looked for first as given, then under the accounting,
					// estimating and shared folders in that order; the first hit wins. If
					// VersionInfoFile is already rooted, Path.Combine returns it unchanged.
					strMiscProductFile = prod.VersionInfoFile;
					WriteLogString(string.Format("Searching for file: {0}", strMiscProductFile));
					if(File.Exists(strMiscProductFile))
					{
						WriteLogString(string.Format("Found file: {0}", strMiscProductFile));
						bFileFound = true;
					}
					else
					{
						WriteLogString(string.Format("File NOT found: {0}", strMiscProductFile));
					}

                    if (!bFileFound)
                    {
                        // The folder getters read the registry again on every product and attempt.
                        // An empty folder turns the path into a lookup relative to the working
                        // directory.
                        strMiscProductFile = Path.Combine(GetAccountingFolder(), prod.VersionInfoFile);
                        WriteLogString(string.Format("Searching for file: {0}", strMiscProductFile));
                        if (File.Exists(strMiscProductFile))
                        {
                            WriteLogString(string.Format("Found file: {0}", strMiscProductFile));
                            bFileFound = true;
                        }
                        else
                        {
                            WriteLogString(string.Format("File NOT found: {0}", strMiscProductFile));
                        }
                    }

					if(!bFileFound)
					{
						strMiscProductFile = Path.Combine(GetEstimatingFolder(), prod.VersionInfoFile);
						WriteLogString(string.Format("Searching for file: {0}", strMiscProductFile));
						if(File.Exists(strMiscProductFile))
						{
							WriteLogString(string.Format("Found file: {0}", strMiscProductFile));
							bFileFound = true;
						}
						else
						{
							WriteLogString(string.Format("File NOT found: {0}", strMiscProductFile));
						}
					}

					if(!bFileFound)
					{
						strMiscProductFile = Path.Combine(GetSharedFolder(), prod.VersionInfoFile);
						WriteLogString(string.Format("Searching for file: {0}", strMiscProductFile));
						if(File.Exists(strMiscProductFile))
						{
							WriteLogString(string.Format("Found file: {0}", strMiscProductFile));
							bFileFound = true;
						}
						else
						{
							WriteLogString(string.Format("File NOT found: {0}", strMiscProductFile));
						}
					}
					
					// Products are matched by ProductName, so two entries with the same name
					// update one product.
					bProductFound = true;
					product = suite.GetProduct(prod.ProductName);
					if(null == product) // None found. i should check if its null
					{
						bProductFound = false;
						product = new Product();
					}
					else
					{
						WriteLogString(string.Format("Found Product:\t\t\t {0}", prod.ProductName));
					}
					// always update the product name
					product.ProductName = prod.ProductName;
					product.ProductDescription = prod.ProductDescription;

					// Always update the active status and Leave Active Settings
					product.Active = false;
					// When no version file is found, the product is active only if
					// LeaveActiveOnUninstall is set.
					if (prod.LeaveActiveOnUninstall) product.Active = true;


					// update the version info
					if(bFileFound)
					{
						// If the file was found, this product is installed, so set it to active.
						// I have found scenarios where FilterTranslator could be uninstalled, but the file remains
						//	because it is being used by Sage.Driver, and setting Active = false messes up Demo7
						product.Active = true;

						// CurrentVersion is built from the file's numeric version parts, not from
						// the FileVersion string that is logged below.
						FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(strMiscProductFile);
						product.CurrentVersion = string.Format("{0}.{1}.{2}.{3}", fileInfo.FileMajorPart,
							fileInfo.FileMinorPart, fileInfo.FileBuildPart, fileInfo.FilePrivatePart);

						string strFeaturePackRevision = "";
						string strPackRevision = " Rev 1";
						// With suite version 9.2.0 (or 9.2) this gives "9.2.0 Rev 1".
						product.Version = string.Format("{0}.{1}.{2}{3}{4}", ver.Major, ver.Minor, Math.Max(ver.Build, 0), strFeaturePackRevision, strPackRevision);

						WriteLogString(string.Format("File: {0}\t\t\tVersion Info: {1}", strMiscProductFile, fileInfo.FileVersion));

						// If the product suite from the xml file does not already have the product
						// add it
						if(!bProductFound)
						{
							WriteLogString(string.Format("Adding product to suite:\t\t\t {0}", product.ProductName));
							// A new product is added only when its file was found. An existing
							// product is updated either way, so its Active flag can drop to false
							// on uninstall.
							suite.Products.Add(product);
						}
					}
				}

				// Save the new suite information to the manifest file.
				WriteLogString("Saving product manifest");
				// The manifest is saved even when no product files were found, so suite-level
				// changes are always written.
				manifest.Save();
			}
			catch(System.Exception e)
			{
				WriteLogString(
					string.Format("Exception thrown in MiscProductsInstaller.WriteProductManifestInfo(): {0}\r\n{1}", 
					e.Message, e.StackTrace));
				success = false;
			}
			return success;
		}

		#endregion Public Methods

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Writes product information to the application manifest file when the install is committed.
		/// </summary>
		/// <param name="savedState"></param>
		public override void Commit(System.Collections.IDictionary savedState)
		{
			try
			{
				TraceContextParameters();
				// If MiscProductsXmlFile is missing, Path.Combine throws on null, and the catch
				// only logs it so the commit still goes on.
				string strMiscProductsXml = Context.Parameters["MiscProductsXmlFile"];
				// This combine is already done once here, and WriteProductManifestInfo combines
				// again with the shared folder. If the shared folder is rooted, that second
				// combine leaves the path unchanged.
				strMiscProductsXml = Path.Combine(GetSharedFolder(), strMiscProductsXml);
				string strProductSuiteName = Context.Parameters["productSuiteName"];
				string strProductSuiteVersion = Context.Parameters["productVersion"];

                //We need to look at the values of the parameters during an Install or UnInstall.
                //If there are values in the parameters, this must indicate that the top level build file 
                //determined that we will be passing the Commit or UnInstall the alphaVersion and description
                //to the manifest.
                //We retrieve them here and then use them in the WriteProductManifestInfo method.
                string alphaVersion = Context.Parameters["commitalphaVersion"];
                string description = Context.Parameters["commitdescription"];

				// Convert.ToBoolean gives false for a missing parameter and throws on text that is
				// not a boolean; bSetActive is not passed on.
				bool bSetActive = Convert.ToBoolean(Context.Parameters["SetActive"]);

				WriteProductManifestInfo(strMiscProductsXml, strProductSuiteName, strProductSuiteVersion,alphaVersion,description);

			}
			catch(Exception e)
			{
				WriteLogString(string.Format("Exception thrown in Commit: {0}", e.Message));
			}
			finally
			{
				// Runs the base commit even when writing the manifest failed, so a manifest error
				// never rolls back the install.
				base.Commit(savedState);
			}

		}

		/// <summary>
		/// Completely Overrides the Uninstall method of the base to first write product information to the
		/// application manifest file.
		/// </summary>
		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			try
			{
				TraceContextParameters();

				// Uninstall refreshes the manifest in the same way as Commit, using the same
				// parameter names.
				string strMiscProductsXml = Context.Parameters["MiscProductsXmlFile"];
				strMiscProductsXml = Path.Combine(GetSharedFolder(), strMiscProductsXml);
				string strProductSuiteName = Context.Parameters["productSuiteName"];
				string strProductSuiteVersion = Context.Parameters["productVersion"];
                //We need to look at the values of the parameters during an Install or UnInstall.
                //If there are values in the parameters, this must indicate that the top level build file 
                //determined that we will be passing the Commit or UnInstall the alphaVersion and description
                //to the manifest.
                //We retrieve them here and then use them in the WriteProductManifestInfo method.
                string alphaVersion = Context.Parameters["commitalphaVersion"];
                string description = Context.Parameters["commitdescription"];

				Convert.ToBoolean(Context.Parameters["SetActive"]); //Doesn't appear to be used.

				WriteProductManifestInfo(strMiscProductsXml, strProductSuiteName, strProductSuiteVersion, alphaVersion, description);
			}
			catch( Exception e)
			{
				WriteLogString(string.Format("Exception thrown in Uninstall: {0}", e.Message));
			}
			finally
			{
				// The base uninstall always runs, whether or not the manifest update succeeded.
				base.Uninstall(savedState);
			}
		}

		#endregion Overrides
	}
}
