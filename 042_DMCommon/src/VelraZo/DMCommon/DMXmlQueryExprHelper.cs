using System;
using System.Globalization;
using Sage.Diagnostics;
using VelraZo.DMCommon.Resources;
using Sage.Xml;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Static class contains methods to generate a dmXml query string.
    /// </summary>
    public static class DMXmlQueryExprHelper
    {
        /// <summary>
        /// Every query built here is tagged with this type, so the server treats each one as a user
        /// query.
        /// </summary>
        public const string QryTypeUserQuery = "UserQuery";

        /// <summary>
        /// Returns true if the supplied dmXml string is a special "all documents" query.
        /// </summary>
        /// <param name="dmQryXml">dmXml query string</param>
        /// <returns>true if this is an "AllDocs" type query</returns>
        public static bool IsQryExprAllDocs(string dmQryXml)
        {
            // This is an exact string comparison against a freshly built query, so any change to
            // AllDocs or to the condition format changes which stored strings count as "all
            // documents".
            return (dmQryXml == AllDocs());
        }

        /// <summary>
        /// Returns the dmXml string which corresponds to the "all documents" query.
        /// </summary>
        /// <returns>all docs query in dmXml form</returns>
        public static string AllDocs()
        {
            // We can use "=" for this query because all docs in CP will have the "CP_DM_TYPE" index
            return GetSingleExpressionQuery(
                "AllDocs",
                 ComparisonOperators.Is,
                 JoinOperators.And,
                 DMIndexNames.IndexDMType,
                 String.Empty);
        }

        /// <summary>
        /// Returns dmXml string which queries for the uniquely identifying DocId.
        /// </summary>
        /// <param name="dmDocId">DocId for doc</param>
        /// <returns>doc id query in dmXml form</returns>
        public static string DocId(string dmDocId)
        {
            // The id is inserted without XML escaping, so callers must pass a value that is
            // already safe inside an attribute.
            return GetSingleExpressionQuery(
                "DocId",
                ComparisonOperators.Is,
                JoinOperators.And,
                DMIndexNames.IndexDMDocId,
                dmDocId);
        }

        /// <summary>
        /// Returns dmXml string which queries for the Doc Type in the CP server.
        /// NOTE: This is different from the notion of a document type (e.g. invoice, credit, memo, etc)
        /// that has to do with the AP integration.
        /// </summary>
        /// <param name="dmDocType">type of doc</param>
        /// <returns>doc query in dmXml form</returns>
        public static string DocType(string dmDocType)
        {
            // The type is escaped before it goes into the ComparisonValue attribute, so quotes or
            // angle brackets in it cannot end the attribute early.
            return GetSingleExpressionQuery(
                "DocType",
                ComparisonOperators.Is,
                JoinOperators.And,
                DMIndexNames.IndexDMType,
                XmlStringEscape.Escape(dmDocType));
        }
        
        /// <summary>
        /// Returns dmXml that queries the documents in the Cypress server for
        /// vendor, invoice number, and docId.  Empty strings can be passed
        /// for the values if desired.
        ///
        /// This method is normally used to determine if a linked invoice
        /// exists requiring an "update" instead of an "add" operation.
        /// </summary>
        /// <param name="vendorId">DM vendor Id for invoice</param>
        /// <param name="invoiceId">DM invoice Id, not "FormerDocType" invoice Id</param>
        /// <param name="docId">DocId for doc</param>
        /// <returns>Query to tell if specified vendor, invoice number, and docId doc exists in CP server</returns>
        public static string DocLinkedToVendorAndInvoiceExclDocId(string vendorId, string invoiceId, string docId)
        {
            // Only vendor and invoice are checked for null; a null docId is formatted as an empty
            // ComparisonValue.
            ArgumentValidator.ValidateNonNullReference(vendorId, "vendorId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");
            ArgumentValidator.ValidateNonNullReference(invoiceId, "invoiceId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");

            // Both values are escaped because they go into an attribute value; docId is not
            // escaped here.
            string escapedVendor = XmlStringEscape.Escape(vendorId);
            string escapedInvoice = XmlStringEscape.Escape(invoiceId);

            ///////////////////
            // Begin building actual Xml part of document
            ///////////////////
            System.Text.StringBuilder queryConditionsXml = new System.Text.StringBuilder();
            // All four conditions use And, so a match needs every one: the vendor, the invoice,
            // linked set to "1.0", and a doc id that differs from the one given.
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is,       JoinOperators.And, DMIndexNames.IndexAPVendorNumber,       escapedVendor));
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is,       JoinOperators.And, DMIndexNames.IndexDMInvoiceNumber,      escapedInvoice));
            // "1.0" is compared as text, so it has to match exactly how the linked index value is
            // stored.
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is,       JoinOperators.And, DMIndexNames.IndexDMLinked,             "1.0"));
            // Leaving out the caller's own doc id means a match shows that another linked document
            // already uses this vendor and invoice pair.
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.IsNot,    JoinOperators.And, DMIndexNames.IndexDMDocId,              docId));
            return BuildDmXmlQuery("DocLinkedToVendorAndInvoiceExclDocId", QryTypeUserQuery, queryConditionsXml.ToString());
        }
        
        /// <summary>
        /// This query matches linked documents by vendor and invoice in any data folder; the
        /// validation messages still name the DocId variant.
        /// </summary>
        public static string DocLinkedToVendorAndInvoiceExclDataFolder(string vendorId, string invoiceId)
        {
            ArgumentValidator.ValidateNonNullReference(vendorId, "vendorId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");
            ArgumentValidator.ValidateNonNullReference(invoiceId, "invoiceId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");

            string escapedVendor = XmlStringEscape.Escape(vendorId);
            string escapedInvoice = XmlStringEscape.Escape(invoiceId);

            ///////////////////
            // Begin building actual Xml part of document
            ///////////////////
            System.Text.StringBuilder queryConditionsXml = new System.Text.StringBuilder();
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexAPVendorNumber, escapedVendor));
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexDMInvoiceNumber, escapedInvoice));
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexDMLinked, "1.0"));

            // The query name differs from the DocId variant, and the name is what tells these
            // queries apart in the built XML.
            return BuildDmXmlQuery("DocLinkedToVendorAndInvoiceExclDataFolder", QryTypeUserQuery, queryConditionsXml.ToString());
        }

        /// <summary>
        /// This query narrows the vendor and invoice match to a single data folder. A null
        /// dataFolderId is not checked and becomes an empty comparison value.
        /// </summary>
        public static string DocLinkedToVendorAndInvoice(string vendorId, string invoiceId, string dataFolderId)
        {
            ArgumentValidator.ValidateNonNullReference(vendorId, "vendorId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");
            ArgumentValidator.ValidateNonNullReference(invoiceId, "invoiceId", "DMXmlQueryExprHelper.DocLinkedToVendorAndInvoiceExclDocId");

            string escapedVendor = XmlStringEscape.Escape(vendorId);
            string escapedInvoice = XmlStringEscape.Escape(invoiceId);

            ///////////////////
            // Begin building actual Xml part of document
            ///////////////////
            System.Text.StringBuilder queryConditionsXml = new System.Text.StringBuilder();
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexAPVendorNumber, escapedVendor));
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexDMInvoiceNumber, escapedInvoice));
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexDMLinked, "1.0"));
            // dataFolderId is inserted without escaping, unlike vendor and invoice.
            queryConditionsXml.Append(GetQueryConditionXml(ComparisonOperators.Is, JoinOperators.And, DMIndexNames.IndexDMDataFolderId, dataFolderId));

            return BuildDmXmlQuery("DocLinkedToVendorAndInvoice", QryTypeUserQuery, queryConditionsXml.ToString());
        }

        /// <summary>
        /// Returns specified JoinOperator as a string for dmXml
        /// </summary>
        /// <param name="joinOper">JoinOperator for query information</param>
        /// <returns>JoinOperator as string enum name needed for dmXml</returns>
        public static string GetJoinOperatorAsStringForEnum(JoinOperators joinOper)
        {
            // These strings must match the operator names the dmXml server expects; renaming an
            // enum member does not change them.
            switch (joinOper)
            {
                case JoinOperators.And:
                    return "And";

                case JoinOperators.Or:
                    return "Or";

                default:
                    // Any value outside And and Or, including one cast from an integer, throws
                    // instead of producing an unknown operator.
                    throw new ArgumentException(Resources.DMCommon.invalidArgJoinOp, "joinOper");
            }
        }

        /// <summary>
        /// Returns specified ComparisonOperator as a string for dmXml
        /// </summary>
        /// <param name="compOper">ComparisonOperator for query</param>
        /// <returns>ComparisonOperator as string enum name needed for dmXml</returns>
        public static string GetComparisonOperatorAsStringForEnum(ComparisonOperators compOper)
        {
            // Every comparison operator is mapped by an explicit case, so a new enum member throws
            // here until a case is added for it.
            switch (compOper)
            {
                case ComparisonOperators.Is:
                    return "Is";

                case ComparisonOperators.Contains:
                    return "Contains";

                case ComparisonOperators.IsNot:
                    return "IsNot";

                case ComparisonOperators.DoesNotContain:
                    return "DoesNotContain";

                case ComparisonOperators.IsAfter:
                    return "IsAfter";

                case ComparisonOperators.IsGreaterThan:
                    return "IsGreaterThan";

                case ComparisonOperators.IsBefore:
                    return "IsBefore";

                case ComparisonOperators.IsLessThan:
                    return "IsLessThan";

                case ComparisonOperators.IsGreaterThanOrEqualTo:
                    return "IsGreaterThanOrEqualTo";

                case ComparisonOperators.IsLessThanOrEqualTo:
                    return "IsLessThanOrEqualTo";

                default:
                    throw new ArgumentException(Resources.DMCommon.invalidArgCompOp, "compOper");
            }
        }

        /// <summary>
        /// Returns a dmXml document which queries the server for a single parameter/value pair.
        /// </summary>
        /// <param name="qryName">Query name</param>
        /// <param name="compOper">Query comparison operator - Is, Contains, etc.</param>
        /// <param name="joinOper">Join operator - And, Or, etc.</param>
        /// <param name="idxName">index to search for</param>
        /// <param name="idxValue">value of index to find</param>
        /// <returns>query string in dmXml</returns>
        static string GetSingleExpressionQuery(string qryName, ComparisonOperators compOper, JoinOperators joinOper, string idxName, string idxValue)
        {
            // Build dmXML for simple one index query, using index=value (i.e. index="value")
            string qryCondition = GetQueryConditionXml(compOper, joinOper, idxName, idxValue);
            // The caller's join operator is kept, but with only one condition it joins nothing.
            return BuildDmXmlQuery(qryName, QryTypeUserQuery, qryCondition);
        }

        /// <summary>
        /// Build the text of a dmXml query
        /// </summary>
        /// <param name="queryName">query Name to serve as a tag in the XML to identify the query</param>
        /// <param name="queryType">type of query to run - autodetect, specific, etc</param>
        /// <param name="queryConditionsXml">XML text of query conditions</param>
        /// <returns>dmXml query in XML format</returns>
        static string BuildDmXmlQuery(string queryName, string queryType, string queryConditionsXml)
        {
            // Query name and type are not escaped, so they must be plain text; every caller passes
            // a literal. The conditions string is appended as raw XML.
            string dmQryXml =
                "<DMQuery>" +
                    string.Format(CultureInfo.InvariantCulture, "<QueryName>{0}</QueryName>", queryName) +
                    string.Format(CultureInfo.InvariantCulture, "<QueryType>{0}</QueryType>", queryType) +
                    queryConditionsXml +
                "</DMQuery>";

            return dmQryXml;
        }

        /// <summary>
        /// Returns the QueryCondition component of a dmXml query
        /// </summary>
        /// <param name="compOper">ComparisonOperator for this condition</param>
        /// <param name="joinOper">join operator for this condition</param>
        /// <param name="idxName">index to query</param>
        /// <param name="idxValue">value for index</param>
        /// <returns>dmXml Query condition</returns>
        static string GetQueryConditionXml(ComparisonOperators compOper, JoinOperators joinOper, string idxName, string idxValue)
        {
            // Get string form of enums
            string compOperStr = DMXmlQueryExprHelper.GetComparisonOperatorAsStringForEnum(compOper);
            string joinOperStr = DMXmlQueryExprHelper.GetJoinOperatorAsStringForEnum(joinOper);

            // Both paren counts are fixed at 0, so conditions are never grouped and they chain
            // left to right by their join operators. Example: Is, And, "TS_AP_Vendor", "V1" gives
            // JoinOperator="And" ... ComparisonIndex="TS_AP_Vendor" ComparisonOperator="Is"
            // ComparisonValue="V1".
            return string.Format(CultureInfo.InvariantCulture, @"<QueryCondition JoinOperator=""{0}"" NumLeftParends=""0"" ComparisonIndex=""{1}"" ComparisonOperator=""{2}"" ComparisonValue=""{3}"" NumRightParends=""0""/>", joinOperStr, idxName, compOperStr, idxValue);
        }
    }
}
