using System;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// Reads and writes the vault security of a document or batch through the document-vault
    /// update service (GetDocSecurity / SetDocSecurity messages), as DvaMessageHelper sends its
    /// messages. A document secured by its document type holds the vault role named by the type's id.
    /// </summary>
    public static class DMDocumentSecurity
    {
        /// <summary>The permissions a document-type role gives on the documents of its type.</summary>
        private const CypressPermissions DocTypePermissions = CypressPermissions.Annotation | CypressPermissions.Checkin
            | CypressPermissions.Checkout | CypressPermissions.History | CypressPermissions.Open | CypressPermissions.Read | CypressPermissions.Write;

        /// <summary>The security of the document or batch; null when the service cannot give it (no such document).</summary>
        public static CypressSecurity GetDocSecurityViaMessage(CypressDocId docId)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "DMDocumentSecurity.GetDocSecurityViaMessage");
            MessageTypeDescriptor mtd = NewMessage(DvaMessageConstants.DvaUpdateMtdMethodNameGetDocSecurity, docId);
            MessageResponseCollection responses = Send(mtd);
            if (responses.Errors.Count > 0)
                return null;
            ISuccessResponse success = responses.Successes.Find(DvaMessageConstants.DvaUpdateMtdCypressSecurity);
            IReturnParam param = success == null ? null : success.ReturnParams.Find(DvaMessageConstants.DvaUpdateMtdCypressSecurity);
            return param == null || string.IsNullOrEmpty(param.Value) ? null : new CypressSecurity(Sage.Xml.XmlStringEscape.UnEscape(param.Value));
        }

        /// <summary>True when the document holds the role of document type docTypeId with some permission.</summary>
        public static bool IsDocumentSecuredViaDocTypeSecurity(CypressDocId docId, string docTypeId)
        {
            if (string.IsNullOrEmpty(docTypeId))
                return false;
            CypressSecurity security = GetDocSecurityViaMessage(docId);
            CypressRoleItem role = security == null ? null : security.Roles[docTypeId];
            return role != null && role.CypressPermissions != CypressPermissions.None;
        }

        /// <summary>
        /// Writes the document's own security; with clearDocTypeSecurity the role of document type
        /// docTypeId is taken off first, so the document is no longer secured by its type.
        /// </summary>
        public static void SetDocSecurity(CypressDocId docId, DocumentTypeCollection docTypes, CypressSecurity security,
            string docTypeId, bool clearDocTypeSecurity)
        {
            ArgumentValidator.ValidateNonNullReference(security, "security", "DMDocumentSecurity.SetDocSecurity");
            MessageTypeDescriptor mtd = NewMessage(DvaMessageConstants.DvaUpdateMtdMethodNameSetDocSecurity, docId);
            mtd[DvaMessageConstants.DvaUpdateMtdCypressSecurity] = security.ToXml();
            if (clearDocTypeSecurity && !string.IsNullOrEmpty(docTypeId) && docTypes != null && docTypes.Contains(docTypeId))
                mtd[DvaMessageConstants.DvaUpdateMtdDocType] = docTypeId;
            Send(mtd).ThrowExceptionIfErrorExists();
        }

        /// <summary>
        /// Secures the document by its document type: it gets the type's role; with clearDocSecurity
        /// its own user entries are cleared, with clearDocRoles the other roles it holds lose their
        /// permissions.
        /// </summary>
        public static void SetDocTypeSecurity(CypressDocId docId, string docTypeId, string dvName, DocumentTypeCollection docTypes,
            bool clearDocSecurity, bool clearDocRoles)
        {
            ArgumentValidator.ValidateNonEmptyString(docTypeId, "docTypeId", "DMDocumentSecurity.SetDocTypeSecurity");
            CypressSecurity security = new CypressSecurity();
            if (clearDocRoles)
            {
                CypressSecurity current = GetDocSecurityViaMessage(docId);
                if (current != null)
                {
                    foreach (CypressRoleItem role in current.Roles)
                    {
                        if (!string.Equals(role.Name, docTypeId, StringComparison.OrdinalIgnoreCase))
                            security.Roles.Add(role.Name, new CypressRoleItem(role.Name, dvName, CypressPermissions.None));
                    }
                }
            }
            security.Roles.Add(docTypeId, new CypressRoleItem(docTypeId, dvName, DocTypePermissions));
            MessageTypeDescriptor mtd = NewMessage(DvaMessageConstants.DvaUpdateMtdMethodNameSetDocSecurity, docId);
            mtd[DvaMessageConstants.DvaUpdateMtdCypressSecurity] = security.ToXml();
            mtd[DvaMessageConstants.DVAUpdateMtdClearDocSecurity] = clearDocSecurity ? "true" : "false";
            Send(mtd).ThrowExceptionIfErrorExists();
        }

        private static MessageTypeDescriptor NewMessage(string methodName, CypressDocId docId)
        {
            ClientLocator.CreateClientMessageBoard();
            MessageTypeDescriptor mtd = new MessageTypeDescriptor(DvaMessageConstants.DvaUpdateMtd);
            mtd[DvaMessageConstants.DvaUpdateMtdMethodName] = methodName;
            mtd[DvaMessageConstants.DvaUpdateIsDemoMode] = ClientLocator.IsDemoMode.ToString();
            mtd[DvaMessageConstants.DvaUpdateMtdCypressDocId] = Sage.Xml.XmlStringEscape.Escape(docId.ToXml());
            return mtd;
        }

        private static MessageResponseCollection Send(MessageTypeDescriptor mtd)
        {
            string response;
            using (DVUpdaterClient client = DVUpdaterClient.GetConfiguredInstance())
            {
                response = client.UpdateDocuVault(mtd.Xml, null);
            }
            return new MessageResponseCollection(response);
        }
    }
}
