using System;
using System.Globalization;
using System.Xml;
using Sage.Diagnostics;
using Sage.Xml;
using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Convert a file info object to and from the xml representation of such.
    /// </summary>
    public static class XmlFileInfoConvert
    {

        /// <summary>Convert a runtime information object to the xml representation of such.</summary>
        public static string ToXml(IXmlFileInfo info)
        {
            ArgumentValidator.ValidateNonNullReference(info, "info", "XmlFileInfoConvert.ToXml");
            
            // The xml is inserted without escaping, so it stays as child markup of the Xml element
            // instead of being encoded text.
            return string.Format(CultureInfo.InvariantCulture, _format, 
                Convert.ToString(info.Exists, CultureInfo.InvariantCulture),
                Convert.ToString(info.LastWriteTime.Ticks, CultureInfo.InvariantCulture),
                info.Xml);
        }


        /// <summary>
        /// Returns an xml file info object as converted from the xml string represnetation.
        /// </summary>
        /// <param name="inXml"></param>
        /// <returns></returns>
        public static IXmlFileInfo FromXml(string inXml)
        {
            // wrap the xml in an element finder
            XmlElementFinder xef = new XmlElementFinder(inXml);
            
            // read the values of the elements
            bool exists = Convert.ToBoolean(xef.InnerText("Exists"), CultureInfo.InvariantCulture);
            string s = xef.InnerText("LastWriteTime");
            // The ticks are parsed as invariant-culture text, matching how ToXml wrote them, so
            // the round trip keeps the exact time.
            DateTime lwt = new DateTime(Convert.ToInt64(s, CultureInfo.InvariantCulture));
            string xml = xef.InnerText("Xml");
            
            return new XmlFileInfo(exists, lwt, xml);
        }

        /// <summary>
        /// The placeholders are {0} for the existence flag, {1} for the last-write ticks and {2}
        /// for the raw xml.
        /// </summary>
        static string _format = "<IXmlFileInfo>\r\n" +
                                "                                            <Exists>{0}</Exists>\r\n" +
                                "                                            <LastWriteTime>{1}</LastWriteTime>\r\n" +
                                "                                            <Xml>{2}</Xml>\r\n" +
                                "                                          </IXmlFileInfo>";
    }
}
