/*
 * Runs one DocuVault update request, described by a DVUpdateParams, under an impersonated account
 * and returns the outcome as an XML string. In demo mode the constructor does the work at once on
 * the calling thread. Otherwise the constructor prepares a single-threaded-apartment thread and an
 * unsignaled AutoResetEvent; the caller calls Start, waits on ResetEvent and then reads
 * ReturnValue. The worker connects to the vault, maps MethodName to an IDVAUpdate handler and
 * stores its result. An unknown name or any exception stores ErrorResponse XML instead, so
 * failures come back as text rather than escaping the thread.
 */
using System;
using System.Xml;
using System.Security.Principal;
using System.Threading;
using System.Resources;
using Sage.Messaging;
using STO.LinkedSourceCodeFiles;

namespace DocuVaultServices
{
    internal class DVAUpdateSTAThread
    {
        Thread _theThread = null;
        DVUpdateParams _parms = null;
        /// <summary>
        /// Holds the handler's XML or an ErrorResponse, and stays empty until the worker finishes.
        /// </summary>
        string _retVal = "";
        AutoResetEvent _ResetEvent = null;

        private DVAUpdateSTAThread()
        {

        }

        public DVAUpdateSTAThread(DVUpdateParams parms)
        {
            _parms = parms;
            // Demo mode runs synchronously inside the constructor, so no thread or event is
            // created and ResetEvent stays null.
            if (_parms.IsDemoMode)
            {
                STAThreadStart();
            }
            else
            {
                _ResetEvent = new AutoResetEvent(false);
                Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, creating new thread...");
                _theThread = new Thread(new ThreadStart(STAThreadStart));
                Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, initial thread state = {0}.", _theThread.GetApartmentState().ToString());
                // The apartment state has to be set before the thread starts; setting it
                // afterwards throws.
                _theThread.SetApartmentState(ApartmentState.STA);
                Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::DVAUpdateSTAThread, now thread state = {0}.", _theThread.GetApartmentState().ToString());
            }
        }

        public AutoResetEvent ResetEvent
        {
            get { return _ResetEvent; }
        }

        public string ReturnValue
        {
            get { return _retVal; }
        }

        /// <summary>
        /// Call this only outside demo mode, where the constructor has created the thread.
        /// </summary>
        public void Start()
        {
            _theThread.Start();
        }
        private void STAThreadStart()
        {
            Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, creating ImpersonateUser object...");

            // Locking on the type object serializes every instance in the process, so only one
            // update, with its impersonation and connection, runs at a time.
            lock (typeof(DVAUpdateSTAThread))
            {
                DVImpersonator impUser = new DVImpersonator();
                VelraZo.DMBusiness.CypressDvaAdapterDocuments dvaDocuments = null;
                try
                {
                    dvaDocuments = new VelraZo.DMBusiness.CypressDvaAdapterDocuments();

                    VelraZo.DMBusiness.ConfigurationMediatorLight configMedia =
                        VelraZo.DMBusiness.ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer());

                    Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, before impersonation...");
                    Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",
                        VelraZo.DMCommon.DMSecurityHelper.GetCurrentUserName());

                    if (impUser != null)
                    {
                        try
                        {
                            impUser.Begin();
                        }
                        catch (Exception ex)
                        {
                            // Wraps the failure with the configured domain and account. The outer
                            // catch turns it into an ErrorResponse, and the finally block still
                            // calls End.
                            string msg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                                Resources.msgImpersonationFailed,
                                impUser.DVDomain, impUser.DVAccount, ex.Message);

                            throw new Exception(msg, ex);
                        }
                    }

                    Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, beginning impersonation...");
                    Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",
                        VelraZo.DMCommon.DMSecurityHelper.GetCurrentUserName());

                    // The connection is made only after impersonation has begun; if Begin threw,
                    // this step is skipped.
                    dvaDocuments.Connect(_parms.DVName, _parms.DVServer);
                    IDVAUpdate idvaCallpoint = null;

                    // Names are matched case-sensitively. "Unlink" and "MoveToHistory" share
                    // DVAUnlinkDoc, and any name not listed yields a default ErrorResponse without
                    // calling a handler.
                    if (_parms.MethodName == "Unlink" ||
                        _parms.MethodName == "MoveToHistory")
                    {
                        idvaCallpoint = new DVAUnlinkDoc();
                    }
                    else if (_parms.MethodName == "DoQuery")
                    {
                        idvaCallpoint = new DVAQuery();
                    }
                    else if (_parms.MethodName == "Update")
                    {
                        idvaCallpoint = new DVAUpdateDoc();
                    }
                    else if (_parms.MethodName == "GetInvoicesAssociatedWithDM")
                    {
                        idvaCallpoint = new DVAGetInvoicesLinkedWithDM();
                    }
                    else if (_parms.MethodName == "SetDocSecurity")
                    {
                        idvaCallpoint = new DVASetSecurity();
                    }
                    else if (_parms.MethodName == "GetDocSecurity")
                    {
                        idvaCallpoint = new DVAGetSecurity();
                    }
                    else if (_parms.MethodName == "RenameDocType")
                    {
                        idvaCallpoint = new DVARenameDocType();
                    }
                    else if (_parms.MethodName == "GetBatchList")
                    {
                        idvaCallpoint = new DVAGetBatchList();
                    }
                    else if (_parms.MethodName == "RouteDocument")
                    {
                        idvaCallpoint = new DVARouteDocument();
                    }
                    else if (_parms.MethodName == "SetWorkflowIndexes")
                    {
                        idvaCallpoint = new DVASetWorkflowIndexes();
                    }
                    else if (_parms.MethodName == "SendFileToDV")
                    {
                        idvaCallpoint = new DVASendFileToDV();
                    }
                    else
                    {
                        _retVal = new ErrorResponse().Xml;
                    }

                    if (idvaCallpoint != null)
                    {
                        // Each handler gets the impersonator, the connected documents adapter, the
                        // message reader and argument, and the configuration mediator, and returns
                        // the XML that is stored as the result.
                        _retVal = idvaCallpoint.DoUpdate(impUser, dvaDocuments, _parms.Reader, _parms.MessageArg, configMedia);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a failed connect or handler, becomes error XML, so
                    // the caller always gets a string.
                    _retVal = new ErrorResponse(ex).Xml;
                }
                finally
                {
                    if (impUser != null)
                    {
                        // End runs even if Begin failed, and then the impersonator is disposed.
                        impUser.End();
                        Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, done with impersonation.");
                        Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DVAUpdateSTAThread::STAThreadStart, username = {0}",
                            VelraZo.DMCommon.DMSecurityHelper.GetCurrentUserName());
                        impUser.Dispose();
                    }

                    // ===================================================
                    // Code for releasing AutoResetEvent unsafe object
                    // ===================================================
                    if (!_parms.IsDemoMode && _ResetEvent != null)
                    {
                        // Signals the waiting caller once the result is stored; in demo mode there
                        // is no waiter. The signal comes before Disconnect, so the caller may
                        // resume while the disconnect is still in progress.
                        _ResetEvent.Set();
                    }

                    // This is null when the adapter's constructor threw, leaving nothing to
                    // disconnect.
                    if (dvaDocuments != null)
                    {
                        dvaDocuments.Disconnect();
                    }
                }
            }
        }
    }
}
