/*
 * Exposes WCF operations that read, write or delete nodes chosen by an XPath in an XML file
 * located from a category and a file name. Each operation resolves the local path and runs the
 * matching call on one shared XmlNodeValueReaderWriter under a lock. It then wraps the outcome in
 * a success or error response and returns that as XML text. Exceptions thrown inside the try
 * become error responses rather than faults.
 */
using System;
using System.Linq;
using System.ServiceModel;
using VelraZo.DMData;
using Sage.Messaging;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    ///<summary>
    ///class that supports reading/writing the value of a single XML node
    ///</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class XmlNodeValueService : IXmlNodeValueService
    {
        /// <summary>
        /// One reader/writer is shared by every call, because the service runs as a single
        /// instance.
        /// </summary>
        private XmlNodeValueReaderWriter _rw;

        ///<summary>
        ///constructor
        ///</summary>
        public XmlNodeValueService()
        {
            _rw = new XmlNodeValueReaderWriter();
        }

        ///<summary>
        ///write a single node value
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<param name="value">value to write</param>
        ///<returns>response xml</returns>
        public string WriteSingleNode(string category, string fileSpec, string xpath, string value)
        {
            // The path is resolved outside the try, so an exception from BuildLocalFilePath
            // reaches WCF instead of becoming an ErrorResponse.
            string settingsDir = ServerLocator.BuildLocalFilePath(category, fileSpec);
            // This placeholder is always replaced, either by the success response below or by the
            // error response in the catch.
            MessageResponse response = new SuccessResponse();

            try
            {
                // ConcurrencyMode.Multiple lets calls run in parallel on this single instance, so
                // the lock allows only one operation on the shared reader/writer at a time. The
                // other three operations take the same lock.
                lock (this)
                {
                    _rw.WriteSingleNode(settingsDir, xpath, value);
                }
                response = new SuccessResponse("WriteSingleNode");
            }
            catch (Exception ex)
            {
                // Any exception thrown by the reader/writer is turned into error XML for the
                // caller.
                response = new ErrorResponse(ex);
            }

            return response.Xml;
        }

        ///<summary>
        ///read a single node value
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        public string ReadSingleNode(string category, string fileSpec, string xpath)
        {
            string settingsDir = ServerLocator.BuildLocalFilePath(category, fileSpec);
            MessageResponse response = new SuccessResponse();

            try
            {
                string nodeVal = string.Empty;
                lock (this)
                {
                    nodeVal = _rw.ReadSingleNode(settingsDir, xpath);
                }
                response = new SuccessResponse("ReadSingleNode");
                // The node value travels as a return parameter named after the operation and typed
                // xsd:string, so the caller looks it up under the name ReadSingleNode.
                response.ReturnParams.Add(new ReturnParam("ReadSingleNode", nodeVal, "xsd:string"));

            }
            catch (Exception ex)
            {
                response = new ErrorResponse(ex);
            }

            return response.Xml;
        }

        ///<summary>
        ///delete nodes
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        public string DeleteNodes(string category, string fileSpec, string xpath)
        {
            string settingsDir = ServerLocator.BuildLocalFilePath(category, fileSpec);
            MessageResponse response = new SuccessResponse();

            try
            {
                lock (this)
                {
                    // The delete goes through the shared reader/writer under the same lock, and
                    // the response carries no return parameters.
                    _rw.DeleteNodes(settingsDir, xpath);
                }
                response = new SuccessResponse("DeleteNodes");
            }
            catch (Exception ex)
            {
                response = new ErrorResponse(ex);
            }

            return response.Xml;
        }

        ///<summary>
        ///read a single node as outerXml
        ///</summary>
        ///<param name="category">xml file category</param>
        ///<param name="fileSpec">xml file name</param>
        ///<param name="xpath">xpath</param>
        ///<returns>response xml</returns>
        public string ReadOuterXml(string category, string fileSpec, string xpath)
        {
            string settingsDir = ServerLocator.BuildLocalFilePath(category, fileSpec);
            MessageResponse response = new SuccessResponse();

            try
            {
                string nodeVal = string.Empty;
                lock (this)
                {
                    nodeVal = _rw.ReadOuterXml(settingsDir, xpath);
                }
                response = new SuccessResponse("ReadOuterXml");
                // This has the same shape as ReadSingleNode, but the parameter carries the node's
                // outer XML as a string under the name ReadOuterXml.
                response.ReturnParams.Add(new ReturnParam("ReadOuterXml", nodeVal, "xsd:string"));

            }
            catch (Exception ex)
            {
                response = new ErrorResponse(ex);
            }

            return response.Xml;

        }

    }
}
