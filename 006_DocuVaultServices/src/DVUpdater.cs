/*
 * Parses an XML message type descriptor into a method name, server, vault name and demo flag, runs
 * the requested update on a separate STA thread, and returns that thread's result as response XML.
 * An empty method name, or an exception while parsing or running, produces ErrorResponse XML
 * instead, so failures come back to the caller as a string rather than as an exception.
 */
using System;
using System.Security.Principal;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    public class DVUpdater : IDVUpdater
    {
        public string UpdateDocuVault(string xmlTypeDescriptor, string argument)
        {
            VerboseTrace.WriteLine(null, "In DVAUpdateTarget::ReceiveMessage, message = {0}.", new object[] { xmlTypeDescriptor });
            VerboseTrace.WriteLine(null, "In DVAUpdateTarget::ReceiveMessage, argument = {0}.", new object[] { argument });

            string responseMessage;
            try
            {
                MessageTypeDescriptorReader typeDescriptor = new MessageTypeDescriptorReader(xmlTypeDescriptor);
                string methodName = typeDescriptor["MethodName"];
                string dvServer = typeDescriptor["DVServer"];
                string docuVault = typeDescriptor["DocuVault"];
                string isDemoModeString = typeDescriptor["IsDemoMode"];
                bool isDemoMode = false;
                // A missing or unparsable IsDemoMode value leaves isDemoMode false, because
                // TryParse writes false when parsing fails.
                if (!string.IsNullOrEmpty(isDemoModeString))
                {
                    bool.TryParse(typeDescriptor["IsDemoMode"], out isDemoMode);
                }
                // Missing server and vault names fall back to the local loopback address and the
                // name DocuVault, so only the method name is required.
                if (String.IsNullOrEmpty(dvServer))
                {
                    dvServer = "127.0.0.1";
                }
                
                if (String.IsNullOrEmpty(docuVault))
                {
                    docuVault = "DocuVault";
                }

                // Without a method name nothing runs, and the error response carries the
                // descriptor's message id.
                if (String.IsNullOrEmpty(methodName))
                {
                    responseMessage = new ErrorResponse(typeDescriptor.MessageId, new MessageTargetException(Resources.msgInvalidInputParam)).Xml;
                }
                else
                {
                    DVUpdateParams parms = new DVUpdateParams(methodName, typeDescriptor, argument, dvServer, docuVault, isDemoMode);
                    responseMessage = DoUpdateOnSTAThread(parms);
                }
            }
            catch (Exception ex)
            {
                responseMessage = new ErrorResponse(ex).Xml;
            }
            return responseMessage;
        }

        /// <summary>
        /// Starts the worker thread and blocks on its reset event until the thread signals, then
        /// reads ReturnValue, which makes the call synchronous. In demo mode the thread is never
        /// started, so ReturnValue is read as the newly built thread object holds it.
        /// </summary>
        private static string DoUpdateOnSTAThread(DVUpdateParams parms)
        {
            DVAUpdateSTAThread staThread = new DVAUpdateSTAThread(parms);
            //IS_DEMO_MODE - The virtual DocuVault handles this internally.
            if (!parms.IsDemoMode)
            {
	            staThread.Start();
	            staThread.ResetEvent.WaitOne();
            }
	        return staThread.ReturnValue;
        }
    }
}
