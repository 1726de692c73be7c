/*
 * Holds the element, attribute, value, file-name and XPath strings used to build and read the
 * import and export XML, plus one method that starts a settings document. CreateDVRoot checks its
 * arguments, creates an element named by AttrRootDVSettings and tags it with the name passed in
 * under the attribute named by DVRoot. The XPath strings that contain {0} are templates that
 * callers fill with String.Format before selecting.
 */
using System.Xml;
using System.Xml.XPath;
using System.Resources;
using System.Security.Permissions;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Xml;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Common class that contains constants and methods shared by DocuVault import and export between the client and server. 
    /// Should really be scoped to VelraZo.LTS.Common, but is not because phase 5.4 does not do anything with the
    /// model.
    /// </summary>
    public static class CypressImportXmlHelper
    {
        /// <summary>
        /// CreateDVRoot uses this as an attribute name on the root element, not as an element name.
        /// </summary>
        public const string DVRoot = "docuvault_name";
        public const string ElemDeleteList = "delete_obj_list";
        public const string ElemRenameList = "rename_obj_list";
        public const string ElemIndexList = "index_list";
        public const string ElemRoleList = "role_list";
        public const string AttrIdx = "index";
        public const string AttrObjName = "obj_name";
        public const string AttrNewName = "new_name";
        public const string AttrQueue = "imaging_queue";

        public const string ElemIdxType = "inx_type";
        public const string ElemIdxLength = "length";
        public const string ElemIdxFolderMask = "folder_mask";
        public const string AttrIdxDisplayValAsKB = "display_as_kb_folder";
        public const string AttrIdxDisplayValAsSub = "display_value_as_subfolders";
        public const string ElemIdxDescription = "description";

        public const string ElemSecurity = "security";
        public const string ElemRole = "role";
        public const string ElemRecipient = "recipient";
        public const string AttrRootDV = "docuvault";
        public const string AttrPermission = "permission";
        public const string AttrRootDVSettings = "docuvault_settings";

        public const string ElemRoleType = "role_type";
        public const string ElemRoleTypeSuper = "super_role";
        public const string ElemRoleTypeAdmin = "admin_role";
        public const string ElemRoleTypeMaster = "master_role";

        public const string ElemMembers = "members";
        public const string ElemUser = "user";
        public const string AttrDomainName = "domain_name";
        public const string AttrAccountName = "account_name";
        public const string ValRoleDMUser = "DMUser";
        public const string ValRoleSuper = "Super Role";
        public const string ValRoleExport = "Export Role";
        public const string ValRoleImport = "Import Role";
        public const string ValRoleODBC = "ODBC Access Role";
        public const string ValRoleDmDocUser = "DMDocUser";
        public const string ValRoleConf1 = "Confidential1";
        public const string ValRoleConf2 = "Confidential2";
        public const string ValRoleConf1Doc = "DMDocConfidential1";
        public const string ValRoleConf2Doc = "DMDocConfidential2";
        public const string ValRoleConf1AndConf2Doc = "DMDocConfidential1And2";
        public const string ExportIdxsFileName = "DocuVault_indexes.xml";
        public const string ExportRolesFileName = "DocuVault_roles.xml";
        public const string ExportABFileName = "DocuVault_address_book.xml";
        public const string ExportImageboxesFileName = "DocuVault_all_imgboxes.xml";
        public const string ExportBannersFileName = "DocuVault_banners.xml";
        public const string ExportBundlesFileName = "DocuVault_bundles.xml";
        public const string ExportDevicesFileName = "DocuVault_devices.xml";
        public const string ExportDVParamsFileName = "DocuVault_dv_params.xml";
        public const string ExportFormatsFileName = "DocuVault_formats.xml";
        public const string ExportImagingFileName = "DocuVault_imaging.xml";
        public const string ExportRdbGroupsFileName = "DocuVault_rdm_groups.xml";
        public const string ExportRegionsFileName = "DocuVault_regions.xml";
        public const string ExportStockSubsFileName = "DocuVault_stock_subs.xml";
        public const string ExportStocksFileName = "DocuVault_stocks.xml";
        public const string ExportImagingQueues = "DocuVault_img_queues.xml";

        // These two don't end in '.xml' because they are converted after the import has happened
        public const string QueuesImportFileName = "Queues";
        public const string IndexesImportFileName = "Indexes";

        /// <summary>
        /// The leading // matches Operator elements under a DocumentManagementConfiguration element
        /// at any depth. Each Operator found is a separate node, so callers get every operator, not
        /// just the first.
        /// </summary>
        public const string SelectDmOperatorXPath = "//DocumentManagementConfiguration/Operators/Operator";
        /// <summary>
        /// translate maps only the ASCII letters a-z to A-Z on the LogonID attribute. The match
        /// ignores case only if the value put into {0} is already in upper case. For example,
        /// LogonID "abc1" becomes "ABC1", which matches a filled value of "ABC1" but not "abc1".
        /// Letters outside a-z are compared as they are.
        /// </summary>
        public const string SelectSingleDmOperatorXPath = "//DocumentManagementConfiguration/Operators/Operator[translate(@LogonID, 'abcdefghijklmnopqrstuvwxyz', 'ABCDEFGHIJKLMNOPQRSTUVWXYZ') = '{0}']";
        /// <summary>
        /// Uses the same upper-casing rule as the LogonID template, but on the OldLogonId
        /// attribute. XPath attribute names are case-sensitive, so the spelling "OldLogonId" must
        /// match the document exactly.
        /// </summary>
        public const string SelectSingleDmOperatorOldLogonIdXPath = "//DocumentManagementConfiguration/Operators/Operator[translate(@OldLogonId, 'abcdefghijklmnopqrstuvwxyz', 'ABCDEFGHIJKLMNOPQRSTUVWXYZ') = '{0}']";
        public const string SelectDmOperatorGroupXPath = "//DocumentManagementConfiguration/OperatorGroups/Group";

        /// <summary>
        /// Create the root DocuVault element in the specified document
        /// </summary>
        /// <param name="docBuilder">document to add it to</param>
        /// <param name="dvName">docuvault name</param>
        /// <returns>the element added</returns>
        public static IXPathNavigable CreateDVRoot(XmlDocumentBuilder docBuilder, string dvName)
        {
            // Both checks run before anything is added to the builder. A null builder or an empty
            // name fails without changing the document.
            ArgumentValidator.ValidateNonNullReference(docBuilder, "docBuilder", "CypressImportXmlHelper.CreateDVRoot");
            ArgumentValidator.ValidateNonEmptyString(dvName, "dvName", "CypressImportXmlHelper.CreateDVRoot");
            // The null parent is cast to XmlNode so the call binds to the overload that takes an
            // XmlNode parent.
            XmlNode dvRoot = docBuilder.CreateElement((XmlNode)null, AttrRootDVSettings);

            docBuilder.AddAttribute(dvRoot, DVRoot, dvName);

            // XmlNode implements IXPathNavigable, so callers get the created element itself.
            return dvRoot;
        }
    }
}
