using System;
using System.Xml.XPath;
using System.Security;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// A helper class that provides relevant string values to be used by the DMInstaller.dll.
    /// </summary>
    public sealed class DMCommonStringHelper
    {
        /// <summary>
        /// Gets the XML file name(DocumentManagement.xml) to load current 1.3 settings for DMServer.
        /// </summary>
        public const string DmSettingsXmlFileName = "DocumentManagement.xml";

        /// <summary>
        /// Key to read from the registry under local machine from where to get DM Server settings (path of settings file).
        /// </summary>
        public const string DmRegHKLMServerKey = "Software\\Sage\\DocumentManagement\\DMServer";

        /// <summary>
        /// Old XML file Path Value.
        /// </summary>
        public const string DmRefPathOldXmlFileValue = "Location";

        /// <summary>
        /// Old XML File Name
        /// </summary>
        public const string DmSettingsXmlOldFileName = "old_DocumentManagement.xml";

        /// <summary>
        /// An XPath expression that is used to select index definitions by IndexID attribute and which IsCustom attribute is set to true.
        /// This is a formattable expression with a parameter that needs to be the IndexID(case-insensitive).
        /// </summary>
        public const string CustomIndexByIdXPath = "//IndexDefinitions/Index[@IsCustom='true' and translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']";

        /// <summary>
        /// An XPath expression that is used to select index references in document types based on IndexID.
        /// This is a formattable expression with a parameter that needs to be the IndexID(case-insensitive).
        /// </summary>
        public const string DocumentIndexByIdXPath = "//DocumentTypes/Document/Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']";

        /// <summary>
        /// An XPath expression used to select documents that have one or more index references in use.
        /// This is a formattable expression with a parameter that needs to be the IndexID(case-insensitive).
        /// </summary>
        public const string DocumentByIndexInUseXPath = "//DocumentTypes/Document[./Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}' and @InUse='true']]";

        /// <summary>
        /// An XPath expression used to select indexes by IndexID in the document's IndexDefinitions.
        /// This is a formattable expression with one parameter and to be evaluated in context of an IndexDefinitions node.
        /// </summary>
        public const string IndexByIdXPathFromDefinition = "./Index[translate(@IndexID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = '{0}']";

        /// <summary>
        /// Default doc number index name
        /// </summary>
        public const string DmDocNumberIndex = "TS_DM_DocNumber";

        /// <summary>
        /// Private constructor so this sealed holder of constants is never instantiated. The XPath
        /// patterns lowercase only the IndexID attribute with translate, so callers must pass an
        /// already lowercased id in {0}, as the upgrader does with
        /// ToLower(CultureInfo.InvariantCulture).
        /// </summary>
        private DMCommonStringHelper()
        {
            //No documentation because this is private.
        }
    }
}
