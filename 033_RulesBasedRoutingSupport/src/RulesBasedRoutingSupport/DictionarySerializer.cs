using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Class DictionarySerializer serializes dictionary of type <string,string> to an 
    /// XML string representation and vice versa.
    /// </summary>
    public class DictionarySerializer
    {
        /// <summary> 
        /// Ctor for DictionarySerializer
        /// </summary>
        public DictionarySerializer()
        {
        }

        /// <summary>
        /// Converts a Dictionary (key/value pair) to an XML string of the form
        /// <dictionary>
        /// <item>
        ///     <key>mykey</key>
        ///     <value>myvalue</value>
        /// </item>
        /// </dictionary>
        /// </summary>
        /// <param name="dictionary">The dictionary to convert into an XML string. </param>
        /// <returns>Returns the generated XML string.</returns>
        public static string GetXml(IDictionary<string, string> dictionary)
        {
            // Create the output stream for the XML.
            Stream outputStream = new MemoryStream();

            // Create the XmlTextWriter.
            XmlWriter xmlWriter = new XmlTextWriter(outputStream, System.Text.Encoding.UTF8);

            // Write the Xml declaration.
            xmlWriter.WriteStartDocument();

            // Write root element.
            xmlWriter.WriteStartElement("dictionary");

            // Iterate the dictionary and write XML.
            string key;
            // Values are written with ToString(), so a null value in the dictionary throws
            // NullReferenceException.
            object value;
            // Items are written in the dictionary's enumeration order. An empty dictionary
            // produces only the declaration and an empty root element.
            foreach (string k in dictionary.Keys)
            {
                key = k;
                value = dictionary[k] as object;

                // Begin item
                xmlWriter.WriteStartElement("item");

                // Write key.
                xmlWriter.WriteElementString("key", key.ToString());

                // Write value.
                xmlWriter.WriteElementString("value", value.ToString());

                xmlWriter.WriteEndElement(); //end item
            }

            // Close root element.
            xmlWriter.WriteEndElement();

            // Flush the contents of the text writer
            // to the output stream.
            xmlWriter.Flush();

            // Return the XML document as a string.
            TextReader tr = new StreamReader(outputStream);
            // Rewind after the flush so the reader starts at the XML declaration rather than at
            // the end of the stream.
            outputStream.Seek(0, SeekOrigin.Begin);
            string outputXml = tr.ReadToEnd();

            // Closing the writer also closes the underlying stream, so the string has to be read
            // before this call.
            xmlWriter.Close();

            return outputXml;
        }

        /// <summary>
        /// Converts an XML string of the form
        /// <dictionary>
        /// <item>
        ///     <key>mykey</key>
        ///     <value>myvalue</value>
        /// </item>
        /// </dictionary>
        /// to a Dictionary of key/value pairs    
        /// </summary>
        /// <param name="xml">The XML to convert into a Dictionary.</param>
        /// <param name="dictionary">A key/value pair dictionary to deserialize XML into.</param>
        public static void GetDictionary(string xml, ref Dictionary<string, string> dictionary)
        {
            StringReader stream = new StringReader(xml);

            if (stream != null)
            {
                XmlTextReader xmlReader = new XmlTextReader(stream);

                if (xmlReader != null)
                {
                    // Never resolve external entities.
                    xmlReader.XmlResolver = null;

                    xmlReader.Read();
                    // Expects the root element to be "dictionary"; any other root throws
                    // XmlException.
                    xmlReader.MoveToContent();
                    bool isEmptyRoot = xmlReader.IsEmptyElement;
                    xmlReader.ReadStartElement("dictionary");

                    string key;
                    string value;
                    // Each item must contain key and then value, in that order. The loop stops at
                    // the closing root tag, so an empty root adds nothing.
                    while (!isEmptyRoot && xmlReader.NodeType != XmlNodeType.EndElement)
                    {
                        xmlReader.ReadStartElement("item");
                        key = xmlReader.ReadElementString("key");
                        value = xmlReader.ReadElementString("value");
                        xmlReader.ReadEndElement();
                        xmlReader.MoveToContent();

                        // Adds to the caller's dictionary without clearing it first, so a key that
                        // is already present, or repeated in the XML, throws ArgumentException.
                        dictionary.Add(key, value);
                    }
                }
            }
        }
    }
}
