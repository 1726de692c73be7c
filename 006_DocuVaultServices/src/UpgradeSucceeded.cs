using System;
using System.IO;
using Sage.Messaging;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    public class UpgradeSucceeded : IUpgradeSucceeded
    {
        /// <summary>
        /// Lets us know if the DocuVault upgrade succeeded or not.
        /// </summary>
        /// <returns>Returns an Xml wrapped string true for success of false for fail.</returns>
        public string DidDocuVaultUpgradeSucceed()
        {
            // Any exception is returned as an error response rather than thrown to the caller.
            string result = new SuccessResponse().Xml; 
            try
            {
                if (!IsUpgradeSuccessful())
                    return new ErrorResponse().Xml;
            }
            catch (Exception ex)
            {
                return new ErrorResponse(ex).Xml;
            }
            return result;
        }

        /// <summary>
        /// Success means the old settings file is gone; the new file may or may not exist. Example:
        /// Old_ present gives false whatever the new file.
        /// </summary>
        private  bool IsUpgradeSuccessful()
        {
            string oldFile = Path.Combine(ServerLocator.ServerSettingsFolderPath, "Old_DocumentManagement.xml");
            string newFile = Path.Combine(ServerLocator.ServerSettingsFolderPath, "DocumentManagement.xml");

            return (
                       (!File.Exists(oldFile) && File.Exists(newFile))
                       ||
                       (!File.Exists(oldFile) && !File.Exists(newFile))
                   );
        }
    }
}
