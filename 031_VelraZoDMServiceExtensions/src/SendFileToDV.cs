/*
 * Sends a file and its XML index values to the document vault and returns error text, or an empty
 * string on success. Service availability is checked first. A UNC file is copied into a shared
 * folder read from the registry when the vault and accounting servers differ, or when its server
 * is not the accounting server. A DVAUpdate message with the escaped file name then goes through
 * DVUpdaterClient. Response errors, or any exception, become the returned text.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

using Microsoft.Win32;

using Sage.DocumentManagement.Services;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMTasks;
using VelraZo.DMServiceManager;
using Sage.UI.AppShell;
using Sage.Xml;

namespace VelraZo.DMServiceExtensions
{
	/// <summary>
	/// Summary description for SendFileToDV.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ProgId("TMBS.DM.Services.SendFileToDV")]
	[Guid("91EFC5AC-E32E-4c85-8B6F-9F81E0CDCD6D")] 
	public class SendFileToDV : ISendFileToDV
	{
		#region ISendFileToDV Members
		public string SendFileToDocuVault(string fileNameWithPath, string xmlIndexes)
		{
			string docuVaultUpdateResult = string.Empty;
            string docuVaultUpdateError = string.Empty;
			try
			{
                // First verify that DocMon services are available
                VerifyDMServicesAreAvailable();
                
				MessageTypeDescriptor messageType = new MessageTypeDescriptor("DVAUpdate");
				bool copyFileToDVSharedFolder = false;
				string userName = System.Environment.UserName;
				string destFileName = string.Empty;
				string fileNameOnly = System.IO.Path.GetFileName(fileNameWithPath);

				// A relative path makes the Uri constructor throw, which the catch turns into the
				// returned error text.
				bool isFileLocationUNC = new Uri(System.IO.Path.GetDirectoryName(fileNameWithPath)).IsUnc;
				// Check if locaton is UNC
				string uncPath = string.Empty;
				bool servernameIsDifferent = false;
				string uncPathServerName = string.Empty;
				if (isFileLocationUNC)
				{
					uncPath = System.IO.Path.GetPathRoot(fileNameWithPath);
					// For a root of \\srv\share the split gives "", "", "srv", "share", so index 2
					// is the server name.
					string[] uncTokens = uncPath.Split('\\');
					if (uncTokens.Length >= 3)
					{
						uncPathServerName = uncTokens[2];
					}
					//get the accounting server name
					if (!Locator.IsDVAndAccountingServerSame())
						servernameIsDifferent = true;
					else if (string.Compare(uncPathServerName, Locator.GetAccountingServerName(), true) != 0)
						servernameIsDifferent = true;
				}
				// Copying happens whenever vault and accounting servers differ, or when they match
				// but the UNC server, compared without case, is not the accounting server. A local
				// path never copies.
				if (servernameIsDifferent)
				{
					// Get the DV Shared folder name - this is needed if the file location is UNC
					string dvSharedFolderPath = this.GetDVSharedPath(fileNameWithPath);
					// Copy the file to the DV Shared Folder if both of the above conditions are satisfied
					// Replace the file name in the message 
					if (dvSharedFolderPath.Length > 0)
					{
						// If the registry gives no shared folder, neither FileName nor
						// FileSharedInDV is set, and the message is sent without them.
						destFileName = System.IO.Path.Combine(dvSharedFolderPath, fileNameOnly);
						// A failed copy is returned as the error text and no message is sent.
						copyFileToDVSharedFolder = this.CopyFileToDVSharedFolder(fileNameWithPath, destFileName);
						if (!copyFileToDVSharedFolder)
							throw new DMBaseException("The file could not be copied to the Document Management shared folder.");
						messageType["FileName"] = SendFileToDV.RawEscape(destFileName);
						messageType["FileSharedInDV"] = "true";
					}
				}
				else
				{
					messageType["FileName"] = SendFileToDV.RawEscape(fileNameWithPath);
					messageType["FileSharedInDV"] = "false";
				}
				int retentionPeriod = -1;

				// Set other message attributes
				messageType["MethodName"] = "SendFileToDV";
				messageType["RetentionPeriod"] = retentionPeriod.ToString();
				messageType["Creator"] = userName.ToString();
				// Send the message
				using (DVUpdaterClient client = DVUpdaterClient.GetConfiguredInstance())
				{
					// The client is disposed after this single call.
					docuVaultUpdateResult = client.UpdateDocuVault(messageType.Xml, xmlIndexes);
				}
				MessageResponseCollection responseMessages = new MessageResponseCollection(docuVaultUpdateResult);
				// Only errors are read from the response; with none, the empty string signals
				// success.
				docuVaultUpdateError = (responseMessages.ErrorCount > 0 ? XmlStringEscape.UnEscape(responseMessages.Errors.FormattedErrorString) : string.Empty);
			}
			catch (Exception e)
			{
				docuVaultUpdateError = e.Message;
			}
			return docuVaultUpdateError;
		}

        /// <summary>
        /// Verifies that DocMon services are available
        /// </summary>
        protected static void VerifyDMServicesAreAvailable()
        {
            // When the policy is invalid, the thrown DMBaseException carries the policy
            // description, and SendFileToDocuVault returns it as text.
            RemoteAvailabilityPolicy remoteAvailabilityPolicy = new RemoteAvailabilityPolicy();
            if (!remoteAvailabilityPolicy.IsPolicyValid)
            {
                CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                string messageFormat = "Document Management services are not available.\n\n{0}";
                string message = string.Format(currentCulture,
                    messageFormat,
                    remoteAvailabilityPolicy.GetPolicyDescription(false));


                throw new DMBaseException(message);
            }
        }
		
		/// <summary>
		/// Returns false if the source is missing or the copy throws. File.Copy without overwrite
		/// throws when destFileName exists, so a same-named file in the shared folder gives false.
		/// </summary>
		private bool CopyFileToDVSharedFolder(string fileNameWithPath, string destFileName)
		{
			try
			{
				if (System.IO.File.Exists(fileNameWithPath))
				{
					System.IO.File.Copy(fileNameWithPath, destFileName);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Returns empty when the registry key is missing. A missing DVSharedFolder value makes
		/// ToString throw, which is logged before empty is returned.
		/// </summary>
		public string GetDVSharedPath(string fileNameWithPath)
		{
			string dvSharedFolderPath = string.Empty;
			try
			{
				RegistryKey regKey = Registry.LocalMachine;
				regKey = regKey.OpenSubKey(@"Software\Solvinor\General");
				if (regKey != null)
				{
					dvSharedFolderPath = regKey.GetValue("DVSharedFolder").ToString();
				}
			}
			catch (Exception e)
			{
                EventLogger.LogException(e);
				return dvSharedFolderPath;
			}
			return dvSharedFolderPath;
		}

        /// <summary>
        /// Order matters: &amp; is replaced first, so the &amp; inside later entities is not
        /// escaped again.
        /// </summary>
        static Tokens[] tokenTable = {
									 new Tokens("&", "&amp;"),
									 new Tokens("\"", "&quot;"),
									 new Tokens("'", "&apos;"),
									 new Tokens("<", "&lt;"),
									 new Tokens(">", "&gt;")
								 };
        
        /// <summary>
        /// Example: a&lt;b&amp;c becomes a&lt;b&amp;amp;c after the first token, then
        /// a&amp;lt;b&amp;amp;c; null is returned as null.
        /// </summary>
        private static string RawEscape(string nodeValue)
        {
            if (nodeValue == null)
            {
                return null;
            }

            foreach (Tokens t in tokenTable)
            {
                nodeValue = nodeValue.Replace(t.xml, t.token);
            }

            return nodeValue;
        }

        /// <summary>
        /// xml holds the character to replace, and token the entity written in its place.
        /// </summary>
        internal struct Tokens
        {
            public string xml;
            public string token;

            public Tokens(string x, string t)
            {
                xml = x;
                token = t;
            }
        }
		#endregion
	}
}
