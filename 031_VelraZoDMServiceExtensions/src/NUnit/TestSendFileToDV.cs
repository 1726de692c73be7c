/*
 * An NUnit fixture that sends one file to DocuVault. It builds an index string and a "DVAUpdate"
 * message descriptor, decides whether the file must first be copied to a shared DocuVault folder,
 * and posts both through DVUpdaterClient. The test throws if the parsed response reports any error
 * and asserts that the response is not empty. The two helpers copy the file and read the shared
 * folder path from the registry.
 */
using System;
using NUnit.Framework;
using VelraZo.DMCommon;
using VelraZo.DMServiceExtensions;
using System.IO;
using Microsoft.Win32;
using Sage.Messaging;
using Sage.Data.CRE.Transactional;
using Sage.Data.CRE;


namespace VelraZo.DMServiceExtensions.NUnit
{
	/// <summary>
	/// Tests sending a file to DocuVault.
	/// </summary>
	[TestFixture]	
	public class TestSendFileToDV
	{		
		public TestSendFileToDV()
		{		
            
		}

		[Test]
		public void SendFileToDV()
		{       
            SendFileToDV sendFileToDVInst = new SendFileToDV();    

              string idx = "Indexes";
               string idxName = "Index Name";
               string idxVal = "Value";
             string tsDocid = "1234";
               string tsJobid = "2345";
               string tsOtherIndex = "6789";
               string cpDocType = "TS_RFI_Attachment";
               string xmlIndex = "<" + idx + ">";
               // Each index becomes an element whose text comes from the name and value strings
               // above. TS_JC_Job is added twice with different values, and the finished string is
               // passed as the second argument to UpdateDocuVault.
               xmlIndex = xmlIndex + "<" + idxName + "=\"TS_PJ_DocID\" " + idxVal + "=\"" + tsDocid + "\" /><" + idxName + "=\"TS_JC_Job\" " + idxVal + "=\"" + tsJobid+ "\"/><" + idxName + "=\"TS_JC_Job\" " + idxVal + "=\"" + tsOtherIndex + "\"/><" + idxName + "=\"CP_DM_TYPE\" " + idxVal + "=\"" + cpDocType + "\"/>";
                xmlIndex = xmlIndex + "</" + idx + ">";


                MessageTypeDescriptor messageTypeDescriptor = new MessageTypeDescriptor("DVAUpdate");
                // The current Windows user name is sent as the Creator field.
                string response = Environment.UserName;
                string response1 = "";

                string filePathFullName = @"c:\Fileshared2\3-5-01 monthly status.doc"; 

                string sharedFileFullName = String.Empty;
                
                string sharedFilename = Path.GetFileName(filePathFullName);


                                
                string fileSharedIndocuvault = "false";               
                // Only the directory part is turned into a Uri, to test whether the file sits on a
                // UNC share. For the local path above IsUnc is false, so the else branch sends the
                // original path with FileSharedInDV set to "false".
                Uri targetUri = new Uri(Path.GetDirectoryName(filePathFullName));
                bool isTargetInUNC = targetUri.IsUnc;
                string rootLocation = string.Empty;

                bool otherSharedWorkSpace = false;
                string shatedWorkSpaceServerName = string.Empty;

                if (isTargetInUNC)
                {
                    rootLocation = Path.GetPathRoot(filePathFullName);

                    // For a UNC root such as \\server\share, splitting on backslash gives "", "",
                    // "server", "share", so index 2 is the server name.
                    string[] rootFolders = rootLocation.Split('\\');
                    if (rootFolders.Length >= 3)
                    {
                        shatedWorkSpaceServerName = rootFolders[2];
                    }

                    // A copy to the shared folder is needed when DocuVault and the accounting
                    // server differ, or when the share's server is not the accounting server. The
                    // server comparison ignores case.
                    if (Locator.IsDVAndAccountingServerSame() == false)
                    {
                        otherSharedWorkSpace = true;
                    }
                    else
                    {
                        if (String.Compare(shatedWorkSpaceServerName, Locator.GetAccountingServerName(), true) != 0)
                        {
                            otherSharedWorkSpace = true;
                        }
                    }
                }

                if (otherSharedWorkSpace)
                {
                    string dvSharedFolder = GetDVSharedPath(filePathFullName);
                    // If no shared folder path is found, neither FileName nor FileSharedInDV is
                    // set on the message.
                    if (dvSharedFolder.Length > 0)
                    {
                        sharedFileFullName = Path.Combine(dvSharedFolder, sharedFilename);                        
                        // The result of the copy is not checked, so FileName points at the shared
                        // copy even if the copy failed.
                        CopyFileToDVSharedFolder(filePathFullName, sharedFileFullName);
                        messageTypeDescriptor["FileName"] = sharedFileFullName;
                        fileSharedIndocuvault = "true";
                        messageTypeDescriptor["FileSharedInDV"] = fileSharedIndocuvault;
                    }
                }
                else
                {
                    messageTypeDescriptor["FileName"] = filePathFullName;
                    fileSharedIndocuvault = "false";
                    messageTypeDescriptor["FileSharedInDV"] = fileSharedIndocuvault;
                }


                int retentionPeriod = -1;

                messageTypeDescriptor["MethodName"] = "SendFileToDV";
                // The retention period is sent as the string "-1".
                messageTypeDescriptor["RetentionPeriod"] = retentionPeriod.ToString();
                messageTypeDescriptor["Creator"] = response;
                // invoke the document mgt to update the file into DV.
              

                using (DVUpdaterClient dmsClient = DVUpdaterClient.GetConfiguredInstance())
                {
                    // The client is disposed by the using block as soon as the response string is
                    // returned.
                    response1 = dmsClient.UpdateDocuVault(messageTypeDescriptor.Xml, xmlIndex);
                }

                MessageResponseCollection msgresponse = new MessageResponseCollection(response1);
                // The raw response text becomes the exception message, so an error fails the test
                // before the assertion runs.
                if (msgresponse.ErrorCount > 0)
                {
                    throw new SystemException(response1);
                }

                Assert.IsNotEmpty(response1, "SetFileTODV returned an empty string!");   
         }

        /// <summary>
        /// Returns false when the source file is missing or when File.Copy throws. File.Copy does
        /// not overwrite, so an existing destination file also gives false.
        /// </summary>
        bool CopyFileToDVSharedFolder(string fileNameWithPath, string destFileName)
        {
            try
            {
               if (File.Exists(fileNameWithPath))
                 {
                    File.Copy(fileNameWithPath, destFileName);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Reads DVSharedFolder under HKLM\Software\Timberline\General. It returns an empty string
        /// when the key is missing. If the value is missing, ToString on null throws; the exception
        /// is logged and an empty string is returned.
        /// </summary>
        public string GetDVSharedPath(string fileNameWithPath)
        {
            string sharedDataPath = String.Empty;
            try
            {
                RegistryKey HKLM = Registry.LocalMachine;
                HKLM = HKLM.OpenSubKey(@"Software\Timberline\General");
                if (HKLM != null)
                {
                    sharedDataPath = HKLM.GetValue("DVSharedFolder").ToString();
                }
            }
            catch (Exception exc)
            {
                Sage.Diagnostics.EventLogger.LogException(exc);
                return sharedDataPath;
               
            }
            return sharedDataPath;
        }
	}

}
