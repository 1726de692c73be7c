/*
 * Builds a three-element XML fragment with no declaration or root element: a library license
 * entry, a security entry holding the given user name, password and cache flag, and a data
 * connection entry whose URL is the company name. The result is meant to be joined to other
 * fragments, not parsed alone.
 */
using System;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Utility class for tsObject op/logtarget
    /// </summary>
    public class LibraryInformation
    {
        #region con/destructor
        /// <summary>
        /// The private constructor keeps callers on the static method.
        /// </summary>
        private LibraryInformation() { }
        #endregion

        #region Methods
        /// <summary>
        /// Creates an XML Library String for log target.
        /// </summary>
        /// <returns>The library, security and data connection XML fragment.</returns>
        public static string GetLibraryInformation(string userName, string password, string companyName, string refreshCache)
        {
            System.IO.StringWriter writer = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(writer);
            xmlWriter.WriteStartElement("LibraryLicense");
            xmlWriter.WriteAttributeString("Name", "LogTarget");
            xmlWriter.WriteAttributeString("ID", "8826C49B-20E0-44f9-A797-0BE8C4226E1F");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Security");
            xmlWriter.WriteAttributeString("UID", userName);
            xmlWriter.WriteAttributeString("Password", password);
            xmlWriter.WriteAttributeString("RefreshCache", refreshCache);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("DataConnection");
            xmlWriter.WriteAttributeString("URL", companyName);
            xmlWriter.WriteEndElement();

            // Flushing before reading ensures all buffered output reaches the string writer, whose
            // text stays readable after the close.
            xmlWriter.Flush();
            xmlWriter.Close();

            return writer.ToString();
        }
        #endregion
    }
}
