/*
 * Reads settings from a document type's XML by putting a chosen fragment into the service
 * manager's shared state and then asking the manager for a response. The constructor clears the
 * service-chain state. InitStateForSpecification loads DocTypeXml and either sets or removes the
 * ContextXml entry. GetDisplayConditions then reads a boolean, but only when the manager reports a
 * service id.
 */
using System.Xml;
using Sage.Xml;
using VelraZo.DMServiceManager;
using VelraZo.DMIndex;
using Sage.Diagnostics;


namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Retrieves data from a document type
    /// </summary>
    public class DocumentTypeDataReader
    {
        private DocumentType _docType;
        private ServiceManager _serviceManager;

        private DocumentTypeDataReader()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DocumentTypeDataReader(DocumentType docType, ServiceManager sm)
        {
            // Only the service manager is checked here. InitStateForSpecification reads
            // docType.DocTypeXml, so callers must also pass a non-null document type.
            ArgumentValidator.ValidateNonNullReference(sm, "sm", "DocumentTypeDataReader.DocumentTypeDataReader");
            _docType = docType;
            _serviceManager = sm;
            // Clearing the chain scope first keeps values left by earlier callers, such as an old
            // ContextXml, out of this reader's requests.
            _serviceManager.ServiceState.Clear(ServiceStateScope.ServiceChain);
        }

        public bool GetDisplayConditions()
        {
            bool dispConditions = GetDisplayConditionsSpecification();

            return dispConditions;
        }

        private bool GetDisplayConditionsSpecification()
        {
            bool dispConditions = false;
            InitStateForSpecification("Document/DisplayConditions");
            
            if(_serviceManager.HasServiceId)
            {
                // Without a service id the result stays false, so an unanswered request reads as
                // no display conditions.
                dispConditions = _serviceManager.GetBooleanResponse();
            }
            
            return dispConditions;
        }

        private void InitStateForSpecification(string xpath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_docType.DocTypeXml);
            XmlNode xmlSpecNode = xmlDoc.SelectSingleNode(xpath);
            
            if(xmlSpecNode != null)
            {
                _serviceManager.ServiceState["ContextXml"] = xmlSpecNode.OuterXml;
            }
            else
            {
                // Removing the entry when the path matches nothing stops a fragment from an
                // earlier call being used as context.
                _serviceManager.ServiceState.RemoveValue("ContextXml",ServiceStateScope.ServiceChain);
            }
        }
    }
}
