/*
 * Returns the document IDs from the adapter's batch list as escaped query-results XML inside a
 * success response. A missing or empty QueueName requests the unfiltered list; otherwise only that
 * queue's batches are requested.
 */
using System.Xml;
using System.Xml.XPath;

using Sage.Messaging;
using Sage.Xml;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using STO.LinkedSourceCodeFiles;

namespace DocuVaultServices
{
    internal class DVAGetBatchList : IDVAUpdate
    {
        #region IDVAUpdate Members

        public string DoUpdate(DVImpersonator impersonator, CypressDvaAdapterDocuments adapter,
            MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {

            string queueName = reader["QueueName"] != null ? reader["QueueName"] : "";

            DMQueryResultsCollection docIds = null;
            if (string.IsNullOrEmpty(queueName))
            {
                docIds = adapter.GetBatchList();
            }
            else
            {
                docIds = adapter.GetBatchList(queueName);
            }

            SuccessResponse successResponse = new SuccessResponse("QueryResultsXml");
            ReturnParam returnParam;

            // Escaping lets the nested results XML travel as a plain xsd:string value inside the
            // response XML.
            returnParam = new ReturnParam("QueryResultsXml", XmlStringEscape.Escape(docIds.ToXml()), "xsd:string");
            successResponse.ReturnParams.Add(returnParam);

            return successResponse.Xml;
        }

        #endregion
    }
}
