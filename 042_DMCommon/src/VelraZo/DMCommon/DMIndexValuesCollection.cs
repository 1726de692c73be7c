using System;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
	/// <summary>
	/// Provides a simple collection as a container for the values in XML Index objects.
	/// </summary>
	public class DMIndexValuesCollection : System.Collections.ObjectModel.Collection<object>
	{
        // Default constructor.
        public DMIndexValuesCollection()
        {
        }
        
        // Constructor with one item initialized.
        public DMIndexValuesCollection(object val)
        {
            // The value is stored as given, including null.
            Add(val);
        }

        // Create a copy of the collection.
        public object Clone()
        {
            // This is a shallow copy: the new collection holds references to the same element
            // objects.
            DMIndexValuesCollection theCloneValues = new DMIndexValuesCollection();

            foreach (object valsElem in this)
            {
                theCloneValues.Add(valsElem);
            }

            return theCloneValues;
        }

        /// <summary>
        /// returns true iff the current values and valsComp are equal
        /// </summary>
        /// <param name="valsComp">values to compare with</param>
        /// <returns>result of comparison</returns>
        public bool ObjectsAreEqual(System.Collections.ObjectModel.Collection<object> valsComp)
        {
            // A null argument is rejected up front; elements themselves are not checked for null,
            // and a null element throws on ToString.
            ArgumentValidator.ValidateNonNullReference(valsComp, "valsComp", "DMIndexValuesCollection.ObjectsAreEqual");

            // Collections of different sizes are never equal, which also keeps the index into
            // valsComp in range.
            if (this.Count != valsComp.Count)
            {
                return false;
            }

            // Equality here ignores order and compares the ToString text of each element, so 1 and
            // "1" count as equal.
            for (int i = 0; i < this.Count; ++i)
            {
                bool match = false;
                // This only checks that each of our elements appears somewhere in valsComp.
                // Duplicates are not counted: {a,a} compares equal to {a,b}.
                for (int j = 0; j < this.Count; ++j)
                {
                    if (this[i].ToString() == valsComp[j].ToString())
                    {
                        match = true;
                        break;
                    }
                }

                if (!match)
                {
                    return false;
                }
            }

            return true;
        }
	}

    /// <summary>
    /// Holds the validated information regarding a document's ID in the CP database.
    /// </summary>
    public class CypressDocId
    {
        /// <summary>
        /// These attribute names are shared by ToXml and FromXml, so changing one keeps the written
        /// and read forms in step.
        /// </summary>
        private const string _docTypeAttr = "docType";
        private const string _docIdAttr = "docId";
     
        /// <summary>
        /// The name of the root element in the xml for this object
        /// </summary>
        public const string RootCypressDocIdElemName = "CypressDocId";

        /// <summary>
        /// Initializes a new instance of the <see cref="CypressDocId"/> class.
        /// </summary>
        public CypressDocId()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CypressDocId"/> class.
        /// </summary>
        /// <param name="id">The doc's ID.</param>
        /// <param name="type">The type of the doc: document or batch.</param>
        public CypressDocId(int id, CypressDocType type)
        {
            _id = id;
            _type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CypressDocId"/> class.
        /// </summary>
        /// <param name="id">The doc's ID.</param>
        /// <param name="type">The type of the doc: document or batch.</param>
        /// <param name="parentName">The name of the parent.</param>
        public CypressDocId(int id, CypressDocType type, string parentName)
        {
            _id = id;
            _type = type;
            _parentName = parentName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CypressDocId"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public CypressDocId(string xml)
        {
			// Parsing can throw DMBaseException, and the constructor passes it on. ParentName is
			// never read from XML.
			FromXml(xml);
        }

        /// <summary> The doc's ID- use with the doc type to ensure unique. </summary>
        public int Id
        {
            set
            {
                _id = value;
            }
            get
            {
                return _id;
            }
        }

        /// <summary> 
        /// The doc's type- use with the doc ID to ensure uniqueness.
        /// </summary>
        public CypressDocType Type
        {
            set
            {
                _type = value;
            }
            get
            {
                return _type;
            }
        }

        /// <summary> The name of the doc's parent. </summary>
        public string ParentName
        {
            set
            {
                _parentName = value;
            }
            get
            {
                return _parentName;
            }
        }

        /// <summary>
        /// Gets the string version of the type, as expected in the XML.
        /// </summary>
        /// <param name="type">The type of the doc.</param>
        /// <returns>doc type in string form</returns>
        public static string TypeAsString(CypressDocType type)
        {
            switch (type)
            {
                case CypressDocType.Document:
                    return "document";

                case CypressDocType.Batch:
                    return "batch";

                case CypressDocType.Both:
                    return "both";

                default:
                    // Any value outside the three known types throws, so ToXml cannot write an
                    // unknown type string.
                    throw new DMBaseException(Resources.DMCommon.invalidDocTypeTypeAsString);
            }
        }

        /// <summary>
        /// Gets the type of the doc from the string.
        /// </summary>
        /// <param name="cypDocType">Type of the cyp doc.</param>
        /// <returns>doc type of string</returns>
        public static CypressDocType TypeFromString(string cypDocType)
        {
            // The match is exact and case-sensitive; "Document" would throw.
            if ("document" == cypDocType)
            {
                return CypressDocType.Document;
            }
            if ("batch" == cypDocType)
            {
                return CypressDocType.Batch;
            }
            if ("both" == cypDocType)
            {
                return CypressDocType.Both;
            }

            throw new DMBaseException(string.Format(
                System.Threading.Thread.CurrentThread.CurrentCulture,
                Resources.DMCommon.invalidStringTypeFromString,
                cypDocType));
        }

        /// <summary>
        /// Gets this cypressDocId object as an xml string.
        /// </summary>
        /// <returns>Xml in string form</returns>
        public string ToXml()
        {
            // Build this object as an xml doc.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            Sage.Xml.XmlDocumentBuilder xmlBuilder = new Sage.Xml.XmlDocumentBuilder(xmlDoc);

            System.Xml.XmlNode cypDocIdNode = xmlBuilder.CreateElement(null, RootCypressDocIdElemName);

            xmlBuilder.AddAttribute(cypDocIdNode, _docTypeAttr, TypeAsString(Type));
            // The invariant culture keeps the id free of culture-specific digits or group
            // separators, so FromXml can read it back.
            xmlBuilder.AddAttribute(cypDocIdNode, _docIdAttr, Id.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Only type and id are written; ParentName is not part of the XML form.
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Parse the information out of the Xml
        /// </summary>
        /// <param name="cypressDocIdXml">The CypressDocId information in Xml</param>
        public void FromXml(string cypressDocIdXml)
        {
            // Null or empty input is rejected before the try block, so its exception is not
            // wrapped in DMBaseException.
            ArgumentValidator.ValidateNonEmptyString(
                 cypressDocIdXml
                ,"cypressDocIdXml"
                ,"CypressDocId.FromXml");

            try
            {
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                // With no resolver set, external entities and DTDs in the input are never fetched.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(cypressDocIdXml);

                string queryStr = string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "//{0}",
                    RootCypressDocIdElemName);
                // The root element is found at any depth, and the first match wins.
                System.Xml.XmlNode cypressDocIdNode = xmldoc.SelectSingleNode(queryStr);

                // If the element is missing, the object keeps its current values and no error is
                // raised.
                if (cypressDocIdNode != null)
                {
                    // A missing attribute throws NullReferenceException, which the catch below
                    // turns into DMBaseException.
                    Type = TypeFromString(cypressDocIdNode.Attributes[_docTypeAttr].Value);
                    Id = System.Convert.ToInt32(cypressDocIdNode.Attributes[_docIdAttr].Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (System.Exception e)
            {
                // Only the message is kept; the original exception type and stack trace are lost.
                throw new DMBaseException(e.Message);
            }
        }

        // Internal member values.
        private int _id;
        private CypressDocType _type;
        private string _parentName;
    }
}
