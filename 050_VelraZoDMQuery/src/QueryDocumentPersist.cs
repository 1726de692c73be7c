/*
 * Converts a Query to and from a DMQuery XML element that carries the query name, the type and one
 * child per condition. CreateStringDoc builds the XML text that both SaveTo overloads load, and
 * LoadFrom fills the held Query from a navigator positioned on the DMQuery element, such as the
 * one GetFragment returns. Loading changes the wrapped Query in place.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMQuery;
using Sage.Diagnostics;

namespace VelraZo.DMQuery
{
    /// <summary>Serialization/deserialization of a Query.</summary>
    public class QueryDocumentPersist : IXmlDocumentPersist
    {
        /// <summary>
        /// Matches a DMQuery element at any depth; GetFragment takes only the first match in
        /// document order.
        /// </summary>
        const string _rootXPath = "//DMQuery";

        private Query _query;

        /// <summary>
        /// Leaves no way to build an instance without a query from outside the class.
        /// </summary>
        private QueryDocumentPersist() { }

        /// <summary>Initializes a new instance of the QueryDocumentPersist class.</summary>
        /// <param name="query">The query to persist.</param>
        public QueryDocumentPersist(Query query)
        {
            this._query = query;
        }

        /// <summary>Saves this QueryDocumentPersist to a navigable XML document.</summary>
        /// <param name="navDoc">The destination XML navigable document.</param>
        public void SaveTo(IXPathNavigable navDoc)
        {
            ArgumentValidator.ValidateNonNullReference(navDoc, "navDoc", "QueryDocumentPersist.SaveTo");
            XmlDocument xmlDoc = navDoc as XmlDocument;
            // The document's old content is cleared and then replaced by the freshly generated
            // XML.
            xmlDoc.RemoveAll();
            xmlDoc.LoadXml(CreateStringDoc());
        }

        /// <summary>Saves this QueryDocumentPersist to an xml document node.</summary>
        /// <param name="xDoc">The destination XML document.</param>
        /// <param name="parent">The destination node.</param>
        public void SaveTo(XmlDocument xDoc, XmlNode parent)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "QueryDocumentPersist.SaveTo");
            ArgumentValidator.ValidateNonNullReference(parent, "parent", "QueryDocumentPersist.SaveTo");
            XmlDocument tempDoc = new XmlDocument();
            // The XML is parsed into a separate document and then imported, because a node owned
            // by one XmlDocument cannot be appended to another; the deep import copies every
            // condition element.
            tempDoc.LoadXml(this.CreateStringDoc());
            parent.AppendChild(xDoc.ImportNode(tempDoc.DocumentElement, true));
        }

        private string CreateStringDoc()
        {
            System.IO.StringWriter stringWriter =
                new System.IO.StringWriter((IFormatProvider)(CultureInfo.InvariantCulture));
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            // Passing true writes standalone="yes" in the declaration; the string writer formats
            // with the invariant culture.
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement("DMQuery");
            xmlWriter.WriteElementString("QueryName", _query.QueryName);
            xmlWriter.WriteElementString("QueryType", _query.Type.ToString());
            {
                // Conditions are written in collection order, which LoadFrom keeps when it reads
                // them back.
                for (int i = 0; i < _query.NumConditions(); i++)
                {
                    QueryCondition qc = _query.GetCondition(i);
                    qc.ToXmlString(xmlWriter);
                }
            }

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            // Closing flushes the writer, so the string is complete before it is returned.
            xmlWriter.Close();
            return stringWriter.ToString();
        }

        /// <summary>Loads the specified XML document into this QueryDocumentPersist.</summary>
        /// <param name="xDoc">The XML document.</param>
        public void LoadFrom(System.Xml.XPath.IXPathNavigable xDoc)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "QueryDocumentPersist.LoadFrom");
            try
            {
                XPathNavigator navQuery = xDoc.CreateNavigator();
                // SelectChildren looks only at direct children, so the navigator must sit on the
                // DMQuery element itself, not on the document root.
                XPathNodeIterator it = navQuery.SelectChildren("QueryName", "");
                it.MoveNext();
                _query.QueryName = it.Current.Value;

                it = navQuery.SelectChildren("QueryType", "");
                it.MoveNext();
                // The match ignores case; a name that is not a QueryType member throws and is
                // wrapped by the outer catch.
                _query.Type = (Query.QueryType)Enum.Parse(typeof(Query.QueryType), it.Current.Value, true);

                it = navQuery.SelectChildren("QueryCondition", "");
                // Only the failure list is reset; existing conditions stay, and loaded ones are
                // appended after them.
                _query.LoadFailures.Clear();
                while (it.MoveNext())
                {
                    // A bad condition is skipped and its message recorded, so one faulty element
                    // does not stop the rest from loading.
                    try
                    {
                        QueryCondition qc = new QueryCondition(_query);
                        qc.PopulateByXml(it.Current.Clone());
                        _query.AddCondition(qc);
                    }
                    catch (Exception e)
                    {
                        if (e.Message.Length > 0)
                        {
                            _query.LoadFailures.Add(e.Message);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Only the message of the caught exception is carried into the new exception.
                throw new DMBaseException(String.Format((IFormatProvider)(CultureInfo.InvariantCulture),
                                                         Resources.msgErrorLoadingQuery, e.Message));
            }
            // Reset because each AddCondition call set Modified to true; this is reached only
            // after a successful load.
            _query.Modified = false;
        }

        /// <summary>Gets the fragment of the document related to this QueryDocumentPersist.</summary>
        /// <param name="xDoc">The source XML document to extract the fragment from.</param>
        /// <returns>An IXPathNavigable of the fragment.</returns>
        public IXPathNavigable GetFragment(IXPathNavigable xDoc)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "QueryDocumentPersist.GetFragment");
            return xDoc.CreateNavigator().SelectSingleNode(_rootXPath);
        }
    }
}
