using Sage.Messaging;

using VelraZo.DMCommon;

namespace VelraZo.DMData
{
    /// <summary>
    /// A derived remote persist class that writes the DocumentManagement.xml file to
    /// the server settings.  
    /// </summary>
    public class RemoteSettingsXmlPersist : RemoteXmlPersist
    {
        bool _persistToDocuVault;

        #region Public API

        /// <summary>
        /// Get/set value indicating whether DocuVault should be reconfigured with
        /// these settings.
        /// </summary>
        public bool PersistToDocuVault
        {
            get
            {
                return _persistToDocuVault;
            }
            set
            {
                _persistToDocuVault = value;
            }
        }

        #endregion
        
        protected override void OnBeforeSendMessage(MessageTypeDescriptor mtd)
        {
            // Replacing the message id sends the request to the settings handler instead of the
            // plain xml persist handler.
            mtd.MessageId = "SettingsXmlPersist";

            mtd["DocuVaultName"] = ClientLocator.DocuVaultName;
            // The flags travel as the strings "true" and "false", the values the local persist
            // side compares against.
            mtd["PersistToDocuvault"] = _persistToDocuVault ? "true" : "false";
            mtd["PersistDmSettingsXml"] = "true";
        }
    }
}
