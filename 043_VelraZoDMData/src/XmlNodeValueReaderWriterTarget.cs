using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMData.Resources;

namespace VelraZo.DMData
{
    /// <summary>
    /// Provide remote services for reading/writing individual nodes to an xml file.
    /// </summary>
    /// <remarks>
    /// <p><code>MessageTypeDescriptor</code> names required for this service are:
    /// <list type="bullet">
    /// <item>Method</item><description>Indicates the name of the method to invoke.  The supported methods are: WriteSingleNode, ReadSingleNode, DeleteNodes and ReadOuterXml.</description>
    /// </list></p>
    /// <p>
    /// This service requires that the following name/value pairs be registered within the architecture's
    /// server settings file.
    /// <list type="bullet">
    /// <item>Category = 'MethodArgument1'</item><description>The category is used as a virtual name to identify the folder or area that the file resides in.</description>
    /// </list>
    /// </p>
    /// 
    /// </remarks>
    public class XmlNodeValueReaderWriterTarget : Sage.Messaging.IMessageTargetWithReturn
    {
        private XmlNodeValueReaderWriter _rw;

        #region Constructors

        public XmlNodeValueReaderWriterTarget()
        {
            _rw = new XmlNodeValueReaderWriter();
        }

        #endregion
        #region IMessageTargetWithReturn required method
        /// <param name="xmlTypeDescriptor"></param>
        /// <param name="argument"></param>
        /// <returns></returns>
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            // A bare success is the default; each branch below replaces it with its own response.
            string returnXml = new SuccessResponse().Xml;

            try
            {
                // Locking on this instance runs one request at a time through the shared
                // reader/writer, which keeps concurrent edits of the same file from clashing.
                lock (this)
                {
                    MessageTypeDescriptorReader mtdr = new MessageTypeDescriptorReader(xmlTypeDescriptor);

                    string methodName = mtdr["Method"];
                    string category = mtdr["Category"];
                    string filespec = mtdr["FileSpec"];
                    // The xpath travels as the message argument. A non-string argument becomes
                    // null.
                    string xpath = argument as string;

                    // resolve the local path based on the category name and the filespec
                    string localPath = BuildCategoryFilePath(category, filespec);

                    switch (methodName)
                    {
                        case "WriteSingleNode":
                            string theValue = mtdr["Value"];
                            // The value is taken from the descriptor, not the argument, because
                            // the argument already holds the xpath.
                            returnXml = DoWriteSingleNode(localPath, theValue, xpath);
                            break;
                        case "ReadSingleNode":
                            returnXml = DoReadSingleNode(localPath, xpath);
                            break;
                        case "DeleteNodes":
                            returnXml = DoDeleteNodes(localPath, xpath);

                            break;
                        case "ReadOuterXml":
                            returnXml = DoReadOuterXml(localPath, xpath);
                            break;
                        default:
                            // An unknown method name gives an error response instead of an
                            // exception.
                            ErrorResponse er = new ErrorResponse();
                            er.Message = string.Format(
                                Thread.CurrentThread.CurrentCulture, 
                                Resources.DMData.msgUnknownMessageIdXmlNodeReaderWriteTarget, mtdr.MessageId);
                            
                            returnXml = er.Xml;
                            
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including a path outside the category folder, is returned as an
                // error response so the client can throw it again.
                ErrorResponse er = new ErrorResponse(e);
                returnXml = er.Xml;
            }

            return returnXml;
        }

        #endregion

        private static string BuildCategoryFilePath(string category, string filespec)
        {
            string localPath = ServerLocator.BuildLocalFilePath(category, filespec);

            if (!string.IsNullOrEmpty(filespec))
            {
                // The category folder comes from resolving only the bare file name. For example,
                // the filespec "..\x.xml" resolves outside that folder and is rejected.
                string baseDir = Path.GetDirectoryName(Path.GetFullPath(
                    ServerLocator.BuildLocalFilePath(category, Path.GetFileName(filespec))));
                string fullPath = Path.GetFullPath(localPath);

                // The trailing separator stops a sibling folder that shares the prefix, such as
                // "Settings2" next to "Settings", from passing the check.
                if (baseDir == null ||
                    !fullPath.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        "The file '{0}' is outside the folder of category '{1}'.", filespec, category));
                }
            }

            return localPath;
        }

        private string DoWriteSingleNode(string fullpath, string theValue, string xpath)
        {
            _rw.WriteSingleNode(fullpath, xpath, theValue);
            return new SuccessResponse("WriteSingleNode").Xml;
        }

        private string DoDeleteNodes(string fullpath, string xpath)
        {
            _rw.DeleteNodes(fullpath, xpath);
            return new SuccessResponse("DeleteNodes").Xml;
        }

        private string DoReadSingleNode(string fullpath, string xpath)
        {
            string r = _rw.ReadSingleNode(fullpath, xpath);
            SuccessResponse sr = new SuccessResponse("ReadSingleNode");
            // since the target method returns a primative type we must push into a ReturnParam
            sr.ReturnParams.Add(new ReturnParam("ReadSingleNode", r, "xsd:string"));
            return sr.Xml;
        }

        private string DoReadOuterXml(string fullpath, string xpath)
        {
            string r = _rw.ReadOuterXml(fullpath, xpath);
            SuccessResponse sr = new SuccessResponse("ReadOuterXml");
            // since the target method returns a primative type we must push into a ReturnParam
            sr.ReturnParams.Add(new ReturnParam("ReadOuterXml", r, "xsd:string"));
            return sr.Xml;
        }
    } // end of class
}
