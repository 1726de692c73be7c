/*
 * A shell task that names a saved query by its name and type. LoadFromXml reads both values from
 * required attributes before base loading; a missing attribute throws ArgumentException.
 * WriteTaskInfoAttributes writes them back with the type as integer text, so task XML written here
 * round-trips through LoadFromXml. The task uses the inquiry icon when the shell has one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Xml;

using VelraZo.DMQuery;
using VelraZo.DMTasks.Resources;
using Sage.UI.AppShell;
using Sage.Xml;

namespace VelraZo.DMTasks
{
    public class QueryTask : DMTask
    {
        #region Constants

        private const string QueryTypeAttribute = "QueryType";
        private const string QueryNameAttribute = "QueryName";

        #endregion

        public QueryTask()
        {

        }

        public string QueryName
        {
            get
            {
                return _queryName;
            }
            set
            {
                _queryName = value;
            }
        }

        public Query.QueryType QueryType
        {
            set
            {
                _queryType = value;
            }
            get
            {
                return _queryType;
            }
        }

        protected override void LoadFromXml(XmlNode taskNode)
        {
            SetQueryName(taskNode);
            SetQueryType(taskNode);

            // Base loading runs only after both query attributes have been read, so a missing
            // attribute throws before any base state is loaded.
            base.LoadFromXml(taskNode);
        }

        protected override void SetIcon(XmlNode taskNode)
        {
            if (_appshell.ImageManager.Contains("Inquiry"))
            {
                _iconIndex = _appshell.ImageManager.IndexOfIcon("Inquiry");
            }
            else
            {
                _iconIndex = 0;
            }
        }

        /// <summary>
        /// Appends both query attributes after the base TaskInfo attributes.
        /// </summary>
        protected override void WriteTaskInfoAttributes(XmlDocument taskDocument, XmlElement taskInfoElement)
        {
            base.WriteTaskInfoAttributes(taskDocument, taskInfoElement);
            taskInfoElement.Attributes.Append(GetQueryNameAttribute(taskDocument));
            taskInfoElement.Attributes.Append(GetQueryTypeAttribute(taskDocument));
        }

        #region Private Methods
        private XmlAttribute GetQueryNameAttribute(XmlDocument doc)
        {
            XmlAttribute queryNameAttributeNode;
            queryNameAttributeNode = doc.CreateAttribute(QueryNameAttribute);
            queryNameAttributeNode.Value = this._queryName;
            return queryNameAttributeNode;
        }

        private void SetQueryName(XmlNode taskNode)
        {
            if (taskNode.Attributes.GetNamedItem(QueryNameAttribute) == null)
            {
                string msg = String.Format(Thread.CurrentThread.CurrentUICulture, DMTasks.msgLoadingXmlNoAttr, QueryNameAttribute);
                // The exception names "taskDescription" as the faulty argument.
                throw new ArgumentException(msg, "taskDescription");
            }

            QueryName = taskNode.Attributes.GetNamedItem(QueryNameAttribute).Value;
        }

        private XmlAttribute GetQueryTypeAttribute(XmlDocument doc)
        {
            XmlAttribute queryTypeAttributeNode;
            queryTypeAttributeNode = doc.CreateAttribute(QueryTypeAttribute);
            // The enum is converted to its underlying integer, so a member whose value is 2 is
            // written as "2".
            queryTypeAttributeNode.Value = Convert.ToInt32(_queryType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

            return queryTypeAttributeNode;
        }

        private void SetQueryType(XmlNode taskNode)
        {
            if (taskNode.Attributes.GetNamedItem(QueryTypeAttribute) == null)
            {
                string msg = String.Format(Thread.CurrentThread.CurrentUICulture, DMTasks.msgLoadingXmlNoAttr, QueryTypeAttribute);
                throw new ArgumentException(msg, "taskDescription");
            }

            // Convert.ToInt32 throws FormatException on text that is not an integer. The cast
            // itself does not check that the number is a defined member of the enum.
            QueryType = (Query.QueryType)Convert.ToInt32(taskNode.Attributes.GetNamedItem(QueryTypeAttribute).Value, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// The defaults hold only until LoadFromXml sets both fields.
        /// </summary>
        private string _queryName = String.Empty;
        private Query.QueryType _queryType = Query.QueryType.Prebuilt;       
        #endregion

    }
}
