/*
 * Runs a DocuVault query whose query XML arrives in msgArg and returns the results as escaped XML
 * in the QueryResultsXml parameter. Empty query XML yields an error response. DocType defaults to
 * DMDocument when it is absent.
 */
using System;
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
    internal class DVAQuery : IDVAUpdate 
    {
        #region IDVAUpdate Members

        public string DoUpdate(DVImpersonator impersonator, CypressDvaAdapterDocuments adapter,
            MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            string sourceXml = msgArg == null ? "" : msgArg.ToString();

            string docTypeString = reader["DocType"] != null ? reader["DocType"] : "";
            string depthString = reader["QueryDepth"] != null ? reader["QueryDepth"] : "";

            if (string.IsNullOrEmpty(sourceXml))
            {
                return new ErrorResponse(reader.MessageId,
                    new MessageTargetException(
                    Resources.msgInvalidInputParam)).Xml;
            }

            CypressDocType docType = CypressDocType.DMDocument;
            if (!string.IsNullOrEmpty(docTypeString))
            {
                docType = CypressDocId.TypeFromString(docTypeString);
            }

            DMQueryResultsCollection results = null;

            // Without QueryDepth the adapter's overload without a depth runs. Otherwise the text
            // must parse as a 32-bit integer, because Convert.ToInt32 throws FormatException or
            // OverflowException and the exception leaves DoUpdate.
            if (string.IsNullOrEmpty(depthString))
            {
                results = adapter.DoQuery(
                    sourceXml,
                    docType,
                    configMed.IndexList);
            }
            else
            {
                int queryDepth = Convert.ToInt32(depthString);

                results = adapter.DoQuery(sourceXml, docType, configMed.IndexList, queryDepth);
            }

            SuccessResponse successResponse = new SuccessResponse("QueryResultsXml");
            ReturnParam returnParam;

            // Escaping lets the results XML travel as a plain xsd:string inside the response.
            returnParam = new ReturnParam("QueryResultsXml", XmlStringEscape.Escape(results.ToXml()), "xsd:string");
            successResponse.ReturnParams.Add(returnParam);

            return successResponse.Xml;
        }

        #endregion
    }
}
