/*
 * Looks up the roles and users that hold security on one DocuVault document and returns them as
 * escaped CypressSecurity XML in a success response. The document id arrives escaped in the
 * CypressDocId parameter and is unescaped before it is parsed. A missing or empty value gives an
 * error response.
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
    internal class DVAGetSecurity : IDVAUpdate
    {
        #region IDVAUpdate Members

        public string DoUpdate(DVImpersonator impersonator, CypressDvaAdapterDocuments adapter,
            MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            string cypDocIdXml = reader["CypressDocId"] != null ? reader["CypressDocId"] : "";
            if (string.IsNullOrEmpty(cypDocIdXml))
            {
                return new ErrorResponse(reader.MessageId,
                    new MessageTargetException("Invalid input parameter")).Xml;
            }

            string theCypressDocId = XmlStringEscape.UnEscape(cypDocIdXml);

            CypressDocId cypDocId = new CypressDocId(theCypressDocId);

            // The security adapter is built from the documents adapter's DVA object, machine name
            // and DV name, so it works against the same DocuVault connection. The roles and users
            // it returns are gathered into one CypressSecurity object.
            CypressDvaAdapterSecurity security = new CypressDvaAdapterSecurity(
                ((CypressDvaAdapterBase)adapter).Dva,
                ((CypressDvaAdapterBase)adapter).MachineName, 
                ((CypressDvaAdapterBase)adapter).DVName);

            CypressSecurity cypSecurity = new CypressSecurity();

            cypSecurity.Roles = security.GetSecurityRoles(cypDocId);
            cypSecurity.Users = security.GetSecurityUsers(cypDocId);

            SuccessResponse successResponse = new SuccessResponse("CypressSecurity");
            ReturnParam returnParam;

            returnParam = new ReturnParam("CypressSecurity", XmlStringEscape.Escape(cypSecurity.ToXml()), "xsd:string");
            successResponse.ReturnParams.Add(returnParam);

            return successResponse.Xml;
        }

        #endregion
    }
}
