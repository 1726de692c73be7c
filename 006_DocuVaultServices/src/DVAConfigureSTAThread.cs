/*
 * Runs DocuVault resource configuration on its own single-threaded-apartment thread and returns
 * the outcome as response XML. The constructor prepares the thread and an unsignaled event. Start
 * launches STAThreadStart, and the caller waits on ResetEvent before it reads ReturnValue.
 * STAThreadStart impersonates the configured account and connects the adapter.
 * ConfigureEachResource then runs each manager from GetResourceMgrs and imports the files they
 * produce through ImportToDV. Every outcome, success or failure, is stored as XML in _retVal
 * before the event is signaled.
 */
using System;
using System.Threading;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using STO.LinkedSourceCodeFiles;

namespace DocuVaultServices
{
    /// <summary>
    /// Used to run a DV Adapter object in a separate STA thread.
    /// </summary>
    internal class DVAConfigureSTAThread
    {
        #region Private Members

        /// <summary>
        /// Worker thread created in the constructor. Its apartment state can only be changed before
        /// Start is called.
        /// </summary>
        private Thread _theThread;

        /// <summary>
        /// Connection and configuration inputs that only the worker thread reads: DV name, server,
        /// the configured flag and the DM XML document.
        /// </summary>
        private DVConfigureParams _parms;

        /// <summary>
        /// Created unsignaled and set once in STAThreadStart's finally block, so a waiting caller
        /// is released whether configuration succeeded or failed. As an AutoResetEvent it releases
        /// a single waiter and then resets.
        /// </summary>
        private AutoResetEvent _ResetEvent;

        /// <summary>
        /// Holds the success or error response XML, which the worker writes before it signals the
        /// event. It stays empty until then.
        /// </summary>
        private string _retVal = "";

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Prevents a default instance of the DVAConfigureSTAThread class from being created.
        /// </summary>
        private DVAConfigureSTAThread()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DVAConfigureSTAThread"/> class.
        /// </summary>
        /// <param name="parms">The parms.</param>
        public DVAConfigureSTAThread(DVConfigureParams parms)
        {
            _parms = parms;

            _ResetEvent = new AutoResetEvent(false);

            VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::DVAConfigureSTAThread, creating new thread...");

            _theThread = new Thread(this.STAThreadStart);

            VerboseTrace.WriteLine(null,
                "In DVAConfigureSTAThread::DVAConfigureSTAThread, initial thread state = {0}.",
                _theThread.GetApartmentState().ToString());

            // Must run before Start, because the runtime rejects apartment changes on a thread
            // that has already started. The adapter objects created in STAThreadStart then live on
            // this STA thread.
            _theThread.SetApartmentState(ApartmentState.STA);

            VerboseTrace.WriteLine(null,
                "In DVAConfigureSTAThread::DVAConfigureSTAThread, now thread state = {0}.",
                _theThread.GetApartmentState().ToString());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Gets the reset event.
        /// </summary>
        /// <value>The reset event.</value>
        public AutoResetEvent ResetEvent
        {
            get
            {
                return _ResetEvent;
            }
        }

        /// <summary>
        /// Gets the return value.
        /// </summary>
        /// <value>The return value.</value>
        public string ReturnValue
        {
            get
            {
                return _retVal;
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // Returns at once. ReturnValue holds a result only after ResetEvent has been signaled.
            _theThread.Start();
        }

        /// <summary>
        /// STAs the thread start.
        /// </summary>
        private void STAThreadStart()
        {
            VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::STAThreadStart, creating ImpersonateUser object...");

            // Locking on the type object serializes work across every instance in the process. Two
            // configure requests therefore never run their impersonation, connect and import steps
            // at the same time.
            lock (typeof(DVAConfigureSTAThread))
            {
                // Impersonate AS user when invoking Cypress DVA APIs.
                DVImpersonator impersonator = new DVImpersonator();

                CypressDvaAdapterResources dvaAdapter = null;

                try
                {
                    // Created inside the try and before impersonation begins, so the finally block
                    // can disconnect it whenever construction succeeded. A null adapter there
                    // means the constructor threw.
                    dvaAdapter = new CypressDvaAdapterResources();

                    if (impersonator != null)
                    {
                        try
                        {
                            impersonator.Begin();
                        }
                        catch (Exception e)
                        {
                            // The wrapper keeps the original exception as its inner exception and
                            // adds the domain and account to the message. The outer catch turns it
                            // into an ErrorResponse, so Connect never runs without the
                            // impersonated identity.
                            string msg = string.Format(Thread.CurrentThread.CurrentCulture, Resources.msgImpersonationFailed,
                                impersonator.DVDomain, impersonator.DVAccount, e.Message);

                            throw new Exception(msg, e);
                        }
                    }

                    VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::STAThreadStart, beginning impersonation...");
                    VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::STAThreadStart, username = {0}", DMSecurityHelper.GetCurrentUserName());

                    // Connects under the impersonated identity. Every import in
                    // ConfigureEachResource reuses this one connection.
                    dvaAdapter.Connect(_parms.DVName, _parms.DVServer);

                    ConfigureEachResource(dvaAdapter, _parms.IsDVConfigured, _parms.DVName, _parms.DocDMXml);

                    impersonator.End();

                    //Prepare a response message telling the caller that we succeeded.
                    this._retVal = new SuccessResponse().Xml;
                }
                catch (Exception e)
                {
                    // Failures from adapter construction, impersonation, connect or import all end
                    // up here as error XML. The return still runs the finally block, so cleanup
                    // and the signal happen on both paths.
                    this._retVal = new ErrorResponse(e).Xml;

                    return;
                }
                finally
                {
                    if (impersonator != null)
                    {
                        // Runs on both paths. The username trace that follows shows the identity
                        // after impersonation ends, and the impersonator is disposed last.
                        impersonator.End();

                        VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::STAThreadStart, done with impersonation.");
                        VerboseTrace.WriteLine(null, "In DVAConfigureSTAThread::STAThreadStart, username = {0}", DMSecurityHelper.GetCurrentUserName());

                        impersonator.Dispose();
                    }

                    if (_ResetEvent != null)
                    {
                        // The event is set before the adapter disconnects, so a released caller
                        // can read ReturnValue while Disconnect is still running on this thread.
                        // _retVal is already final at this point.
                        _ResetEvent.Set();
                    }

                    // Disconnect from DV if necessary.
                    if (dvaAdapter != null)
                    {
                        dvaAdapter.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Validates the message parameter.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="pramName">Name of the pram.</param>
        private static void ValidateMessageParameter(string paramValue, string pramName)
        {
            // Null and empty strings both fail, while text of only whitespace passes. The
            // ArgumentException message is formatted with the parameter name.
            if (string.IsNullOrEmpty(paramValue))
            {
                string message = string.Format(Thread.CurrentThread.CurrentCulture,
                    Resources.msgInvalidInputParamX, pramName);

                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// Imports to DV.
        /// </summary>
        /// <param name="dvaAdapter">The dva adapter.</param>
        /// <param name="cypressXMLFileToImport">The cypress XML file to import.</param>
        /// <param name="importTypeInfo">The import type info.</param>
        private static void ImportToDV(CypressDvaAdapterResources dvaAdapter,
            string cypressXMLFileToImport, CypressDvaImportTypeInfo importTypeInfo)
        {
            if (System.IO.File.Exists(cypressXMLFileToImport))
            {
                // For "C:\cfg\roles.xml" the import log becomes "roles.log" in the temp folder.
                // GetTempPath ends with a directory separator, so plain concatenation forms a
                // valid path. Two import files with the same base name share one log path.
                string fileName = System.IO.Path.GetFileNameWithoutExtension(cypressXMLFileToImport) + ".log";
                string tempPath = string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, "{0}{1}",
                    System.IO.Path.GetTempPath(),
                    fileName);

                dvaAdapter.Import(cypressXMLFileToImport, importTypeInfo.ImportType, tempPath);
            }
            else
            {
                string msg = string.Format(Thread.CurrentThread.CurrentCulture, Constants.MsgCannotFindFile,
                    cypressXMLFileToImport);

                // The exception leaves ConfigureEachResource, and STAThreadStart reports it as
                // error XML, so later managers are not configured.
                throw new System.IO.FileNotFoundException(msg);
            }
        }

        /// <summary>
        /// Determines whether [is DV configured] [the specified doc DM XML].
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>
        ///     <c>true</c> if [is DV configured] [the specified doc DM XML]; otherwise, <c>false</c>.
        /// </returns>
        private static bool GetIsDVConfigured(System.Xml.XmlDocument doc)
        {
            bool isConfigured = false;

            // Uses the first Settings element anywhere in the document. If there is none, the
            // result stays false.
            System.Xml.XPath.XPathNavigator settingsNode = doc.CreateNavigator().SelectSingleNode("//Settings");

            if (settingsNode != null)
            {
                string isDVStr = settingsNode.GetAttribute("DocuVaultConfigured", "");

                // Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding
                // whitespace. Any other attribute text throws FormatException to the caller.
                isConfigured = Convert.ToBoolean(
                    isDVStr,
                    System.Globalization.CultureInfo.InvariantCulture);
            }

            return isConfigured;
        }

        /// <summary>
        /// Gets the resource MGRS.
        /// </summary>
        /// <param name="dvName">Name of the dv.</param>
        /// <returns>ArrayList</returns>
        private static System.Collections.ArrayList GetResourceMgrs(string dvName)
        {
            // Managers are configured in insertion order: roles, recipients, stock, formats,
            // queues, indexes, then miscellaneous settings. UnusedResourceManager takes no DV name
            // and runs last.
            System.Collections.ArrayList resourceMgrs = new System.Collections.ArrayList();

            resourceMgrs.Add(new RoleManager(dvName));
            resourceMgrs.Add(new RecipientManager(dvName));
            resourceMgrs.Add(new StockManager(dvName));
            resourceMgrs.Add(new FormatManager(dvName));
            resourceMgrs.Add(new QueueManager(dvName));
            resourceMgrs.Add(new IndexManager(dvName));
            resourceMgrs.Add(new MiscSettingsManager(dvName));
            resourceMgrs.Add(new UnusedResourceManager());

            return resourceMgrs;
        }

        /// <summary>
        /// Configures the each resource.
        /// </summary>
        /// <param name="dvaAdapter">The dva adapter.</param>
        /// <param name="isDVConfigured">if set to <c>true</c> [is DV configured].</param>
        /// <param name="dvName">Name of the dv.</param>
        /// <param name="docDMXml">The doc DM XML.</param>
        private static void ConfigureEachResource(
            CypressDvaAdapterResources dvaAdapter,
            bool isDVConfigured, string dvName,
            System.Xml.XmlDocument docDMXml)
        {
            // To make the configure process simple, I make a ResourceManagersCollection include all ResourceManager types, Role,
            //   Recipient, Stock, Format and Queues. Then call each one's configure method to configre its member type resources, such
            //   as RoleManager's configure method to import roles to DV.
            System.Collections.ArrayList resourceMgrs = GetResourceMgrs(dvName);

            // Each element is cast to IConfigureCypressResource, so every manager in the list must
            // implement it or the foreach throws InvalidCastException.
            foreach (IConfigureCypressResource resourceMgr in resourceMgrs)
            {
                // Get a list of files need import generated by Resource Type manager.
                ConfigureResult cypressFilesToImport = resourceMgr.Configure(dvaAdapter, isDVConfigured, docDMXml);

                // A manager returns null when it has nothing to import, and that manager is then
                // skipped.
                if (cypressFilesToImport != null)
                {
                    foreach (ResourceImportInfo resourceInfo in cypressFilesToImport)
                    {
                        // Items marked ManualImport are skipped. All other items are imported at
                        // once, before the next manager's Configure runs, so one manager's imports
                        // are finished when the next manager starts.
                        if (!resourceInfo.ManualImport)
                        {
                            ImportToDV(dvaAdapter, resourceInfo.ImportFileFullPath, resourceInfo.ImportTypeInfo);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
