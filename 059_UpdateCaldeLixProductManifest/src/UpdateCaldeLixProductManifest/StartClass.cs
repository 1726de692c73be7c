/*
 * Updates a product manifest for one suite and version and logs each step. StartMethod parses five
 * or seven arguments and derives a major.minor base version. It calls DeActivateExisting to mark
 * products of other versions of the same suite inactive, then writes manifest data through the
 * Sage.Services installers and maps the outcome to an exitCodeEnum value. The constructor hooks
 * ResolveAssembly into the current AppDomain, so assemblies that fail to load are looked up in
 * SupportDir. Every log call goes through WriteLogString, which reopens, writes and closes the log
 * file each time.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace UpdateCaldeLixProductManifest
{
	public class StartClass
	{
        private string _supportDir;

        /// <summary>
        /// Open only during a single WriteLogString call and null between calls, which makes
        /// InitStreamWriter open the file afresh each time.
        /// </summary>
        private System.IO.StreamWriter _LogFileStream;

        /// <summary>
        /// These are the process exit codes: Success 0, InvalidNumberOfParams 1, UnspecifiedError
        /// 2.
        /// </summary>
        public enum exitCodeEnum {
            Success = 0,
            InvalidNumberOfParams,
            UnspecifiedError
        }
		public StartClass()
		{

            AppDomain MyDomain = AppDomain.CurrentDomain; 
            // Nothing in this class detaches the handler, so it stays active for the rest of the
            // process.
            MyDomain.AssemblyResolve += new ResolveEventHandler(this.ResolveAssembly); 
		}

        public string SupportDir {
            get {
                return _supportDir;
            }
            set {
                // Strips every double quote, so an argument passed as "Support Files" with its
                // quotes is stored as Support Files; a null value throws here.
                _supportDir = value.Replace("\"", "");
            }
        }

        public string TraceMsgFromException(string funcname, Exception e) {
            return string.Format("in UpdateCaldeLixProductManifest.StartClass.{0}(), exception:{1}\n{2}", funcname, e.Message, e.StackTrace);
        }

        private void InitStreamWriter() {
            if (_LogFileStream == null) {
                try {
                    string insttimestamp = System.Environment.GetEnvironmentVariable("INSTTIMESTAMP");
                    if (insttimestamp == null) {
                        insttimestamp = string.Format("{0:dddHHmm}_", System.DateTime.Now);
                    }
                    string tmpDir = System.Environment.GetEnvironmentVariable("TEMP");
                    if (tmpDir == null) {
                        tmpDir = "C:";
                    }
                    // The name is the TEMP folder (or C: when TEMP is unset), then INSTTIMESTAMP
                    // or else the day abbreviation, hour and minute plus an underscore, such as
                    // Tue1430_. Without INSTTIMESTAMP, messages written in different minutes
                    // therefore land in different files.
                    string filename = string.Format("{0}\\{1}Summit Product Manifest Writer.log", tmpDir, insttimestamp);
                    if (!File.Exists(filename)) {
                        _LogFileStream = System.IO.File.CreateText(filename);
                    } else {
                        _LogFileStream = System.IO.File.AppendText(filename);
                    }
                } catch(Exception exc) {
                    // An open failure is only traced and the field stays null, so the write in
                    // WriteLogString then throws and is traced too.
                    System.Diagnostics.Trace.WriteLine(TraceMsgFromException("InitStreamWriter", exc));
                }
            }
        }

        public void WriteLogString(string strMessage)
        {
            try {
                InitStreamWriter();
                // Runs before the file write, so the message still reaches Trace when the file
                // could not be opened.
                System.Diagnostics.Trace.WriteLine(strMessage);
                _LogFileStream.WriteLine(strMessage);
            }
            catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(TraceMsgFromException("WriteLogString", e));
            }
            finally {
                // Flushed and closed after every message, so earlier lines are already on disk if
                // a later step fails.
                if (_LogFileStream != null) {
                    _LogFileStream.Flush();
                    _LogFileStream.Close();
                    _LogFileStream = null;
                }
            }
            
        }

		public int StartMethod(string[] args)
		{
            int iResult = Convert.ToInt32(exitCodeEnum.Success);
            string productVersion = "";
            string productSuiteName = "";
            string xmlFileName = "";
            string application = "";
            // In the five-argument form these placeholders are passed on to both manifest writers.
            string alphaVersion = "NotUsed"; // NotUsed will never be used as an alpha version
            string description = "NotUsed";  // NotUsed will never be used as a description

            try {

                if (args.Length == 5)
                {
                    productVersion = args[0];
                    productSuiteName = args[1];
                    xmlFileName = args[2];
                    application = args[3];
                    SupportDir = args[4];
                }
                else if (args.Length == 7) {

                    productVersion = args[0];
                    productSuiteName = args[1];
                    xmlFileName = args[2];
                    application = args[3];
                    alphaVersion = args[4];
                    description = args[5];
                    SupportDir = args[6];

                }
                else {
                    WriteLogString(string.Format("in UpdateCaldeLixProductManifest.StartClass.StartMethod(), invalid number ({0}) of arguments, should be 5 or 7", args.Length));
                    // Returns 1 without touching any manifest.
                    return Convert.ToInt32(exitCodeEnum.InvalidNumberOfParams);
                }

                WriteLogString(string.Format("productVersion={0}\nproductSuiteName={1}\nxmlFileName={2}\napplication={3}\nalphaVersion={4}\ndescription={5}\nSupportDir={6}", productVersion, productSuiteName, xmlFileName, application, alphaVersion, description, SupportDir)); 
	            // A malformed version string throws, and the catch turns that into exit code 2;
	            // for 9.6.0, BaseVersion is 9.6.
	            Version ver = new Version(productVersion);
                string BaseVersion = string.Format("{0}.{1}", ver.Major, ver.Minor);

                // Runs before the writes, and its result is ignored, so a failed deactivation
                // neither stops the writes nor changes the exit code.
                DeActivateExisting(productSuiteName, BaseVersion);
                Sage.Services.MiscProductsInstaller miscProducts = new Sage.Services.MiscProductsInstaller();
                bool b1 = miscProducts.WriteProductManifestInfo(xmlFileName, productSuiteName, productVersion, alphaVersion, description);
                if (!b1) {
                    WriteLogString("in UpdateCaldeLixProductManifest.StartClass.StartMethod(), miscProducts.WriteProductManifestInfo() failed");
                }

                bool b2 = true;
                // Exact, case-sensitive match; for any other application b2 stays true and only
                // the first writer's result counts.
                if (application == "Accounting") {
                    
                    Sage.Services.PatchUtilityInstaller patchUtility = new Sage.Services.PatchUtilityInstaller();
                    b2 = patchUtility.WriteProductManifestInfo(productSuiteName, productVersion, alphaVersion, description);
                    if (!b2) {
                        WriteLogString("in UpdateCaldeLixProductManifest.StartClass.StartMethod(), patchUtility.WriteProductManifestInfo() failed");
                    }
                }
                // Either writer failing gives exit code 2; both succeeding leaves 0.
                if (!b1 || !b2) {
                    iResult = Convert.ToInt32(exitCodeEnum.UnspecifiedError);
                }
            
            }
            catch (Exception e) {
                WriteLogString(TraceMsgFromException("StartMethod", e));
                return Convert.ToInt32(exitCodeEnum.UnspecifiedError);
            }
            return iResult;
		}

		/// <summary>
		/// Returns true unless reading the manifest, flagging products or saving throws, in which
		/// case the exception is logged and false is returned.
		/// </summary>
		public bool DeActivateExisting(string strProductSuiteName, string strProductSuiteVersion)
		{
			bool bRetVal = true;
			try
			{
                WriteLogString("****DeActivateExisting an existing product manifest****");	
				Sage.Services.ProductManifest pM =  new Sage.Services.ProductManifest(true);
				foreach (Sage.Services.Suite suite in pM.Suites)
				{
					WriteLogString("Checking Suite: " + suite.Name + " Version: " + suite.Version);
					// Exact string comparison with major.minor only: suites with another name are
					// untouched, and a suite whose version equals the base version stays active.
					if (suite.Name == strProductSuiteName && suite.Version != strProductSuiteVersion)
					{
                        foreach(Sage.Services.Product product in suite.Products)
                        {
                            WriteLogString( string.Format("Setting Active flag to FALSE for product {0}", product.ProductName.ToString()));
                            product.Active = false;
                        }
					}
				}

				// Saved even when no product was changed.
				pM.Save();
			}
			catch(Exception e)
			{
				WriteLogString(TraceMsgFromException("DeActivateExisting", e));
				bRetVal = false;
			}
            return bRetVal;
            
		}

        /// <summary>
        /// Any failure returns null, which tells the runtime this handler could not supply the
        /// assembly.
        /// </summary>
        private Assembly ResolveAssembly(Object sender, ResolveEventArgs args)   
        { 
            string AssemblyName;
            string[] parts;
            string fullName;
            Assembly rtnAssembly;
            try {
                WriteLogString("Inside ResolveAssembly in UpdateCaldeLixProductManifest 1027");
                AssemblyName = args.Name;        

                WriteLogString(string.Format("args.Name is {0}", args.Name));
                // args.Name is a display name of the form Name, Version=..., Culture=...,
                // PublicKeyToken=..., so the text before the first comma is the simple name.
                parts = AssemblyName.Split(new Char [] {','});        

                WriteLogString(string.Format("SupportDir is {0}", SupportDir));
                WriteLogString(string.Format("parts[0] is {0}", parts[0]));
                
                fullName = System.IO.Path.Combine(SupportDir, parts[0]);
                // Path.ChangeExtension replaces the text after the last dot, so Foo.XmlSerializers
                // becomes Foo.dll, while any other name, such as Sage.Services, just gets .dll
                // appended.
                if (fullName.EndsWith("XmlSerializers"))
                {
                    fullName = System.IO.Path.ChangeExtension(fullName, ".dll");
                }
                else
                {
                    fullName = string.Format("{0}.dll", fullName);
                }

                WriteLogString(string.Format("Assembly path is {0}", fullName));
                // A missing file or a null SupportDir throws and ends in the catch below.
                rtnAssembly = Assembly.LoadFrom(fullName);        
            }
            catch (Exception e) {
                WriteLogString(TraceMsgFromException("ResolveAssembly", e));
                return null;
            }
            return rtnAssembly;        
        }
	}
}
