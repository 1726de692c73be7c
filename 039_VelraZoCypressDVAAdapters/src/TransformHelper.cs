using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Turns DocumentManagement.xml into a vault import file with a style sheet of the server's Default settings folder.</summary>
    public static class TransformHelper
    {
        /// <summary>
        /// Applies Settings\Default\xslFileName (parameter dvName) to the DM settings, writes the
        /// result to the server Temp folder as outputFileName and returns it as a Replace import.
        /// </summary>
        public static ConfigureResult ExecuteTransform(IXPathNavigable navDMXml, string xslFileName, string dvName, string outputFileName)
        {
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "TransformHelper.ExecuteTransform");
            ArgumentValidator.ValidateNonEmptyString(xslFileName, "xslFileName", "TransformHelper.ExecuteTransform");
            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(ServerLocator.ServerSettingsDefaultFolderPath + "\\" + xslFileName);
            XsltArgumentList args = new XsltArgumentList();
            args.AddParam("dvName", "", dvName);
            string outputPath = ServerLocator.ServerTempFolderPath + outputFileName;
            using (XmlWriter writer = XmlWriter.Create(outputPath, transform.OutputSettings))
            {
                transform.Transform(navDMXml, args, writer);
            }
            ConfigureResult result = new ConfigureResult();
            result.Add(new ResourceImportInfo(new CypressDvaImportTypeInfo(DvaImportTypes.Replace), outputPath));
            return result;
        }
    }
}
