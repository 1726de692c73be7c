/*
 * Collects the literal index, document type and settings XML names as shared constants, so each
 * string is written once and referenced by name. DMIndexNames also offers GetRoutingIndexes, which
 * gathers the routing-related index names into a list. DMXmlQueryExprHelper builds its query
 * conditions from these same index constants. The classes hold no instance state and need no call
 * order.
 */
using System.Collections.Generic;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// List of supported DocuVault index names - used in the CF, ID, G2B, and Server, to avoid duplications
    /// </summary>
    public class DMIndexNames
    {
        /// <summary>
        /// Being const, these values are copied into each referencing assembly at compile time, so
        /// a changed string reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string IndexDMInvoiceNumber = "TS_DM_InvoiceNumber";
        public const string IndexAPVendorNumber = "TS_AP_Vendor";
        public const string IndexEQEquipmentId = "TS_EQ_EquipmentID";
        public const string IndexJCJob = "TS_JC_Job";
        public const string IndexJCExtra = "TS_JC_Extra";
        public const string IndexJCCostCode = "TS_JC_CostCode";
        public const string IndexJCCategory = "TS_JC_Category";
        public const string IndexJCCommitment = "TS_JC_Commitment";
        public const string IndexPMProperty = "TS_PM_Property";
        public const string IndexPMUnit = "TS_PM_Unit";
        public const string IndexPMLease = "TS_PM_Lease";
        /// <summary>
        /// DMXmlQueryExprHelper.DocId queries this index with Is, and
        /// DocLinkedToVendorAndInvoiceExclDocId uses it with IsNot to leave one document out.
        /// </summary>
        public const string IndexDMDocId = "TS_DM_DocID";
        /// <summary>
        /// Linked-document queries compare this index against the literal value "1.0".
        /// </summary>
        public const string IndexDMLinked = "TS_DM_Linked";
        /// <summary>
        /// Unlike its neighbours, this value has no prefix and contains spaces, so it must be used
        /// exactly as written.
        /// </summary>
        public const string IndexCypDocLogicalPageCount = "Document Logical Page Count";
        public const string IndexDMTitle = "TS_DM_Title";
        public const string IndexDMCodingStamp = "TS_DM_CodingStamp";
        public const string IndexDMReceivedStamp = "TS_DM_ReceivedStamp";
        /// <summary>
        /// AllDocs queries this index with Is and an empty value, and DocType queries it with the
        /// escaped type name.
        /// </summary>
        public const string IndexDMType = "CP_DM_TYPE";
        public const string IndexDMConf1 = "TS_DM_Confidential1";
        public const string IndexDMConf2 = "TS_DM_Confidential2";
        public const string IndexDMFormerDocType = "TS_DM_FormerDocType";
        public const string IndexDMDateReceived = "TS_DM_DateReceived";
        public const string IndexDMCompany = "TS_Company";
        /// <summary>
        /// DocLinkedToVendorAndInvoice adds this index as a condition, while the ExclDataFolder
        /// variant leaves it out.
        /// </summary>
        public const string IndexDMDataFolderId = "TS_DM_DataFolderId";
        public const string IndexRMUnit = "TS_RM_Unit";
        public const string IndexRMProperty = "TS_RM_Property";
        public const string IndexWorkflowStatus = "TS_DM_RouteStatus";
        public const string IndexDocumentStatus = "TS_DM_DocumentStatus";
        public const string IndexFinalOwner = "TS_DM_FinalOwner";
        public const string IndexWorkflowFinalOwnerId = "TS_DM_FinalOwnerId";
        public const string IndexWorkflowName = "TS_DM_RoutingListName";
        public const string IndexWorkflowRecipient = "TS_DM_Recipient";
        public const string IndexWorkflowRecipientId = "TS_DM_RecipientId";
        public const string IndexWorkflowNeedToRespondRecipient = "TS_DM_RecipientNeedToRespond";
        public const string IndexWorkflowNeedToRespondRecipientId = "TS_DM_RecipientNeedToRespondId";
        public const string IndexWorkflowSender = "TS_DM_Sender";
        public const string IndexWorkflowSenderId = "TS_DM_SenderId";
        public const string IndexWorkflowEndDate = "TS_DM_RoutingListEndDate";
        public const string IndexDueDate = "TS_DM_DueDate";
        public const string IndexExpirationDate = "TS_DM_ExpirationDate";
        public const string IndexRouteTrackingId = "TS_DM_RouteTrackingId";
        public const string IndexRouteTime = "TS_DM_RoutingTime";
        public const string IndexRouteActionTime = "TS_DM_RoutingActionTime";
        public const string IndexDMDateReviewed = "TS_DM_DateReviewed";
        public const string IndexDMDateApproved = "TS_DM_DateApproved";
        public const string IndexPJDocID = "TS_PJ_DocID";
        public const string IndexDMReviewedStamp = "TS_DM_ReviewedStamp";
        public const string IndexDMApprovedStamp = "TS_DM_ApprovedStamp";

        /// <summary>
        /// Returns the 21 routing-related names in a fixed order. A new list is built on each call,
        /// so a caller may change it without affecting other callers.
        /// </summary>
        public static List<string> GetRoutingIndexes()
        {
            List<string> indexes = new List<string>();
            indexes.Add(IndexWorkflowStatus);
            indexes.Add(IndexDocumentStatus);
            indexes.Add(IndexFinalOwner);
            indexes.Add(IndexWorkflowFinalOwnerId);
            indexes.Add(IndexWorkflowName);
            indexes.Add(IndexWorkflowRecipient);
            indexes.Add(IndexWorkflowRecipientId);
            indexes.Add(IndexWorkflowNeedToRespondRecipient);
            indexes.Add(IndexWorkflowNeedToRespondRecipientId);
            indexes.Add(IndexWorkflowSender);
            indexes.Add(IndexWorkflowSenderId);
            indexes.Add(IndexWorkflowEndDate);
            indexes.Add(IndexDueDate);
            indexes.Add(IndexExpirationDate);
            indexes.Add(IndexRouteTrackingId);
            indexes.Add(IndexRouteTime);
            indexes.Add(IndexRouteActionTime);
            // Review and approval dates and stamps count as routing indexes even though their
            // constant names lack a Workflow or Route prefix. Nothing derives this list from the
            // constants, so a new routing index must be added here by hand.
            indexes.Add(IndexDMDateReviewed);
            indexes.Add(IndexDMDateApproved);
            indexes.Add(IndexDMReviewedStamp);
            indexes.Add(IndexDMApprovedStamp);
            return indexes;
        }
    }

    /// <summary>
    /// List of supported DocuVault document type names - used in the CF, ID, G2B, and Server, to avoid duplications
    /// </summary>
    public class DMDocTypeNames
    {
        /// <summary>
        /// Of these types, only Unlinked and History have a description in DMDocTypeDescriptions.
        /// </summary>
        public const string DocTypeAPInvoice = "TS_APInvoice";
        public const string DocTypeUnlinked = "TS_Unlinked";
        public const string DocTypeHistory = "TS_History";
    }

    /// <summary>
    /// List of supported DocuVault document type descriptions - used in the CF and G2B
    /// </summary>
    public class DMDocTypeDescriptions
    {
        /// <summary>
        /// Paired by name with DocTypeUnlinked and DocTypeHistory. Nothing enforces the pairing, so
        /// a new type needing a description must be added in both classes.
        /// </summary>
        public const string DocTypeUnlinkedDesc = "Unlinked";
        public const string DocTypeHistoryDesc = "History";
    }

    /// <summary>
    /// List of supported DocuVault settings xml constants - used in the CF, ID, G2B, and Server, to avoid duplications
    /// </summary>
    public class DMSettingsXmlConstants
    {
        /// <summary>
        /// XML names are case-sensitive, so these strings must match exactly the names used when
        /// the settings XML was written.
        /// </summary>
        public const string GroupIdAttr = "GroupID";
        public const string LogonIdAttr = "LogonID";
        public const string DomainAttr = "Domain";
        public const string SageUserName = "SageUserName";
        public const string EmailAttr = "Email";
        public const string FinalOwnerInboxAttr = "FinalOwnerInbox";
        public const string NameAttr = "Name";
        public const string OldNameAttr = "OldName";
        public const string OldLogonIdAttr = "OldLogonId";
        public const string OldDomainAttr = "OldDomain";
        public const string DeleteAttr = "Delete";
        public const string PrivilegedAttr = "Privileged";
        public const string PowerOpAttr = "PowerOp";
        public const string Conf1Attr = "Confidential1";
        public const string Conf2Attr = "Confidential2";
        /// <summary>
        /// This is the element name, unlike the Attr-suffixed attribute names around it.
        /// </summary>
        public const string SettingsElem = "Settings";
        public const string DVConfiguredAttr = "DocuVaultConfigured";
        public const string SageUserId = "SageUserId";
        public const string SageSecurityUpgraded = "SageSecurityUpgraded";
    }
}
