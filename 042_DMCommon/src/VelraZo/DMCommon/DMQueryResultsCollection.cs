using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Sage.Diagnostics;
using Sage.Xml;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Collection that supports cloning handling for results from DMDocHandler::GetDocIDs.
   /// </summary>
   public class DMQueryResultsCollection : List<CypressDocId>
   {
      /// <summary>
      /// Default constructor
      /// </summary>
      public DMQueryResultsCollection()
      {
      }

      /// <summary>
      /// New DMQueryResultsCollection with one CypressDocId
      /// </summary>
      /// <param name="docId"></param>
      public DMQueryResultsCollection(CypressDocId docId)
         : base()
      {
         // The collection starts with this one id, which may be null.
         this.Add(docId);
      }

      /// <summary>
      /// Creates a new DMQueryResultsCollection from the Xml string passed
      /// </summary>
      /// <param name="qryResultsXml"></param>
      public DMQueryResultsCollection(string qryResultsXml)
      {
         // Parse failures during construction come out as DMBaseException.
         FromXml(qryResultsXml);
      }

      #region Public methods
      
      /// <summary>
      /// Clones a results collection by copying its items into a new collection
      /// </summary>
      /// <returns></returns>
      public object Clone()
      {
         DMQueryResultsCollection results = new DMQueryResultsCollection();

         // Copy items into it and return a new one
         foreach (CypressDocId id in this)
         {
            // A shallow copy: the clone and the original share the same CypressDocId objects.
            results.Add(id);
         }
         return results;
      }

      /// <summary>
      /// Gets the Xml seriliation of this DMQueryResultsCollection
      /// </summary>
      /// <returns></returns>
      public string ToXml()
      {
         XmlDocument doc = new XmlDocument();
         XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);

         // Create the root element for the query results
         XmlNode parentNode = builder.CreateElement(null, "DMQueryResults");

         // Serialize each CypressDocId to XML and insert the generated XML
         // under the new root parentNode
         foreach (CypressDocId qryItem in this)
         {
            // Each item's XML is added as a child of the DMQueryResults root, which is the layout
            // FromXml reads back.
            builder.AddElementsFromXml(parentNode, qryItem.ToXml());
         }
         return doc.OuterXml;
      }

      /// <summary>
      /// Appends to the items already present; it does not clear them. Any error, including a bad
      /// id node, is rethrown as DMBaseException with only the message, so the original stack trace
      /// is lost.
      /// </summary>
      public void FromXml(string qryResultXml)
      {
         ArgumentValidator.ValidateNonEmptyString(qryResultXml, "qryResultXml", "DMQueryResultsCollection.FromXml");
         try
         {
            XmlDocument doc = new XmlDocument();
            // No resolver is set, so a DTD or external entity in the input is not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(qryResultXml);
            
            string xpath = string.Format(
               CultureInfo.InvariantCulture, 
               "//DMQueryResults/{0}", 
               "CypressDocId");

            // Only CypressDocId children of a DMQueryResults element are read; an empty list adds
            // nothing.
            XmlNodeList nodeList = doc.SelectNodes(xpath);
            foreach (XmlNode docIdNode in nodeList)
            {
               CypressDocId docId = new CypressDocId(docIdNode.OuterXml);
               this.Add(docId);
            }
         }
         catch (Exception docXmlExc)
         {
            throw new DMBaseException(docXmlExc.Message);
         }
      }

      /// <summary>
      /// Merges a query results collection with this one
      /// </summary>
      /// <param name="qryResultsToMerge"></param>
      public void Merge(DMQueryResultsCollection qryResultsToMerge)
      {
         // A null collection to merge is ignored; duplicates are not removed, so merging the same
         // results twice doubles every entry.
         if (qryResultsToMerge == null)
            return;

         foreach (CypressDocId doc in qryResultsToMerge)
         {
            this.Add(doc);
         }
      }
      #endregion
   }
}
