using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// Works on the vault's documents and batches: queries (DM query XML or the vault's filter
    /// language), index values, capture, stamps and the batch lists of the queues.
    /// </summary>
    public class CypressDvaAdapterDocuments : CypressDvaAdapterBase
    {
        /// <summary>
        /// Runs a DM query (&lt;DMQuery&gt; with QueryCondition elements, as DMXmlQueryExprHelper builds
        /// it) on documents, batches or both. indexList is the settings' IndexList: a condition on an
        /// index whose DisplayType is a number or a date compares as one, all others as text.
        /// </summary>
        public DMQueryResultsCollection DoQuery(string dmXmlQuery, CypressDocType docType, IndexList indexList)
        {
            return DoQuery(dmXmlQuery, docType, indexList, 0);
        }

        /// <summary>As DoQuery, giving at most queryDepth results (0 or less: all).</summary>
        public DMQueryResultsCollection DoQuery(string dmXmlQuery, CypressDocType docType, IndexList indexList, int queryDepth)
        {
            ArgumentValidator.ValidateNonEmptyString(dmXmlQuery, "dmXmlQuery", "CypressDvaAdapterDocuments.DoQuery");
            string expression = GetCypressExpression(dmXmlQuery, indexList);
            DMQueryResultsCollection results = new DMQueryResultsCollection();
            if (docType != CypressDocType.Batch)
                results.Merge(Query(expression, CypressDocType.Document));
            if (docType == CypressDocType.Batch || docType == CypressDocType.Both)
                results.Merge(Query(expression, CypressDocType.Batch));
            if (queryDepth > 0 && results.Count > queryDepth)
                results.RemoveRange(queryDepth, results.Count - queryDepth);
            return results;
        }

        /// <summary>Runs an expression in the vault's filter language on the documents.</summary>
        public DMQueryResultsCollection DoQueryDV(string cypressExpression)
        {
            ArgumentValidator.ValidateNonEmptyString(cypressExpression, "cypressExpression", "CypressDvaAdapterDocuments.DoQueryDV");
            return Query(cypressExpression, CypressDocType.Document);
        }

        public DMQueryResultsCollection GetBatchList()
        {
            return GetBatchList("");
        }

        /// <summary>The batches of one queue (every queue for an empty name); ParentName is the queue.</summary>
        public DMQueryResultsCollection GetBatchList(string queueName)
        {
            object batchIds, queueNames;
            Dva.GetBatchList(queueName ?? "", out batchIds, out queueNames);
            return CypressAdapterHelper.GetDMQueryResultsForObjects(batchIds, queueNames, CypressDocType.Batch);
        }

        public int GetBatchCount()
        {
            return GetBatchList().Count;
        }

        public DMIndexesCollection GetIndexes(CypressDocId docId)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterDocuments.GetIndexes");
            object names, values;
            Dva.GetDocumentIndexes(docId.Id, out names, out values);
            return CypressAdapterHelper.GetDMIndexesForObjects(names, values);
        }

        /// <summary>Adds the values to the document's indexes (values it has already are kept once).</summary>
        public void SetIndexes(CypressDocId docId, DMIndexesCollection idxs)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterDocuments.SetIndexes");
            ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "CypressDvaAdapterDocuments.SetIndexes");
            IndexNameValuePair nameVals = CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs);
            Dva.SetDocumentIndexes(docId.Id, nameVals.IndexNames, nameVals.IndexValues);
        }

        /// <summary>Removes every value of idxs from the document.</summary>
        public void ClearAllIndexes(CypressDocId docId, DMIndexesCollection idxs)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterDocuments.ClearAllIndexes");
            ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "CypressDvaAdapterDocuments.ClearAllIndexes");
            foreach (string name in idxs.Keys)
                foreach (object value in (DMIndexValuesCollection)idxs[name])
                    ClearIndex(docId, name, value);
        }

        /// <summary>Removes every index value the document has.</summary>
        public void ClearAllIndexes(CypressDocId docId)
        {
            ClearAllIndexes(docId, GetIndexes(docId));
        }

        public void ClearIndex(CypressDocId docId, string idxName, object value)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterDocuments.ClearIndex");
            Dva.ClearDocumentIndex(docId.Id, idxName, value);
        }

        /// <summary>Stores the file in the vault as a document of pageCount pages; gives its id.</summary>
        public int CaptureFileToDV(string filePath, string creator, string docTypeName, int retentionPeriod, int pageCount)
        {
            ArgumentValidator.ValidateNonEmptyString(filePath, "filePath", "CypressDvaAdapterDocuments.CaptureFileToDV");
            return Dva.CaptureFile(filePath, creator, docTypeName, retentionPeriod, pageCount);
        }

        public void SetStamp(int docId, StampTypes stampType, TransparencyVals transparency, int x, int y, byte[] stampData, byte[] propertyData)
        {
            Dva.SetStamp(docId, (int)stampType, (int)transparency, x, y, stampData, propertyData);
        }

        /// <summary>The vault's index type for an index shown as displayType: numbers, dates and check boxes are numeric.</summary>
        public static DVIndexType GetDVIndexTypeForDMDisplayType(Index.IndexDisplayType displayType)
        {
            return IsNumeric(displayType) || IsDate(displayType) || displayType == Index.IndexDisplayType.Boolean
                || displayType == Index.IndexDisplayType.CheckBox ? DVIndexType.Numeric : DVIndexType.Text;
        }

        private static bool IsNumeric(Index.IndexDisplayType displayType)
        {
            return displayType == Index.IndexDisplayType.Number || displayType == Index.IndexDisplayType.NumericField
                || displayType == Index.IndexDisplayType.Integer || displayType == Index.IndexDisplayType.Decimal
                || displayType == Index.IndexDisplayType.FloatingPoint;
        }

        private static bool IsDate(Index.IndexDisplayType displayType)
        {
            return displayType == Index.IndexDisplayType.Date || displayType == Index.IndexDisplayType.DateTime
                || displayType == Index.IndexDisplayType.DATEPICKER;
        }

        private DMQueryResultsCollection Query(string expression, CypressDocType docType)
        {
            object docIds;
            Dva.Query(expression, docType == CypressDocType.Batch ? CypressDVAClass.ObjectBatch : CypressDVAClass.ObjectDocument, out docIds);
            return CypressAdapterHelper.GetDMQueryResultsForObjects(docIds, null, docType);
        }

        /// <summary>
        /// The filter-language form of a DM query: each condition "[index] op value", joined by its
        /// JoinOperator and bracketed by its paren counts. A condition with an empty value is left
        /// out when its brackets balance and it joins with And, else it stands for all documents;
        /// with no condition left the query is all documents.
        /// </summary>
        private static string GetCypressExpression(string dmXmlQuery, IndexList indexList)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(dmXmlQuery);
            StringBuilder sb = new StringBuilder();
            foreach (XmlElement condition in doc.SelectNodes("/DMQuery/QueryCondition"))
            {
                string value = condition.GetAttribute("ComparisonValue");
                int left = XmlConvert.ToInt32(condition.GetAttribute("NumLeftParends"));
                int right = XmlConvert.ToInt32(condition.GetAttribute("NumRightParends"));
                JoinOperators join;
                bool isOr = Enum.TryParse(condition.GetAttribute("JoinOperator"), out join) && join == JoinOperators.Or;
                string term;
                if (value.Length == 0)
                {
                    if (left == right && !isOr)
                        continue;
                    term = CypressQueryExprHelper.AllDocs();
                }
                else
                {
                    string indexId = condition.GetAttribute("ComparisonIndex");
                    term = "[" + indexId + "] " + GetOperatorAndValue(condition.GetAttribute("ComparisonOperator"), value, GetDisplayType(indexList, indexId));
                }
                if (sb.Length > 0)
                    sb.Append(isOr ? " OR " : " AND ");
                sb.Append('(', left).Append(term).Append(')', right);
            }
            return sb.Length == 0 ? CypressQueryExprHelper.AllDocs() : sb.ToString();
        }

        private static string GetOperatorAndValue(string comparisonOperator, string value, Index.IndexDisplayType displayType)
        {
            string operand;
            if (IsNumeric(displayType))
            {
                operand = double.Parse(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (IsDate(displayType))
            {
                DateTime date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                operand = string.Format(CultureInfo.InvariantCulture, "tstamp({0},{1},{2})", date.Year, date.Month, date.Day);
            }
            else
            {
                operand = CypressQueryExprHelper.GetQuotedCypressExpression(value);
            }
            switch ((ComparisonOperators)Enum.Parse(typeof(ComparisonOperators), comparisonOperator))
            {
                case ComparisonOperators.Is: return "= " + operand;
                case ComparisonOperators.IsNot: return "!= " + operand;
                case ComparisonOperators.IsGreaterThan:
                case ComparisonOperators.IsAfter: return "> " + operand;
                case ComparisonOperators.IsGreaterThanOrEqualTo: return ">= " + operand;
                case ComparisonOperators.IsLessThan:
                case ComparisonOperators.IsBefore: return "< " + operand;
                case ComparisonOperators.IsLessThanOrEqualTo: return "<= " + operand;
                case ComparisonOperators.Contains: return "= all_word(" + CypressQueryExprHelper.GetQuotedCypressExpression(value) + ")";
                case ComparisonOperators.DoesNotContain: return "!= all_word(" + CypressQueryExprHelper.GetQuotedCypressExpression(value) + ")";
                default: throw new ArgumentException(comparisonOperator, "comparisonOperator");
            }
        }

        /// <summary>The DisplayType of the index indexList[indexId], Text when there is none.</summary>
        private static Index.IndexDisplayType GetDisplayType(IndexList indexList, string indexId)
        {
            Index index = indexList == null ? null : indexList[indexId];
            return index == null ? Index.IndexDisplayType.Text : index.DisplayType;
        }
    }
}
