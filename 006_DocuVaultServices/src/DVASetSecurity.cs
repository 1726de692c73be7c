/*
 * Applies the security carried in a message to one document. The document id is unescaped and
 * parsed, the security string is parsed into roles and users, and a security adapter is built from
 * the document adapter's Dva, machine name and DV name. The roles of DocType may be cleared first,
 * and then the message's roles are set. Users are then either set from the message or stripped
 * down to the owner. Exceptions from the parsing or adapter calls are not caught here.
 */
using System;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager;
using VelraZo.CypressDVAAdapters;
using Sage.Xml;

  
namespace DocuVaultServices
{
	/// <summary>
	/// Summary description for DVASetSecurity.
	/// </summary>
	class DVASetSecurity : IDVAUpdate
	{
		#region IDVAUpdate Members

        public string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, Sage.Messaging.MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
		{
            //Read data from message
            string cypDocIdStr = (reader["CypressDocId"] != null) ? reader["CypressDocId"] : "";
            string cypSecStr = (reader["CypressSecurity"] != null) ? reader["CypressSecurity"] : "";
            string docType = (reader["DocType"] != null) ? reader["DocType"] : "";
            string clearDocSec = (reader["ClearDocSecurity"] != null) ? reader["ClearDocSecurity"] : "";

            if (string.IsNullOrEmpty(cypDocIdStr) || string.IsNullOrEmpty(cypSecStr))
            {
                return new Sage.Messaging.ErrorResponse(reader.MessageId, new MessageTargetException(Resources.msgInvalidInputParam)).Xml;
            }

            string tempCypDocIdStr = Sage.Xml.XmlStringEscape.UnEscape(cypDocIdStr);
            CypressDocId cypDoc = new CypressDocId(tempCypDocIdStr);

            // The security string is parsed as given, without the unescaping applied to the id.
            CypressSecurity cypSec = new CypressSecurity(cypSecStr);
            CypressDvaAdapterSecurity secAdapter = new CypressDvaAdapterSecurity(adapter.Dva, adapter.MachineName, adapter.DVName);

            // With an empty DocType the existing roles stay in place when the new roles are set.
            if (docType.Length > 0)
            {
                //Clear the previous roles for this document type
                secAdapter.ClearSecurityRole(cypDoc, docType);
            }

            secAdapter.SetSecurityRoles(cypDoc, cypSec.Roles);

            // When ClearDocSecurity is exactly "true", the users in the message are ignored and
            // every non-owner user is removed instead.
            if(clearDocSec.Equals("true"))
            {
                CypressUserCollection secUsers = secAdapter.GetSecurityUsers(cypDoc);

                //the owner cannot be cleared
                foreach (CypressUser secUser in secUsers)
                {
                    if (!secUser.IsOwner)
                    {
                        secAdapter.ClearSecurityUser(cypDoc,secUser);
                    }
                }
            }
            else
            {
                secAdapter.SetSecurityUsers(cypDoc, cypSec.Users);
            }

			return new Sage.Messaging.SuccessResponse().Xml;
		}

		#endregion
    }
}
