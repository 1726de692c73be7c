using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;

using tsActivationDataObjects;

using WindowsInstaller;

using TsMsiApiAssembly;

namespace tsMsiActivationAccessor
{
	/// <summary>
	/// Derives from MarshalByRefObject so it can be called across application domains.
	/// </summary>
	public class tsMsiFeatureMiscProductsAccessor : System.MarshalByRefObject
	{
		[Flags]
			enum CLSCTX : uint
		{
			CLSCTX_INPROC_SERVER           = 0x1,
			CLSCTX_INPROC_HANDLER          = 0x2,
			CLSCTX_LOCAL_SERVER            = 0x4,
			CLSCTX_INPROC_SERVER16         = 0x8,
			CLSCTX_REMOTE_SERVER           = 0x10,
			CLSCTX_INPROC_HANDLER16        = 0x20,
			CLSCTX_RESERVED1               = 0x40,
			CLSCTX_RESERVED2               = 0x80,
			CLSCTX_RESERVED3               = 0x100,
			CLSCTX_RESERVED4               = 0x200,
			CLSCTX_NO_CODE_DOWNLOAD        = 0x400,
			CLSCTX_RESERVED5               = 0x800,
			CLSCTX_NO_CUSTOM_MARSHAL       = 0x1000,
			CLSCTX_ENABLE_CODE_DOWNLOAD    = 0x2000,
			CLSCTX_NO_FAILURE_LOG          = 0x4000,
			CLSCTX_DISABLE_AAA             = 0x8000,
			CLSCTX_ENABLE_AAA              = 0x10000,
			CLSCTX_FROM_DEFAULT_CONTEXT    = 0x20000,
			CLSCTX_INPROC                  = CLSCTX_INPROC_SERVER|CLSCTX_INPROC_HANDLER,
			CLSCTX_SERVER                  = CLSCTX_INPROC_SERVER|CLSCTX_LOCAL_SERVER|CLSCTX_REMOTE_SERVER,
			CLSCTX_ALL                     = CLSCTX_SERVER|CLSCTX_INPROC_HANDLER
		}

		private static readonly string PROGID_WINDOWSINSTALLER = "{000C1090-0000-0000-C000-000000000046}";
		
		[DllImport("ole32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true, PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		private static extern object CoCreateInstance(
			[In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, 
			[MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, 
			CLSCTX dwClsContext, 
			[In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

		private string _strLogFile;
		private StreamWriter _LogFileStream = null;

		public void WriteLogString(string strMessage)
		{
			try
			{
				InitStreamWriter();
				Trace.WriteLine(strMessage);
				_LogFileStream.WriteLine(strMessage);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("exception in tsMsiActivationAccessor:\n{0}\n{1}", ex.Message, ex.StackTrace));
			}
			finally
			{
				// The writer is closed after every message, so each call reopens the log file in
				// append mode.
				if (_LogFileStream != null)
				{
					_LogFileStream.Flush();
					_LogFileStream.Close();
					_LogFileStream = null;
				}
			}
		}

		private void InitStreamWriter()
		{
			if (_LogFileStream==null)
			{
				// The log goes to the TEMP folder; if TEMP is unset Path.Combine throws, which the
				// caller's catch only traces.
				_strLogFile = Path.Combine(Environment.GetEnvironmentVariable("TEMP"),@"Solvinor tsMsiActivationAccessor.log");
				if (!System.IO.File.Exists(_strLogFile))
				{
					_LogFileStream = System.IO.File.CreateText(_strLogFile);
				}
				else
				{
					_LogFileStream = System.IO.File.AppendText(_strLogFile);
				}
			}
		}

		//strings of table and columns(fields) names used in queries
		private static readonly string FEATURE_ALLMISCPRODUCTS_QUERY		= "SELECT FeatureMiscProducts.ProductName,FeatureMiscProducts.ProductDescription,FeatureMiscProducts.VersionInfoFile, FeatureMiscProducts.LeaveActiveOnUninstall FROM FeatureMiscProducts";

		//position of fields in query result records
		private static readonly int FIELD_PRODUCTNAME			= 1;
		/// <summary>
		/// Record fields are 1-based and must follow the column order of
		/// FEATURE_ALLMISCPRODUCTS_QUERY.
		/// </summary>
		private static readonly int FIELD_PRODUCTDESCRIPTION	= 2;
		private static readonly int FIELD_VERSIONINFOFILE		= 3;
		private static readonly int FIELD_LEAVACTIVEONUNINSTALL	= 4;

		public tsMsiFeatureMiscProductsAccessor()
		{
			AppDomain dom = AppDomain.CurrentDomain;
			// The handler is added per instance and never removed, so each new instance adds
			// another handler to the domain.
			dom.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
		}

		private string _supportDir = string.Empty;

		private Assembly ResolveAssembly(object sender, ResolveEventArgs args)
		{
			try
			{
				string strAssemblyName = args.Name;
				string[] assemblyAttributes = strAssemblyName.Split(',');
				string supportFilename = Path.Combine(_supportDir,assemblyAttributes[0]);
				//There is one assembly that the framework injects of the form <name>XmlSerializers
				//Since this type of assembly cannot be loaded, simply
				//return the managed wrapper assembly name
				if (supportFilename.EndsWith("XmlSerializers"))
				{
					supportFilename = Path.ChangeExtension(supportFilename,".dll");
				}
				else
				{
					// Other names get ".dll" appended, so "Foo" resolves to
					// "<supportDir>\Foo.dll".
					supportFilename = string.Format("{0}.dll",supportFilename);
				}
				return Assembly.LoadFrom(supportFilename);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			// Returning null lets the runtime go on with its own failure for the unresolved
			// assembly.
			return null;
		}

		public static string ParseMsiProperty(uint hInstall, string stringToParse)
		{
			//Since we can get values from different sources, check before trying to expand
			if (hInstall==0)
			{
				// A zero handle means there is no installer session to read properties from, so
				// the string is returned unchanged.
				return stringToParse;
			}

			//remember the original string
			string originalString = stringToParse;

			//look if there's a property in the string
			int nPos = stringToParse.IndexOf("[");
			if (nPos != -1)
			{
				//now revert to getting a value from the passed in handle,
				//although it can be the same as the starting point
				string strTempFolderValue = string.Empty;
				if (nPos > 0)
				{
					//get the string until the opening bracket
					strTempFolderValue = stringToParse.Substring(0,nPos);
				}
				//get the string between the brackets
				stringToParse = stringToParse.Substring(nPos + 1);
				//find the index of the closing bracket
				nPos = stringToParse.IndexOf("]");
				string strProp = string.Empty;
				string strFolderValue = string.Empty;
				if (nPos != -1)
				{
					//get the property between the brakets
					strProp = stringToParse.Substring(0,nPos);
					strFolderValue = TsMsiApi.tsMsiGetProperty(hInstall,strProp);
				}
				else
				{
					// An opening bracket without a closing one throws; the caller catches this per
					// record and keeps the unexpanded path.
					throw new Exception("Could not find closing bracket in string.");
				}
				//get the rest of the string after the closing bracket
				string strRest = stringToParse.Substring(nPos + 1);
				// Only the first bracketed property is expanded; any later "[...]" in the rest of
				// the string is left as written. Example: "[A]\x[B].txt" becomes value-of-A +
				// "\x[B].txt".
				originalString = strTempFolderValue + strFolderValue + strRest;
			}

			return originalString;
		}

		public static bool BuildMiscProductInfoFromMsiDatabase(uint hInstall, string strMsiFileName, 
			MiscProductInfo productInfo, StreamWriter logFileWriter)
		{
			bool bResult = true;
			View currentView = null;
			try
			{
				Guid clsid = new Guid(PROGID_WINDOWSINSTALLER);
				// The same GUID is passed as both class id and interface id.
				Guid iid = new Guid(PROGID_WINDOWSINSTALLER);
				Installer windowsInstallerClass;
				try { windowsInstallerClass = (Installer) CoCreateInstance(clsid,null, CLSCTX.CLSCTX_INPROC_SERVER, iid); }
				catch (DllNotFoundException) { windowsInstallerClass = (Installer)Activator.CreateInstance(typeof(Installer)); } // no ole32 (Mono): the automation class itself
				// Mode 0 opens the database read-only.
				Database msiDatabase = (Database) windowsInstallerClass.OpenDatabase(strMsiFileName, 0); //surprisingly magic number is correct value for MsiOpenDatabaseModes.msiOpenDatabaseModeReadOnly);
				currentView = (View) msiDatabase.OpenView(FEATURE_ALLMISCPRODUCTS_QUERY);
				currentView.Execute(null);

				Record testRecord = currentView.Fetch();
				while (testRecord != null)
				{
					FeatureMiscProduct newFeatureMiscProduct = new FeatureMiscProduct();
					
					//fill in the product name
					newFeatureMiscProduct.ProductName = (string) testRecord.get_StringData(FIELD_PRODUCTNAME);

					//fill in the product description
					newFeatureMiscProduct.ProductDescription = (string) testRecord.get_StringData(FIELD_PRODUCTDESCRIPTION);

					//fill in the version info file name 
					newFeatureMiscProduct.VersionInfoFile = (string) testRecord.get_StringData(FIELD_VERSIONINFOFILE);

					//fill leaveactiveonuninstall flag
					string strActiveOnUninstall = (string) testRecord.get_StringData(FIELD_LEAVACTIVEONUNINSTALL);
					// Convert.ToBoolean accepts only "True"/"False" (any case); a "1", "0" or
					// empty column throws and ends the whole fetch loop with a false result.
					newFeatureMiscProduct.LeaveActiveOnUninstall = Convert.ToBoolean(strActiveOnUninstall);

					//expand properties
					try
					{
						//ParseMsiProperty takes care of getting tsTempFolder and tsSharedFolder
						newFeatureMiscProduct.VersionInfoFile = ParseMsiProperty(hInstall,newFeatureMiscProduct.VersionInfoFile);
					}
					catch (Exception exParseProp)
					{
						Trace.WriteLine(exParseProp.Message);
						if (logFileWriter != null)
						{
							logFileWriter.WriteLine(exParseProp.Message);
						}
					}

					//add to misc products
					if (logFileWriter != null)
					{
						logFileWriter.WriteLine(string.Format("Adding misc product: Name: {0}, Description: {1}, VersionFile: {2}", 
							newFeatureMiscProduct.ProductName, newFeatureMiscProduct.ProductDescription, newFeatureMiscProduct.VersionInfoFile));
					}

					// Products added before a failure stay in the list, so the caller may still
					// serialize a partial result.
					productInfo.FeatureMiscProducts.Add(newFeatureMiscProduct);

					testRecord = currentView.Fetch();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				if (logFileWriter != null)
				{
					logFileWriter.WriteLine(ex.Message);
				}
				bResult = false;
			}
			finally
			{
				// The view is closed even after a failure so the database is not left with an open
				// query.
				if (currentView != null)
				{
					currentView.Close();
				}
			}

			return bResult;
 
		}

		public static bool BuildMiscProductInfoFromMsiDatabase(uint hInstall, 
			string strMsiFileName, string strXmlFileName, StreamWriter logFileWriter)
		{
			bool bResult = true;
			MiscProductInfo productInfo = new MiscProductInfo();
			try
			{
				// The XML file is written even when reading the database failed, so it may hold
				// only the records fetched before the error.
				bResult = BuildMiscProductInfoFromMsiDatabase(hInstall,strMsiFileName,productInfo,logFileWriter);
				//write out the whole thing to the indicated xml file
				string strDir = Path.GetDirectoryName(strXmlFileName);
				// GetDirectoryName returns an empty string for a bare file name; CreateDirectory
				// would throw on it.
				if (strDir!=string.Empty)
						Directory.CreateDirectory(strDir);
				// Serialization may raise AssemblyResolve; ResolveAssembly then loads from
				// _supportDir, which must be set beforehand.
				productInfo.Serialize(strXmlFileName);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				if (logFileWriter != null)
				{
					logFileWriter.WriteLine(ex.Message);
				}
				bResult = false;
			}

			return bResult;
		}

		public bool CreateMiscProductInfoXml(uint hInstall, string strMsiFileName, 
			string strTsSharedDirProp, string strSharedProp, 
			string strXmlFileName, string strSupportDir)
		{
			bool bResult = true;
			StreamWriter logFileWriter = null;
			try 
			{
				//save the support dir, we need it to resolve the assemblies needed by XmlSerializer.Serialize
				_supportDir = strSupportDir;

				//open the log file and write parameter info
				string strLogDir = System.Environment.GetEnvironmentVariable("TEMP");
				string strLogFile = Path.Combine(strLogDir,"Solvinor Misc Products.log");
				// CreateText overwrites any earlier log, so this file holds only the latest run.
				logFileWriter = System.IO.File.CreateText(strLogFile);
				logFileWriter.WriteLine("****Misc Products Log****");
				logFileWriter.WriteLine("Parameter Values:");
				logFileWriter.WriteLine(string.Format("strMsiFileName={0}",strMsiFileName));
				logFileWriter.WriteLine(string.Format("strTsSharedDirProp={0}",strTsSharedDirProp));
				logFileWriter.WriteLine(string.Format("strSharedProp={0}",strSharedProp));
				logFileWriter.WriteLine(string.Format("strXmlFileName={0}",strXmlFileName));
				logFileWriter.WriteLine(string.Format("strSupportDir={0}",strSupportDir));
				logFileWriter.Flush();
				//find where to write the xml file
				string strPath = string.Empty;
				//there may be different location for it
				if (strTsSharedDirProp != string.Empty)
				{
					strPath = strTsSharedDirProp;
				}
				else if (strSharedProp != string.Empty)
				{
					strPath = strSharedProp;
				}
				else
				{
					strPath = tsMsiActivationAccessorClass.GetSharedFolder();
				}
		
				// Only reachable through the lookup, since the two properties were already checked
				// as non-empty.
				if (strPath == string.Empty)
				{
					logFileWriter.WriteLine("Shared folder is empty.  Cannot create the xml file.");
					throw new Exception("Shared folder is empty.  Cannot create the xml file.");
				}

				//build the full path of the xml file
				string strCreateXmlFile = Path.Combine(strPath,strXmlFileName);
				//now create the xml file
				bResult = BuildMiscProductInfoFromMsiDatabase(hInstall,strMsiFileName,strCreateXmlFile,logFileWriter);
			}
			catch (Exception ex)
			{
				// Errors here are only traced, because the log writer may not have been created
				// yet.
				Trace.WriteLine(string.Format("BuildMiscProductInfoFromMsiDatabase exception:\n{0}",ex.Message));
				bResult = false;
			}
			finally 
			{
				if (logFileWriter != null)
				{
					logFileWriter.Close();
				}
			}
			return bResult;
		}
	}
}
