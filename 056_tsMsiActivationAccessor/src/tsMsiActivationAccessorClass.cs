using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using WindowsInstaller;
using tsActivationDataObjects;
using TsMsiApiAssembly; 

namespace tsMsiActivationAccessor
{
	/// <summary>
	/// Main class.
	/// </summary>
	public class tsMsiActivationAccessorClass
	{
		// value type for CoCreateInstance()
		[Flags] private enum CLSCTX : uint
		{
			/// <summary>
			/// Values follow the COM CLSCTX flags; only the in-process server flag is used below.
			/// </summary>
			CLSCTX_INPROC_SERVER            = 0x1,
			CLSCTX_INPROC_HANDLER           = 0x2,

			CLSCTX_LOCAL_SERVER             = 0x4,
			CLSCTX_INPROC_SERVER16          = 0x8,

			CLSCTX_REMOTE_SERVER            = 0x10,
			CLSCTX_INPROC_HANDLER16         = 0x20,

			CLSCTX_RESERVED1                = 0x40,
			CLSCTX_RESERVED2                = 0x80,
			CLSCTX_RESERVED3                = 0x100,
			CLSCTX_RESERVED4                = 0x200,
			CLSCTX_NO_CODE_DOWNLOAD         = 0x400,
			CLSCTX_RESERVED5                = 0x800,
			CLSCTX_NO_CUSTOM_MARSHAL        = 0x1000,
			CLSCTX_ENABLE_CODE_DOWNLOAD     = 0x2000,
			CLSCTX_NO_FAILURE_LOG           = 0x4000,
			CLSCTX_DISABLE_AAA              = 0x8000,
			CLSCTX_ENABLE_AAA               = 0x10000,
			CLSCTX_FROM_DEFAULT_CONTEXT     = 0x20000,

			CLSCTX_INPROC = CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER,
			CLSCTX_SERVER = CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER | CLSCTX_REMOTE_SERVER,
			CLSCTX_ALL = CLSCTX_SERVER | CLSCTX_INPROC_HANDLER
		}

		// this class is generic - COM programmers will use QueryInterface to obtain any other required interface
		[DllImport("ole32.dll", EntryPoint="CoCreateInstance", ExactSpelling=true, PreserveSig=false)]
		[return : MarshalAs(UnmanagedType.Interface)]
		static private extern Object CoCreateInstance
		(
			[In] [MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, 
			[MarshalAs(UnmanagedType.IUnknown)] Object pUnkOuter,
			CLSCTX dwClsContext, 
			[In] [MarshalAs(UnmanagedType.LPStruct)] Guid riid
		);

		// class ID for COM CoCreateInstance()
		static private readonly string PROGID_WINDOWSINSTALLER = "{000C1090-0000-0000-C000-000000000046}";

		// query to get activation info
		static private readonly string FEATURE_ACTIVATION_QUERY = 
			"SELECT FeatureActivation.Feature_," +
			"FeatureActivation.ApplAbbr," +
			"FeatureActivation.VersionInfoFile," +
			"FeatureActivation.Attributes," +
			"FeatureActivation.HardCodedNumUses," + 
			"Feature.Title,"+
			"Feature.Display "+			
			"FROM FeatureActivation,Feature "+
			"WHERE Feature.Feature=FeatureActivation.Feature_"+
			" ORDER BY Feature.Display"; //feature display is used here for display order

		/// <summary>
		/// Run once per feature row, with the feature id bound to the single parameter.
		/// </summary>
		static private readonly string FEATURE_REQUIREMENTS_QUERY = 
			"SELECT FeatureRequirements.RequiredFeature " +
			"FROM FeatureRequirements " +
			"WHERE FeatureRequirements.Feature_=?"; //feature id is passed as a parameter

		// one dependency on the syncxfsact component!
		static private readonly string CALDELIX_CURRENT_VERSION = @"SOFTWARE\Solvinor\OfficeInstalls\Accounting";
		static private readonly string CALDELIX_SPECIFIC_VERSION = @"SOFTWARE\Solvinor\OfficeInstalls\Accounting\{0}";

		static private readonly string CURRENT_VERSION = "CurrentVersion";
		static private readonly string PRODUCT_CODE = "ProductCode";

		// left-to-right position of fields in the FEATURE_ACTIVATION_QUERY result set
		static private readonly int FIELD_FEATUREID = 1;
		static private readonly int FIELD_ABBRNAME = 2;
		static private readonly int FIELD_VERSIONINFOFILE = 3;
		static private readonly int FIELD_FEATUREATTRIBS = 4;
		static private readonly int FIELD_HARDCODEDNUMUSES = 5;
		static private readonly int FIELD_FEATURETITLE = 6;
		static private readonly int FIELD_DISPLAYORDER = 7;

		// left-to-right position of fields in the FEATURE_REQUIREMENTS_QUERY result set
		static private readonly int FIELD_REQ_FEATURE = 1;

		// relational values to feature activation attributes bitmask
		static private readonly int ATTRIB_ALWAYSINSTALL = 1;
		static private readonly int ATTRIB_VISIBLE = 2;
		static private readonly int ATTRIB_ACTCODE = 4;
		static private readonly int ATTRIB_ACTUSES = 8;
		static private readonly int ATTRIB_COMBINEREQS = 16;
		static private readonly int ATTRIB_PREACTIVATED = 32;

		//=====================================================================
		static private void LogMe(string msg, StreamWriter logstream) {
			Trace.WriteLine(msg);
			if (null != logstream) {
				logstream.WriteLine(msg);
			}
		}

		/// <summary>
		/// accesses Features table
		/// </summary>
		//=====================================================================
		static public bool BuildActivationInfoFromMsiDatabase(
			string strRegistrationName,
			string strClientNumber,
			string strMsiFileName, 
			Configuration config, 
			bool bReadScreenFile, 
			bool bVisibleIfNotFound,
			StreamWriter logFileWriter
		)
		{
			bool returnBool = true;
			View actView = null;
			View reqView = null;
			try 
			{
				Trace.WriteLine("=> tsMsiActivationAccessor.BuildActivationInfoFromMsiDatabase()");
				// set the config object with the zip src
				config.RegistrationName = strRegistrationName;
				config.ClientNumber = strClientNumber;
				
				// create a Windows Installer object and open the database
				Guid clsid = new Guid(PROGID_WINDOWSINSTALLER);
				Guid iid = new Guid(PROGID_WINDOWSINSTALLER);
				Installer installer;
				try { installer = (Installer)CoCreateInstance(clsid, null, CLSCTX.CLSCTX_INPROC_SERVER, iid); }
				catch (DllNotFoundException) { installer = (Installer)Activator.CreateInstance(typeof(Installer)); } // no ole32 (Mono): the automation class itself
				Database db = installer.OpenDatabase(strMsiFileName, 0);						

				// open a view to retrieve activation info about each feature
				actView = db.OpenView(FEATURE_ACTIVATION_QUERY);
				actView.Execute(null);
				Record accRecord = actView.Fetch();
				while (null != accRecord)
				{
					// create activation info object
					AccountingApp accApp = new AccountingApp();

					// retrieve and log screen name
					accApp.ScreenName = accRecord.get_StringData(FIELD_FEATUREID);
					Trace.WriteLine(string.Format("ScreenName = {0}", accApp.ScreenName));

					// retrieve and log abbr name
					accApp.AbbrAppName = accRecord.get_StringData(FIELD_ABBRNAME);
					Trace.WriteLine(string.Format("AbbrAppName = {0}", accApp.AbbrAppName));

					// retrieve and log version info file
					accApp.VersionInfoFile = accRecord.get_StringData(FIELD_VERSIONINFOFILE);
					Trace.WriteLine(string.Format("VersionInfoFile = {0}", accApp.VersionInfoFile));

					// retrieve and log full name
					accApp.FullAppName = accRecord.get_StringData(FIELD_FEATURETITLE);
					Trace.WriteLine(string.Format("FullAppName = {0}", accApp.FullAppName));

					// retrieve and log display order
					accApp.DisplayOrder = accRecord.get_IntegerData(FIELD_DISPLAYORDER);
					Trace.WriteLine(string.Format("DisplayOrder = {0}", accApp.DisplayOrder));

					// retrieve and log overridden num uses
					accApp.OverrideNumUses = accRecord.get_StringData(FIELD_HARDCODEDNUMUSES);
					Trace.WriteLine(string.Format("OverrideNumUses = {0}", accApp.OverrideNumUses));
					
					// parse feature activation attributes
					int attributesField = accRecord.get_IntegerData(FIELD_FEATUREATTRIBS);
					
					// parse Always Install attribute
					accApp.AlwaysInstall = ((ATTRIB_ALWAYSINSTALL & attributesField) == 0)?0:1;
					Trace.WriteLine(string.Format("AlwaysInstall = {0}", accApp.AlwaysInstall));
					// parse Visible attribute
					accApp.Visible = ((ATTRIB_VISIBLE & attributesField) == 0)?0:1;
					Trace.WriteLine(string.Format("Visible = {0}", accApp.Visible));
					// parse Enable Activation Code attribute
					accApp.EnableActivationCode = ((ATTRIB_ACTCODE & attributesField) == 0)?0:1;
					Trace.WriteLine(string.Format("EnableActivationCode = {0}", accApp.EnableActivationCode));
					// parse Enable Uses attribute
					accApp.EnableUses = ((ATTRIB_ACTUSES & attributesField) == 0)?0:1;
					Trace.WriteLine(string.Format("EnableUses = {0}", accApp.EnableUses));
					// parse Combine Requirements attribute
					accApp.CombineFeatureRequirementsMethod = ((ATTRIB_COMBINEREQS & attributesField) == 0)?0:1;
					Trace.WriteLine(string.Format("CombineFeatureRequirementsMethod = {0}", accApp.CombineFeatureRequirementsMethod));
					// parse Pre-Activated attribute
					accApp.PreActivated = ((ATTRIB_PREACTIVATED & attributesField) == 0)?0:1;	
					Trace.WriteLine(string.Format("PreActivated = {0}", accApp.PreActivated));

					// We need to pre-activate Order Desk LITE automatically.
					if ("OD" == accApp.AbbrAppName) 
					{
						// very important that we prelicense OD since that is what
						// tells the install to register the msi
						accApp.PreActivated = 1;
					}

					// read the screen files if option is on
					if (bReadScreenFile && 1 == accApp.Visible) 
					{
						SetAccAppInfoFromScreenFile(accApp, bVisibleIfNotFound);
					}
					
					// open a sub-view to retrieve info about the feature's requirements
					string reqString = FEATURE_REQUIREMENTS_QUERY;
					Trace.WriteLine(string.Format("FeatureRequirementsQuery = {0}", reqString));
					// A new requirements view is opened for each feature, so the finally block
					// closes only the last one.
					reqView = db.OpenView(reqString);
					Record reqParams = installer.CreateRecord(1);
					reqParams.set_StringData(1, accApp.ScreenName);
					reqView.Execute(reqParams);
					Record reqRecord = reqView.Fetch();
					while (null != reqRecord)
					{
						// Create the feature requirement
						FeatureRequirement features = new FeatureRequirement();
						// Get the required screen name
						features.ScreenName = reqRecord.get_StringData(FIELD_REQ_FEATURE);
						accApp.FeatureRequirements.Add(features);
						reqRecord = reqView.Fetch();
					}

					// update the serialization class
					config.AccountingApps.Add(accApp);
					accRecord = actView.Fetch();
				}
				
			} 
			catch(Exception ex) 
			{
				string msg = string.Format("exception in BuildActivationInfoFromMsiDatabase():\n   {0}\n   {1}", ex.Message, ex.StackTrace);
				LogMe(msg, logFileWriter);
				returnBool = false;
			}
			finally 
			{
				if (null != actView) 
				{
					actView.Close();
				}
				if (null != reqView) 
				{
					reqView.Close();
				}
			}
			Trace.WriteLine("<= tsMsiActivationAccessor.BuildActivationInfoFromMsiDatabase()");
			return returnBool;
		}

		/// <summary>
		/// calls other one
		/// </summary>
		//=====================================================================
		static public bool BuildActivationInfoFromMsiDatabase(
			string strRegistrationName,
			string strClientNumber,
			string strMsiFileName, 
			string strXmlFileName, 
			bool bReadScreenFile, 
			bool bVisibleIfNotFound,
			StreamWriter logFileWriter
		)
		{
			bool returnBool = true;
			// The XML is written even when the build returned false, so a partial configuration
			// can still be saved.
			Configuration config = new Configuration();
			try 
			{
				Trace.WriteLine("=> tsMsiActivationAccessor.BuildActivationInfoFromMsiDatabase() -> Create XML File");
				returnBool = BuildActivationInfoFromMsiDatabase(
					strRegistrationName,
					strClientNumber,
					strMsiFileName,
					config, 
					bReadScreenFile, 
					bVisibleIfNotFound,
					logFileWriter
				);
				config.Serialize(strXmlFileName);
			} 
			catch(Exception ex) 
			{
				string msg = string.Format("exception in BuildActivationInfoFromMsiDatabase():\n   {0}\n   {1}", ex.Message, ex.StackTrace);
				LogMe(msg, logFileWriter);
				returnBool = false;
			}
			Trace.WriteLine("<= tsMsiActivationAccessor.BuildActivationInfoFromMsiDatabase() <- Create XML File");
			return returnBool;
		}

		/// <summary>
		/// modifies the accApp object argument causing it to be activated 
		/// and/or preLicensed if there is a screen file and it is in Upgrade
		/// mode
		/// </summary>
		//=====================================================================
		static public void SetAccAppInfoFromScreenFile(AccountingApp accApp,bool bVisibleIfNotFound) 
		{
			ScreenReader screenReader = new ScreenReader();
			// Without an existing installation nothing is changed, so the feature keeps its MSI
			// values.
			if (screenReader.IsUpgradeMode) 
			{
				Trace.WriteLine(string.Format("ScreenName={0}", accApp.ScreenName));
				Trace.WriteLine("IsUpgradeMode=true");
				screenReader.Initialize(accApp.ScreenName);
				Trace.WriteLine("After scrReader.Initialize");
				accApp.ActivationCode = screenReader.ActivationCode;
				Trace.WriteLine(string.Format("ActivationCode={0}", accApp.ActivationCode));
				accApp.NumUses = screenReader.NumUses;
				// handle the estimating compatibility case where blank num uses screen file
				// is expected to be blank?
				if (0 == accApp.EnableUses && string.Empty != accApp.OverrideNumUses) 
				{
					accApp.NumUses = "";
				}
				Trace.WriteLine(string.Format("NumUses={0}", accApp.NumUses));
				// An empty code means no screen file was found, the file could not be read, or it
				// was too short; visibility then follows bVisibleIfNotFound.
				if (string.Empty == screenReader.ActivationCode) 
				{
					Trace.WriteLine("Did not find act code");
					// mainly for priority conversion, if screen file found, we
					// have to show it, if not found just obey VisibleIfNotFound
					int show = bVisibleIfNotFound?1:0;
					accApp.Visible = show;
				} 
				else
				{
					Trace.WriteLine("Found act code");
					// Features that are already activated are marked so that they cannot be
					// removed.
					accApp.CannotBeRemoved = true;
					accApp.OriginalActivationCode = screenReader.ActivationCode;
					accApp.OriginalNumUses = screenReader.NumUses;
				}

				// do special checks for OD (Every system needs to call this
				// but only OE really knows what to do with this info
				if("OD" == accApp.ScreenName) 
				{
					Trace.WriteLine("Is OD");
					// check for lite version
					if (screenReader.IsLiteODBC) 
					{
						Trace.WriteLine("Is LITE OD");
						// A lite OD install keeps no activation data and stays pre-activated with
						// only an activation code enabled.
						accApp.ActivationCode = "";
						accApp.NumUses = "";
						accApp.CannotBeRemoved = false;
						accApp.OriginalActivationCode = "";
						accApp.OriginalNumUses = "";
						accApp.EnableUses = 0;
						accApp.EnableActivationCode = 1;
						accApp.PreActivated = 1;
					} 
					else 
					{
						Trace.WriteLine("IS FULL OD");
						// neither prelic nor act code should show up
						accApp.NumUses = "";
						accApp.OriginalNumUses = "";
						accApp.PreActivated = 0;
					}
				}
			}
		}

		/// <summary>
		/// True if operating system found an Accounting screen file
		/// </summary>
		//=====================================================================
		static public bool IsAccountingInUpgradeMode() 
		{
			ScreenReader screenReader = new ScreenReader();
			return screenReader.IsUpgradeMode;
		}

		/// <summary>
		/// returns the control number stored on the ts screen file in Upgrade
		/// mode, raises exception if any problem
		/// </summary>
		//=====================================================================
		static public string GetRegistrationNameFromScreenFile() 
		{
			string controlNum = string.Empty; 
			try 
			{
				ScreenReader screenReader = new ScreenReader();
				if (screenReader.IsUpgradeMode) 
				{
					// Reads the "TS" screen file; if it is missing, the result is an empty string,
					// not an exception.
					screenReader.Initialize("TS");
					controlNum = screenReader.RegistrationName;
				}
			} 
			catch(Exception ex) 
			{
				string msg = string.Format("exception in GetRegistrationNameFromScreenFile():\n   {0}\n   {1}", ex.Message, ex.StackTrace);
				Trace.WriteLine(msg);
				throw new Exception(string.Format("Could not retrieve Registration Name:\n{0}\n{1}", ex.Message, ex.StackTrace));
			}
			return controlNum;
		}

		//=====================================================================
		static public string GetCurrentAccountingProductCode () 
		{
			string strProductCode = string.Empty;
			try 
			{
				// dependency: syncxfsact gemini component code
				RegistryKey caldelixkey = Registry.LocalMachine.OpenSubKey(CALDELIX_CURRENT_VERSION);
				// CurrentVersion names the subkey that holds the product code. If either key is
				// missing, a NullReferenceException is thrown and wrapped here.
				string accVersion = (string)caldelixkey.GetValue(CURRENT_VERSION);
				caldelixkey = Registry.LocalMachine.OpenSubKey(string.Format(CALDELIX_SPECIFIC_VERSION,accVersion));
				strProductCode = (string)caldelixkey.GetValue(PRODUCT_CODE);
			} 
			catch(Exception ex) 
			{
				string msg = string.Format("exception in GetCurrentAccountingProductCode():\n   {0}\n   {1}", ex.Message, ex.StackTrace);
				Trace.WriteLine(msg);
				throw new Exception(string.Format("Could not retrieve Product Code:\n{0}\n{1}", ex.Message, ex.StackTrace));
			}
			return strProductCode;
		}

		//=====================================================================
		static public string GetCachedMsi (string strProductCode) 
		{
			// The buffer holds up to 1000 characters; the call's return status is ignored, so a
			// failure gives an empty or partial path.
			int size = 1000;
			StringBuilder sb = new StringBuilder(size);
			TsMsiApi.MsiGetProductInfo(strProductCode,TsMsiApi.INSTALLPROPERTY_LOCALPACKAGE,sb,ref size);
			return sb.ToString();
		}


		//=====================================================================
		static public string GetAccountingFolder() 
		{
			Trace.WriteLine("=> tsMsiActivationAccessor.GetAccountingFolder()");
			string strAcctFolder = string.Empty;
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					// A missing value throws on ToString, which is caught and gives an empty
					// string.
					strAcctFolder = key.GetValue("System Directory").ToString();
					Trace.WriteLine(string.Format("found Accounting Folder at {0}", strAcctFolder));
				}
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(string.Format("exception in GetAccountingFolder(): {0}\n   {1}", ex.Message, ex.StackTrace));
			}
			Trace.WriteLine("<= tsMsiActivationAccessor.GetAccountingFolder()");
			return strAcctFolder;
		}

		//=====================================================================
		static public string GetWorkstationAccountingFolder() 
		{
			Trace.WriteLine("=> tsMsiActivationAccessor.GetWorkstationAccountingFolder()");
			string strAcctFolder = string.Empty;
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					strAcctFolder = key.GetValue("Workstation Directory").ToString();
					Trace.WriteLine(string.Format("found WorkstationAccountingFolder at {0}", strAcctFolder));
				}
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(string.Format("exception in GetWorkstationAccountingFolder(): {0}\n   {1}", ex.Message, ex.StackTrace));
			}
			Trace.WriteLine("<= tsMsiActivationAccessor.GetWorkstationAccountingFolder()");
			return strAcctFolder;
		}
		//=====================================================================
		static public string GetEstimatingFolder() 
		{
			string strEstFolder = string.Empty;
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					// This checks for null, so a missing value gives an empty string without
					// raising an exception.
					object pEstFolder = key.GetValue("InstallationPath");
					// this value doesnt exist for accounting media
					if (null != pEstFolder)
					{
						strEstFolder = pEstFolder.ToString();
						Trace.WriteLine(string.Format("found Estimating folder at '{0}'", strEstFolder));
					}
				}
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(string.Format("exception in GetEstimatingFolder(): {0}\n   {1}", ex.Message, ex.StackTrace));
			}
			return strEstFolder;
		}

		//=====================================================================
		static public string GetApplicationDataFolder() 
		{
			string strAppDataFolder = string.Empty;
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					strAppDataFolder = key.GetValue("Application Data Directory").ToString();
					Trace.WriteLine(string.Format("found Application Data folder at {0}", strAppDataFolder));
				}
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(string.Format("exception in GetApplicationDataFolder(): {0}\n   {1}", ex.Message, ex.StackTrace));
			}
			return strAppDataFolder;
		}

		//=====================================================================
		static public string GetSharedFolder() 
		{
			string strSharedFolder = string.Empty;
			try 
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					strSharedFolder = key.GetValue("Shared Directory").ToString();
					Trace.WriteLine(string.Format("found Shared folder at {0}", strSharedFolder));
				}
			} 
			catch(Exception ex) 
			{
				Trace.WriteLine(string.Format("exception in GetSharedFolder(): {0}\n   {1}", ex.Message, ex.StackTrace));
			}
			return strSharedFolder;
		}
	}
}
