using System;
using System.Xml;
using VelraZo.DMCommon;
using VelraZo.DMInterfaces;
using VelraZo.DMData;
using VelraZo.DMQuery;


namespace VelraZo.DMQuery
{
    /// <summary>
    /// Associates a remote or local Query file to a persistance mechanism
    /// </summary>
    public class QueryFileWriter
    {
        /// <summary>The member query.</summary>
        private Query _query;
        /// <summary>
        /// Every writer saves through the remote store unless the field is replaced.
        /// </summary>
        private IXmlFilePersist _persist = new RemoteXmlPersist();

        /// <summary>
        /// Initializes a new instance of the QueryFileWriter class.
        /// </summary>
        public QueryFileWriter()
        {

        }

        /// <summary>Initializes a new instance of the QueryFileWriter class.</summary>
        /// <param name="q">An IDmQuery object representing the query to persist.</param>
        public QueryFileWriter(Query q)
        {
            _query = q;
        }

        /// <summary>Gets or sets the query this persistence handles.</summary>
        public Query Query
        {
            get
            {
                return _query;
            }
            set
            {
                _query = value;
            }
        }

        /// <summary>
        /// Tries to save the query, anticipating a concurrency exception.
        /// </summary>
        /// <returns>TRUE if the query was saved, FALSE if a concurrency conflict occurred.</returns>
        /// <remarks>
        /// If no concurrency exception, then the timestamp is saved, for future concurrency checking.
        /// </remarks> 
        public bool AttemptSave()
        {
            // The document is built before the try block, so a failure to serialize is thrown
            // instead of being reported as a conflict.
            XmlDocument tempDoc = LocalPersist();
            bool retValue = true;

            // Save the search to the remote source
            try
            {
                XmlFileSpec spec = new XmlFileSpec(this._query.Type.ToString(), LocalFileName);
                // Passing the timestamp from the last load or save lets the store reject the write
                // if the file changed since then. On success, the new timestamp is kept for the
                // next save.
                this._query.TimeStamp = this._persist.Save(spec, _query.TimeStamp, tempDoc.DocumentElement.OuterXml);
            }
            catch (DMConcurrencyException)
            {
                // Only concurrency conflicts return false; any other store error still reaches the
                // caller.
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Forces the save of the query.
        /// </summary>
        public void ForceSave()
        {
            XmlDocument tempDoc = LocalPersist();

            // Save the search to the remote source
            XmlFileSpec spec = new XmlFileSpec(this._query.Type.ToString(), LocalFileName);
            // Saves without a timestamp, so no conflict check is made and any newer copy is
            // overwritten.
            this._query.TimeStamp = this._persist.Save(spec, tempDoc.DocumentElement.OuterXml);
        }

        /// <summary>
        /// Deletes this query.
        /// </summary>
        public void Delete()
        {
            // The file is identified by query type and name, so renaming the query changes which
            // file gets deleted.
            XmlFileSpec spec = new XmlFileSpec(this._query.Type.ToString(), LocalFileName);
            this._persist.Delete(spec);
        }

        private XmlDocument LocalPersist()
        {
            QueryDocumentPersist docPersist = new QueryDocumentPersist(this._query);
            XmlDocument tempDoc = new XmlDocument();
            docPersist.SaveTo(tempDoc);
            return tempDoc;
        }

        private string LocalFileName
        {
            // The file name comes straight from the query name, so two queries with the same name
            // and type share one file.
            get { return this._query.QueryName + ".xml"; }
        }
    }
}
