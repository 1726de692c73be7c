/*
 * Builds DV index definitions from index XML nodes, and renames an index on every stored document
 * of one document type. CreateDVIndex reads the IndexID attribute and the DisplaySpecification
 * children, then maps the display type to a DV index type. ReplaceIndexInDVDocuments opens its own
 * adapter connection and queries documents by the type's description. On each document that has
 * the old index, it rewrites the index set so that the old value is held under the new ID.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMInstaller.Resources;
using VelraZo.DMIndex;

namespace VelraZo.DMInstaller
{
    internal static class DMInstallerHelper
    {
        // creates a DV index object
        internal static CypressIndex CreateDVIndex(XmlNode indexNode)
        {
            // Stays null on any failure, so callers get null instead of an exception. This
            // happens, for example, when IndexID or the Type attribute is missing, or when Type
            // names no enum member.
            CypressIndex cypressIndex = null;
            try
            {
                string ID = indexNode.Attributes["IndexID"].Value;
                XmlNode typeNode = indexNode.SelectSingleNode("./DisplaySpecification/@Type");
                // Parsing ignores case, so a Type value that differs from a member name only in
                // case still matches. An unknown name throws and ends in the null result.
                Index.IndexDisplayType displayType = (Index.IndexDisplayType)Enum.Parse(typeof(Index.IndexDisplayType), typeNode.Value, true);
                int length = 0;
                DVIndexType type = CypressDvaAdapterDocuments.GetDVIndexTypeForDMDisplayType(displayType);
                XmlNode descrNode = indexNode.SelectSingleNode("./DisplaySpecification/Description/@Value");
                string description = string.Empty;
                if (descrNode != null)
                {
                    description = descrNode.Value;
                }
                // Length is optional. When present it is read with XmlConvert (XML number format,
                // so "40" gives 40) and passed to the four-argument constructor. When absent, the
                // three-argument constructor is used.
                XmlNode length1 = indexNode.SelectSingleNode("./DisplaySpecification/Length/@Value");
                if (length1 != null)
                {
                    length = XmlConvert.ToInt32(length1.Value);
                    cypressIndex = new CypressIndex(ID, type, description, length);
                }
                else
                {
                    cypressIndex = new CypressIndex(ID, type, description);

                }
            }
            catch (Exception)
            {
                cypressIndex = null;
            }

            return cypressIndex;
        }

        internal static void ReplaceIndexInDVDocuments(XmlNode type, string oldID, string newID, TextWriter context)
        {
            // The Description attribute serves as both the logged type name and the doc-type
            // filter for the query. If it is missing, this line throws before any connection is
            // made.
            string desc = type.Attributes["Description"].Value;

            if (context != null)
            {
                context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgReplacingIndexInDocType, oldID, newID, desc));
            }
            // Declared outside the try so the finally block can disconnect even when the query or
            // an update throws. Exceptions are not caught here and reach the caller.
            CypressDvaAdapterDocuments _dvAdapter = null;
            try
            {
                _dvAdapter = new CypressDvaAdapterDocuments();
                // Connects by name and loopback address. The query then asks for the index list
                // held by the configuration singleton.
                _dvAdapter.Connect("DocuVault", "127.0.0.1");

                ConfigurationMediatorLight config = ConfigurationMediatorLight.Instance();
                DMQueryResultsCollection results = _dvAdapter.DoQuery(DMXmlQueryExprHelper.DocType(desc), CypressDocType.Document, config.IndexList);
                foreach (CypressDocId docId in results)
                {
                    DMIndexesCollection indexes = _dvAdapter.GetIndexes(docId);
                    // Documents that lack the old index are only logged and are left unchanged.
                    if (indexes[oldID] != null)
                    {
                        //Get value of the old index
                        object val = indexes.GetSingleValue(oldID);
                        //Get rid of all indexes
                        _dvAdapter.ClearAllIndexes(docId, indexes);
                        //Remove old index and add new one.
                        indexes.Remove(oldID);
                        // The value read before ClearAllIndexes is carried over to newID. The
                        // sequence is read, clear, remove, assign, then SetIndexes. It moves one
                        // value and writes back the document's other indexes from the same
                        // collection.
                        indexes[newID] = val;
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgSettingValueOnDoc, newID));
                        }
                        //add index and value
                        _dvAdapter.SetIndexes(docId, indexes);
                    }
                    else
                    {
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgIndexNotClassified, newID, docId.Id));
                        }
                    }
                }
            }
            finally
            {
                if (_dvAdapter != null)
                {
                    _dvAdapter.Disconnect();
                }
            }
        }

    }
}
