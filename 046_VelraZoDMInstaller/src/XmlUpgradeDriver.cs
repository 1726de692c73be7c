/*
 * Upgrades the installed server XML configuration from its recorded schema version to the target
 * version, driven by an upgrade-info XML file and a caller-supplied IUpgradeAppInfo. Upgrade reads
 * the current XML path from the registry and makes sure the local service runs through
 * VerifyCypressService. It then connects the DV resource adapter, raises its max hits, picks the
 * Upgrade element for the source/target pair and runs its Steps. Each Step names an Upgrader whose
 * PreProcessing, Processing (or a default XmlUpgraderImp when Processing is absent) and
 * PostProcessing run in that order against one in-memory document. That document is then saved
 * under the new path, and the new path is recorded in the registry. Separate helpers start and
 * poll the Windows service, and apply a key update file by running the service executable.
 */
#region usings

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using Cypress.DVA;
using Microsoft.Win32;
using Sage.Activation;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMInstaller.Resources;
using Sage.Diagnostics;
using System.Security.Permissions;
using VelraZo.DMCommon;

#endregion

namespace VelraZo.DMInstaller
{
    public static class XmlUpgradeDriver
    {
        /// <summary>
        /// Polling budget in milliseconds for CheckForCypressService, shared by all calls.
        /// VerifyCypressService overwrites it from the registry TimeOut value when one exists, so a
        /// stored value affects every later start. With the 5000 ms interval, 3000000 ms allows
        /// about 50 minutes.
        /// </summary>
        static int TimeLimit = 3000000;
        const int TimeInterval = 5000;
        public static string _cypressServiceName = "Cypress";
        /// <summary>
        /// Combined connection form used only by _ConnectDVA. The adapter-based calls pass name and
        /// host separately.
        /// </summary>
        private const string _DvConnectionLocalhost = "DocuVault@127.0.0.1";
        private const string _msgKeyUpdated = "Successfully applied key update with {0}.";

        const string _appName = "XMLUpgradeDriver";
        private const string _msgKeyAlreadyUpdated = "Updating key...key already updated.";
        private const string _msgKeyUpdateNotAllowed = "Updating key...key type does not allow update.";
        private const string _msgKeyNotUpdated = "Could not update key:  {0}";

        /// <summary>
        /// On success, returns the path of the XML that was upgraded, which is its old location.
        /// Every other outcome returns an empty string: an empty or existing target path, a missing
        /// source file, a service that is not running, an unknown source version, a source already
        /// at the target version, no matching Upgrade element, or any exception. Exceptions are
        /// written to the event log rather than rethrown.
        /// </summary>
        public static string Upgrade(string xmlUpgradeInfoPath, IUpgradeAppInfo appUpgrader, TextWriter context)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(appUpgrader, "appUpgrader", "XmlUpgradeDriver.Upgrade");
            string newXmlPath = string.Empty;
            string xmlToUpgradePath = string.Empty;
            // Created before the try so the finally block, which runs on every exit including the
            // early returns, can reset max hits and disconnect it.
            CypressDvaAdapterResources dva = new CypressDvaAdapterResources(); //high level cypress dva connection
            try
            {
                //Determine paths to destination and source xml
                newXmlPath = appUpgrader.GetUpgradedPath();
                // An existing target file stops the upgrade so that file is not overwritten. An
                // empty target path is treated the same way.
                if (newXmlPath.Length <= 0 || File.Exists(newXmlPath))
                {
                    if (context != null)
                    {
                        context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                        Resources.DMInstaller.msgUpgradeXmlAlreadyExists, newXmlPath));
                    }
                    return string.Empty;
                }
                if (context != null)
                {
                    context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgTargetXmlFile, newXmlPath));
                }

                // The source path comes from the Location registry value. A missing key or value
                // yields an empty string, which then fails File.Exists.
                xmlToUpgradePath = GetXmlToUpgradePath();
                if (! (xmlToUpgradePath.Length >= 0 && File.Exists(xmlToUpgradePath)))
                {
                    if (context != null)
                    {
                        context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                        Resources.DMInstaller.msgTargetXmlFileDoesNotExist, xmlToUpgradePath));
                    }
                    return string.Empty;
                }

                if (context != null)
                {
                    context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                          Resources.DMInstaller.msgTargetXmlFileToUpgrade, xmlToUpgradePath));
                }

                XmlDocument docXmlToUpgrade = new XmlDocument();
                // All upgrade work requires the service. When it cannot be confirmed running, a
                // message is written and the method ends with an empty result.
                if (VerifyCypressService(context))
                {
                    dva.Connect("DocuVault", "127.0.0.1");
                    
                    #region Increase MaxHits
                    // Max hits is raised to 500000 before any upgrader runs. The finally block
                    // sets it to 1000 on every exit.
                    string msg = string.Format(CultureInfo.CurrentCulture, (Resources.DMInstaller.msgChangingMaxHits), (500000).ToString(CultureInfo.InvariantCulture));
                    context.WriteLine(msg);
                    // maxHits = 500000
                    CypressDvaAdapterResources.ChangeMaxDVHits(500000, dva);
                    #endregion

                    docXmlToUpgrade.Load(xmlToUpgradePath);

                    // The app upgrader reads the source schema version from the loaded document.
                    // That version selects the version node in the upgrade-info file and also
                    // serves as SourceSchemaVer in the Upgrade lookup.
                    string schemaVer = appUpgrader.GetSourceSchemaVersion(docXmlToUpgrade);
                    XmlDocument docUpgradeInfo = new XmlDocument();
                    docUpgradeInfo.Load(xmlUpgradeInfoPath);
                    // The result is cast with as, so anything that is not an XmlNode is handled
                    // the same as no match.
                    XmlNode verToUpgrade = appUpgrader.GetVersionToUpgrade(docUpgradeInfo, schemaVer) as XmlNode;
                    if (verToUpgrade == null)
                    {
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                            Resources.DMInstaller.msgTargetSchemaVerNotFound));
                        }
                        return string.Empty;
                    }

                    //check target schema vs current
                    string targetSchemaVer = appUpgrader.GetTargetSchemaVersion();
                    // Plain string equality, so versions must match exactly; "2.0" and "2.00"
                    // count as different.
                    if (targetSchemaVer == schemaVer)
                    {
                        //Don't need to upgrade
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                            Resources.DMInstaller.msgCurrentSchemaCurrent, schemaVer));
                        }

                        return string.Empty;
                    }
                    else
                    {
                        //Need to process upgrade steps
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                                            Resources.DMInstaller.msgUpgradingSchema, schemaVer, targetSchemaVer));
                        }
                    }

                    //get upgrade info relating to specific xml being upgraded.
                    XmlNode upgradeInfo = GetUpgradeInfo(verToUpgrade, schemaVer, targetSchemaVer);
                    if (upgradeInfo == null)
                    {
                        if (context != null)
                        {
                            context.WriteLine(Resources.DMInstaller.msgNoUpgradeInfo);
                        }
                        return string.Empty;
                    }

                    // Steps change docXmlToUpgrade only in memory, and nothing is written until
                    // every step has finished. An exception inside a step therefore leaves the
                    // source file and the registry unchanged.
                    LaunchUpgradeSteps(upgradeInfo, xmlUpgradeInfoPath, docXmlToUpgrade, docUpgradeInfo, context);

                    //update schema version for the doc root
                    appUpgrader.UpdateXmlSchemaVer(docXmlToUpgrade, targetSchemaVer);

                    //save document under new name
                    docXmlToUpgrade.Save(newXmlPath);

                    //update registry to new name
                    SetXmlToUpgradePath(newXmlPath);
                    // The returned value is the pre-upgrade path, while the registry now points at
                    // newXmlPath.
                    return xmlToUpgradePath;

                }
                else
                {
                    context.WriteLine(Strings.CypressFailedToStartMsg);

                }
            }
            catch (Exception ex)
            {
                Sage.Diagnostics.EventLogger.LogException(ex);
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, and sets max hits to
                // 1000 before disconnecting.
                CypressDvaAdapterResources.ChangeMaxDVHits(1000, dva);
                if (dva != null)
                {
                    dva.Disconnect();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens and at once closes a raw DVA connection to the local database, writing event-log
        /// messages along the way. ApplyUpdateToKey calls it only after a successful key update.
        /// </summary>
        private static void _ConnectDVA()
        {
            CypressDVAClass dva = new CypressDVAClass();
            try
            {
                dva.ConnectDB(_DvConnectionLocalhost);
                Sage.Diagnostics.EventLogger.WriteMessage(_appName, "after DVA.ConnectDB call", MessageType.Information);
            }
            finally
            {
                dva.DisconnectDB();
                Sage.Diagnostics.EventLogger.WriteMessage(_appName,
                    "at the end of finally loop, DVA.ConnectDB call", MessageType.Information);
            }
        }


        /// <summary>
        /// Applies the named key update file by passing it to ApplyUpdateToKey.
        /// </summary>
        private static void ApplyCypress60Update(System.IO.TextWriter installLogWriter)
        {
            ApplyUpdateToKey("Tb_customer_key_6.0_update.dat", installLogWriter);
        }

        /// <summary>
        /// The update file is looked up beside the service executable named in the service's
        /// ImagePath registry value. The executable is then run with -update_key and the quoted
        /// file path. The outcome is decided only by text found in the process's standard output.
        /// </summary>
        private static void ApplyUpdateToKey(string nameOfUpdateFile, System.IO.TextWriter installLogWriter)
        {
            object cypressImagePath = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\Cypress")
                .GetValue("ImagePath");
            string cypressPath = cypressImagePath.ToString();
            string cypressBaseDir = System.IO.Path.GetDirectoryName(cypressPath);
            // Example: ImagePath C:\Svc\svc.exe and file k.dat give "C:\Svc\k.dat" with the quotes
            // included, so a path containing spaces stays one argument.
            string pathToUpdateFile = String.Format(CultureInfo.InvariantCulture, "\"{0}{1}\"", cypressBaseDir, @"\" + nameOfUpdateFile);
            string resultString = "";
            try
            {
                using (Process cypressService = new Process())
                {
                    cypressService.StartInfo.FileName = cypressPath;
                    cypressService.StartInfo.Arguments = String.Format("-update_key {0}", pathToUpdateFile);
                    cypressService.StartInfo.CreateNoWindow = true;
                    cypressService.StartInfo.UseShellExecute = false;
                    cypressService.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    // Output is redirected so it can be searched for the result markers below.
                    // ReadToEnd runs before WaitForExit, so the child cannot block on a full
                    // output pipe while this side waits for it to exit.
                    cypressService.StartInfo.RedirectStandardOutput = true;
                    cypressService.StartInfo.WorkingDirectory = cypressBaseDir;
                    cypressService.Start();

                    // Now just read the output.
                    resultString = cypressService.StandardOutput.ReadToEnd();
                    Sage.Diagnostics.EventLogger.WriteMessage(_appName,
                    "Exit desc value " + resultString, MessageType.Information);
                    installLogWriter.WriteLine(resultString);
                    cypressService.WaitForExit();
                    Sage.Diagnostics.EventLogger.WriteMessage(_appName,
                        "After the wait for exit call when we apply the DAT file", MessageType.Information);
                }

            }
            catch (Exception ex)
            {
                // When the failure happens before output is read, resultString stays empty and the
                // checks below end in the error branch.
                Sage.Diagnostics.EventLogger.LogException(ex);
                string resultValue = string.Format(CultureInfo.InvariantCulture, "Could not update key:  {0}.", ex.Message);
                installLogWriter.WriteLine(resultValue + ex.Message);
                Sage.Diagnostics.EventLogger.WriteMessage(_appName, "Catch Exception in ApplyUpdateTokey " + resultValue + ex.Message, MessageType.Information);
            }
            // Only this success text leads to re-verifying the service and cycling a connection.
            // Output containing ERROR: 25 is logged with the already-updated message and output
            // containing ERROR: 29 with the update-not-allowed message, each followed by a
            // one-second pause. Any other output is logged as an error.
            if (resultString.IndexOf("Key update completed successfully.") != -1)
            {
                string resultValue = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, _msgKeyUpdated, pathToUpdateFile);
                Sage.Diagnostics.EventLogger.WriteMessage(_appName, resultValue, MessageType.Information);
                //verify cypress

                installLogWriter.WriteLine("Before VerifyCypress call");
                XmlUpgradeDriver.VerifyCypressService(installLogWriter);

                //close out these cypresses since they may be stale because we just updated the license key
                _ConnectDVA();
                installLogWriter.WriteLine("After ConnectDVA call");

            }
            else
            {
                if (resultString.IndexOf("ERROR: 25") != -1)
                {
                    Sage.Diagnostics.EventLogger.WriteMessage(_appName,
                        _msgKeyAlreadyUpdated, MessageType.Information);
                    Thread.Sleep(1000);
                }
                else
                {
                    if (resultString.IndexOf("ERROR: 29") != -1)
                    {
                        Sage.Diagnostics.EventLogger.WriteMessage(_appName,
                            _msgKeyUpdateNotAllowed, MessageType.Information);
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        string resultValue = string.Format(CultureInfo.InvariantCulture, _msgKeyNotUpdated, resultString);

                        Sage.Diagnostics.EventLogger.WriteMessage(_appName, resultValue,
                            MessageType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Polls the service status every TimeInterval ms until it is Running or the total wait
        /// passes TimeLimit. The sleep comes before each check, so even a service that is already
        /// running costs one 5 s wait. With the defaults the loop runs at most 601 times, with
        /// count ending at 3005000, after which the timeout message is written and false is
        /// returned. context must not be null.
        /// </summary>
        static internal bool CheckForCypressService(string serviceName, TextWriter context)
        {
            bool test = false;
            int count = 0;

            ServiceController sc = new ServiceController(serviceName);

            // To check whether Cypress is running even after timeout for it to start,
            while (count <= TimeLimit)
            {
                //check the status of the cypress service.
                Thread.Sleep(TimeInterval);
                count += TimeInterval;
                sc.Refresh();

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    context.WriteLine("Cypress status has now changed to Running!!" +
                        DateTime.Now.ToString());
                    test = true;
                    break;
                }
            }

            if (count >= TimeLimit)
            {
                context.WriteLine(Strings.StartCypressTimedOutMsg);
                test = false;
            }

            return test;
        }

        // This method starts the Cypress service.
        static internal bool Start(string serviceName, System.IO.TextWriter context)
        {
            bool processSuccessful = false;
            try
            {
                ServiceController sc = new ServiceController(serviceName);

                sc.Refresh();
                context.WriteLine("In Start()::The current Cypress status is " + sc.Status);
                //if the service status is Stopped, then start the service.
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    sc.Start();
                }
                processSuccessful = CheckForCypressService(serviceName, context);

            }
            catch (Exception e)
            {
                processSuccessful = false;
                context.WriteLine(Strings.CaughtExceptionDuringCypressStart + e.Message);
            }

            return processSuccessful;
        }

        // This method returns the status of the given service.
        static internal bool IsRunning(string serviceName, System.IO.TextWriter context)
        {
            ServiceController sc = new ServiceController(serviceName);
            context.WriteLine(Strings.CheckCypressRunningMsg);
            sc.Refresh();
            bool isRunning = (sc.Status == ServiceControllerStatus.Running);
            return isRunning;
        }

        /// <summary>
        /// First syncs TimeLimit with the registry TimeOut value: it reads the value when the key
        /// exists, and otherwise creates the key holding the current limit. It then returns true if
        /// the service is running or could be started. Registry failures are only written to
        /// context and do not stop the check. Any other exception gives false. context must be
        /// non-null.
        /// </summary>
        public static bool VerifyCypressService(System.IO.TextWriter context)
        {
            try
            {
                context.WriteLine(Strings.VerifyCypressServiceMsg);
                object registryKeyValue = null;
                try
                {
                    RegistryKey RKey1 =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            @"Software\Sage\DocumentManagement\CypressTimeOut\TimeOut");
                    if (RKey1 != null)
                    {
                        registryKeyValue = RKey1.GetValue(@"TimeOut");
                        if(registryKeyValue!=null)
                        {
                            // A non-numeric value such as "abc" throws here. The exception is
                            // caught below, and TimeLimit keeps its previous value.
                            TimeLimit = Convert.ToInt32(registryKeyValue.ToString());
                        }
                    }
                    else
                    {
                        RKey1 =
                            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(
                                @"Software\Sage\DocumentManagement\CypressTimeOut\TimeOut");
                        // The new key is seeded with the current limit as a string, so later runs
                        // read the same value back.
                        RKey1.SetValue(@"TimeOut", TimeLimit.ToString());
                    }
                    RKey1.Close();
                }
                catch (Exception)
                {
                    context.WriteLine("Read or write registry entry for cypress timeout failed!");
                }
                bool processSuccessful = false;
                if (!IsRunning("Cypress", context))
                {
                    if (!Start("Cypress", context))
                    {
                        context.WriteLine(Strings.CypressNotStartedMsg);
                        processSuccessful = false;
                    }
                    else
                    {
                        context.WriteLine(Strings.CypressHubStartedMsg);
                        processSuccessful = true;
                    }

                }
                else
                {
                    context.WriteLine(Strings.CypressRunningMsg);
                    processSuccessful = true;
                }
                return processSuccessful;
            }
            catch (Exception ex)
            {
                context.WriteLine(Strings.CaughtExceptionDuringVerifyCypressMsg, ex.Message);

                return false;
            }
        }

        /// <summary>
        /// The key is opened writable. If the key does not exist, the new path is not recorded and
        /// no error is raised.
        /// </summary>
        private static void SetXmlToUpgradePath(string NewPath)
        {
            RegistryKey RKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Sage\DocumentManagement\DMServer", true);
            if (RKey != null)
            {
                RKey.SetValue("Location", NewPath);
                RKey.Close();
            }
        }

        /// <summary>
        /// Returns an empty string when the key or its Location value is missing or empty. The cast
        /// expects a string value; any other type throws.
        /// </summary>
        private static string GetXmlToUpgradePath()
        {
            string str = "";
            RegistryKey RKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Sage\DocumentManagement\DMServer");
            if (RKey != null)
            {
                string path = (string)RKey.GetValue("Location");
                if (path != null && path.Length > 0)
                {
                    str = path;
                }
                RKey.Close();
            }
            return str;
        }

        private static XmlNode GetUpgradeInfo(XmlNode verToUpgrade, string srcSchemaVer, string targetSchemaVer)
        {
            if (targetSchemaVer == srcSchemaVer)
            {
                return null;
            }
            string xpath = string.Format(
                CultureInfo.InvariantCulture,
                "//Upgrades/Upgrade[@SourceSchemaVer='{0}'][@DestSchemaVer='{1}']",
                srcSchemaVer,
                targetSchemaVer);
            return verToUpgrade.SelectSingleNode(xpath);
        }
        /// <summary>
        /// Runs Step children in document order. Each Step's UpgraderId is matched against the
        /// Upgrader elements of the upgrade-info document, and a Step whose id matches none is
        /// skipped. A Step without UpgraderId throws, and the remaining steps do not run.
        /// </summary>
        private static void LaunchUpgradeSteps(XmlNode upgradeInfo, string xmlUpgradeInfoPath,
            XmlDocument docXmlToUpgrade, XmlDocument docUpgradeInfo, TextWriter context)
        {
            XmlNodeList upgradeSteps = upgradeInfo.SelectNodes("./Step");
            foreach (XmlNode step in upgradeSteps)
            {
                string xpath2 = string.Format(
                    CultureInfo.InvariantCulture,
                    "//Upgraders/Upgrader[@Id='{0}']",
                    step.Attributes["UpgraderId"].Value);
                XmlNode upgraderInfo = docUpgradeInfo.DocumentElement.SelectSingleNode(xpath2);
                if (upgradeInfo != null && upgraderInfo != null)
                {
                    LaunchUpgrader(upgraderInfo, xmlUpgradeInfoPath,
                        docXmlToUpgrade, context);
                }
            }
        }

        /// <summary>
        /// Runs an Upgrader's three phases in a fixed order. When a Processing element exists, its
        /// TypeInstances run instead of the default; otherwise XmlUpgraderImp applies the
        /// UpgradeFile. A missing or unresolvable UpgradeFile becomes an empty path, which is still
        /// passed to every upgrader.
        /// </summary>
        private static void LaunchUpgrader(XmlNode upgraderInfo, string xmlUpgradeInfoPath, XmlDocument docXmlToUpgrade,
                                           TextWriter context)
        {
            XmlAttribute fileAtt = upgraderInfo.Attributes["UpgradeFile"];
            string upgradeFilePath;
            if (fileAtt == null)
            {
                upgradeFilePath = string.Empty;
            }
            else
            {
                upgradeFilePath = GetUpgradeFilePath(xmlUpgradeInfoPath, fileAtt.Value);
            }

            XmlNode procNode = null;
            procNode = upgraderInfo.SelectSingleNode("./PreProcessing");
            if (procNode != null)
            {
                if (context != null)
                {
                    context.WriteLine(Resources.DMInstaller.msgPreProcSteps);
                }
                ExecuteDynamicUpgradeProcessings(procNode, xmlUpgradeInfoPath, upgradeFilePath, docXmlToUpgrade,
                                                 context);
            }

            procNode = upgraderInfo.SelectSingleNode("./Processing");
            if (context != null)
            {
                context.WriteLine(Resources.DMInstaller.msgPreProcSteps);
            }
            if (procNode != null)
            {
                ExecuteDynamicUpgradeProcessings(procNode, xmlUpgradeInfoPath, upgradeFilePath, docXmlToUpgrade,
                                                 context);
            }
            else
            {
                if (context != null)
                {
                    context.WriteLine(Resources.DMInstaller.msgUpgradingXml, upgradeFilePath);
                }
                IUpgrader upgrader = new XmlUpgraderImp();
                upgrader.Upgrade(docXmlToUpgrade, upgradeFilePath, context);
            }

            procNode = upgraderInfo.SelectSingleNode("./PostProcessing");
            if (procNode != null)
            {
                if (context != null)
                {
                    context.WriteLine(Resources.DMInstaller.msgPostProcSteps);
                }
                ExecuteDynamicUpgradeProcessings(procNode, xmlUpgradeInfoPath, upgradeFilePath, docXmlToUpgrade,
                                                 context);
            }
        }

        /// <summary>
        /// Each TypeInstance's TypeLookup is resolved through a TypeReader built by reading the
        /// upgrade-info file from xmlUpgradeInfoPath again, not from the loaded XmlDocument. Each
        /// type is created with no constructor arguments and run in order against the shared
        /// document.
        /// </summary>
        private static void ExecuteDynamicUpgradeProcessings(XmlNode processingNode, string xmlUpgradeInfoPath,
                                                             string upgradeFilePath, XmlDocument docXmlToUpgrade,
                                                             TextWriter context)
        {
            XmlNodeList typeInstances = processingNode.SelectNodes("./TypeInstance");
            if (typeInstances != null && typeInstances.Count > 0)
            {
                IUpgrader upgrader = null;
                TypeReader reader =
                    new TypeReader(new XPathDocument(xmlUpgradeInfoPath).CreateNavigator());
                foreach (XmlNode factoryNode in typeInstances)
                {
                    string typeLookup = factoryNode.Attributes["TypeLookup"].Value;
                    if (context != null)
                    {
                        context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgRunningUpgrader,
                                                        typeLookup));
                    }
                    if (reader.IsValidTypeLookup(typeLookup))
                    {
                        TypeFactory factory = new TypeFactory(reader);
                        upgrader = factory.GetLocalObject(typeLookup, new object[0]) as IUpgrader;
                    }
                    upgrader.Upgrade(docXmlToUpgrade, upgradeFilePath, context);
                }
            }
        }

        /// <summary>
        /// The attribute is used as is when that file exists, either as an absolute path or
        /// relative to the working directory. Otherwise it is taken relative to the folder of the
        /// upgrade-info file, so info C:\Up\info.xml and attribute a.xml give C:\Up\a.xml. If
        /// neither file exists, the result is empty.
        /// </summary>
        private static string GetUpgradeFilePath(string xmlUpgradeInfoPath, string filePathAttrib)
        {
            string str = string.Empty;
            if (!string.IsNullOrEmpty(filePathAttrib))
            {
                if (File.Exists(filePathAttrib))
                {
                    str = filePathAttrib;
                }
                else
                {
                    str = System.IO.Path.GetDirectoryName(xmlUpgradeInfoPath) + "\\" + filePathAttrib;
                    if (!File.Exists(str))
                    {
                        str = string.Empty;
                    }
                }
            }
            return str;
        }
    }
}
