using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using VelraZo.DMCommon;
using VelraZo.DMData.Resources;

using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Provides simplified read/write access to xml nodes.
    /// </summary>
    public class XmlNodeValueReaderWriter : IXmlNodeValueReaderWriter
    {
        #region Write methods
        /// <summary>
        /// Writes a single xml node.
        /// </summary>
        /// <param name="filespec">The specification of the xml file to write.</param>
        /// <param name="xpath">An xpath statement that must result in a single node within the xml document.</param>
        /// <param name="theValue">The value to write</param>
        /// <remarks>
        /// It is important to understand that xpath statements can reference more than one node.  This method
        /// writes the first node returned from the xpath statement.  If no node is referenced an
        /// <see cref="XmlException"/> is thrown.</remarks>
        /// <example>
        /// The following assumes the folling xml content:
        /// <code>
        /// &lt;Settings&gt;
        /// &lt;ConversionFileFolderDirectoryPath&gt;
        /// &lt;Server ConversionFileFolderDirectoryPath="Windows\temp" /&gt;
        /// &lt;/ConversionFileFolderDirectoryPath&gt;
        /// &lt;/Settings&gt;
        /// </code>
        /// We can write a new conversion file dir path by calling this method as follows:
        /// <code>WriteNode("DocumentManagement.xml",  "//ConversionFileFolderDirectoryPath/Server/@ConversionFileFolderDirectoryPath", @"\temp");
        /// </code>
        /// </example>
        public void WriteSingleNode(string filespec, string xpath, string theValue)
        {
            // A missing file raises FileNotFoundException instead of being created, so a node can
            // only be written into an existing file.
            if (File.Exists(filespec))
            {
                XmlDocument xdoc = new XmlDocument();
                // With the resolver turned off, DTDs and entities referring to outside resources
                // are not fetched while the file loads.
                xdoc.XmlResolver = null;
                xdoc.Load(filespec);

                XmlNode node = xdoc.SelectSingleNode(xpath);

                if (node != null)
                {
                    // Setting Value only works on nodes that hold a value, such as attributes or
                    // text; an xpath that selects an element is not a supported use.
                    node.Value = theValue;
                    // The whole document is saved again, so formatting set by the load options can
                    // change across the file.
                    xdoc.Save(filespec);
                }
                else
                {
                    // A missing node is an error on write, while ReadSingleNode returns an empty
                    // string for the same case.
                    string msg = string.Format(CultureInfo.InvariantCulture, Resources.DMData.msgCannotFindNodeXPathExpr, xpath);
                    throw new XmlException(msg);
                }
            }
            else
            {
                ThrowFileNotFoundExc(filespec);
            }

        }
        #endregion

        #region Delete methods
        /// <summary>
        /// Deletes the specified nodes from the document.  
        /// </summary>
        /// <param name="filespec">The name of the file to read the node(s) from.</param>
        /// <param name="xpath">An xpath expression used to identify the node(s) to be deleted.</param>
        public void DeleteNodes(string filespec, string xpath)
        {
            if (File.Exists(filespec))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(filespec);

                XmlNodeList nodes = xdoc.SelectNodes(xpath);

                if (nodes != null)
                {
                    // SelectNodes returns a snapshot list, so removing nodes while looping is
                    // allowed. No match leaves the list empty, and the file is still saved.
                    foreach (XmlNode node in nodes)
                    {
                        // A node whose parent has already been removed is still removed from that
                        // detached parent, which does no harm.
                        XmlAttribute attr = node as XmlAttribute;
                        if (attr != null)
                        {
                            attr.OwnerElement.Attributes.Remove(attr);
                        }
                        else
                        {
                            node.ParentNode.RemoveChild(node);
                        }
                    }

                    xdoc.Save(filespec);
                }
            }
            else
            {
                ThrowFileNotFoundExc(filespec);
            }     
        }

        #endregion
        #region Read methods
        /// <summary>
        /// Reads all child nodes as a valid XML document.
        /// </summary>
        /// <param name="filespec">The name of the file to read the node(s) from.</param>
        /// <param name="xpath">An xpath expression used to identify the node(s) to be read.</param>
        public string ReadOuterXml(string filespec, string xpath)
        {
            string result = string.Empty;

            if (File.Exists(filespec))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(filespec);

                XmlNode node = xdoc.SelectSingleNode(xpath);

                if (node != null)
                {
                    // No match returns an empty string instead of throwing.
                    result = node.OuterXml;
                }
            }
            else
            {
                ThrowFileNotFoundExc(filespec);
            }

            return result;
        }


        /// <summary>
        /// Reads a single xml node.
        /// </summary>
        /// <param name="filespec">The name of the file to read the node from.</param>
        /// <param name="xpath">An xpath expression used to identify the node to be read.</param> 
        /// <remarks>
        /// It is important to understand that xpath statements can reference more than one node.  This method
        /// returns the value of the first node returned from the xpath statement, or an empty string if
        /// no node is referenced.
        /// </remarks>
        ///<example>
        /// The following assumes the folling xml content:
        /// <code>
        /// &lt;Settings&gt;
        /// &lt;ConversionFileFolderDirectoryPath&gt;
        /// &lt;Server ConversionFileFolderDirectoryPath="Windows\temp" /&gt;
        /// &lt;/ConversionFileFolderDirectoryPath&gt;
        /// &lt;/Settings&gt;
        /// </code>
        /// We can read the conversion file dir path by calling this method as follows:
        /// <code>string settingsValue = ReadNode("DocumentManagement.xml",  "//ConversionFileFolderDirectoryPath/Server/@ConversionFileFolderDirectoryPath");
        /// </code>
        /// </example>
        public string ReadSingleNode(string filespec, string xpath)
        {
            string result = string.Empty;

            if (File.Exists(filespec))
            {
                // create the xpath navigator
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are parsed but the null resolver stops any outside references from loading.
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = null;
                XPathNavigator xpnav;
                // The reader is closed once the document is built, so the file is not held open
                // while the xpath runs.
                using (XmlReader reader = XmlReader.Create(filespec, settings))
                {
                    xpnav = new XPathDocument(reader).CreateNavigator();
                }

                // execute the xpath
                XPathNodeIterator nodes = xpnav.Select(xpath);

                // the first node returned is used
                if (nodes.MoveNext())
                {
                    // Value joins all the text under the node, so an element match returns the
                    // text of all its descendants.
                    result = nodes.Current.Value;
                }
            }
            else
            {
                ThrowFileNotFoundExc(filespec);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// One message format is used, so every method reports a missing file the same way.
        /// </summary>
        private static void ThrowFileNotFoundExc(string fileName)
        {
            string msg = string.Format(CultureInfo.InvariantCulture,
                Constants.MsgCannotFindFile, fileName);

            throw new FileNotFoundException(msg);
        }
    }
}
