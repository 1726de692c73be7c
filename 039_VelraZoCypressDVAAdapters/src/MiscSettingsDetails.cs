using System.Xml;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>The e-mail server settings of DocumentManagement.xml (EmailSetup: Server, Port, SenderEmail).</summary>
    public class MiscSettingsDetails
    {
        private readonly string _server = "";
        private readonly string _port = "";
        private readonly string _senderEmail = "";

        /// <summary>emailSetup may be null (no EmailSetup element): every value is then empty.</summary>
        public MiscSettingsDetails(XmlNode emailSetup)
        {
            XmlElement element = emailSetup as XmlElement;
            if (element != null)
            {
                _server = element.GetAttribute("Server");
                _port = element.GetAttribute("Port");
                _senderEmail = element.GetAttribute("SenderEmail");
            }
        }

        public string Server
        {
            get { return _server; }
        }

        public string Port
        {
            get { return _port; }
        }

        public string SenderEmail
        {
            get { return _senderEmail; }
        }
    }
}
