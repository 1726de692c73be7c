/*
 * Builds a name-keyed table of service definitions from every XML file in one directory, then
 * creates services on request. The constructor reads each file, selects the Service elements and
 * turns each into a ServiceInfoSet, either local (assembly, type and optional codebase) or remote
 * (URI and channel type). Service looks a name up, lets its ServiceInfoSet create the object and
 * hands license keys to it when it implements IRequireLicensing. A file that fails to parse is
 * logged and skipped.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.Collections;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Xml;

namespace Sage.AOF
{
    public class ServiceFactory : IServiceFactory
	{
        #region Private configuration accessors

        private static string ConfigurationFileFilter
        {
            get
            {
                return "*.xml";
            }
        }

        /// <summary>
        /// Matches Service elements that are children of a Services element at any depth in the
        /// document.
        /// </summary>
        private static string ServiceNodesXPathExpression
        {
            get
            {
                return "//Services/Service";
            }
        }

        private static string NameAttribute
        {
            get
            {
                return "Name";
            }
        }

        private static string AssemblyAttribute
        {
            get
            {
                return "Assembly";
            }
        }

        private static string TypeAttribute
        {
            get
            {
                return "Type";
            }
        }

        private static string CodebaseAttribute
        {
            get
            {
                return "Codebase";
            }
        }

        private static string UriAttribute
        {
            get
            {
                return "Uri";
            }
        }

        private static string ChannelTypeAttribute
        {
            get
            {
                return "ChannelType";
            }
        }

        #endregion

        /// <summary>
        /// Maps service name to ServiceInfoSet; it is filled only during construction, so later
        /// reads do not change it.
        /// </summary>
        private readonly Hashtable _serviceInfoSets = new Hashtable();

        /// <summary>
        /// ServiceFactory constructor.
        /// </summary>
        /// <param name="configurationPath">The path to the directory holding the service configuration XML files.</param>
        public ServiceFactory(string configurationPath)
        {
            // validate the configuration path
            ArgumentValidator.ValidateNonEmptyString(configurationPath, "configurationPath", GetType().Name);

            // The directory is read once here, so files added or edited later are not seen by this
            // instance.
            LoadServerInfo(configurationPath);
        }

		private void LoadServerInfo(string configurationPath)
		{
            // A missing directory is not an error: the factory stays empty, Services returns an
            // empty array and Service returns null for every name.
            if (!Directory.Exists(configurationPath))
            {
                return;
            }

            // search each file in the configurationPath that matches
            // the configuration file filter
            //
            foreach (string fileName in Directory.GetFiles(configurationPath, ConfigurationFileFilter))
			{
                // The try covers a whole file, so after the first failure the rest of that file is
                // skipped, while entries already added from it stay in the table.
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // A DOCTYPE makes the reader throw, which the catch below logs as a load
                    // failure for that file; with no resolver, no external resources are fetched.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;

                    XPathDocument doc;
                    // The XPathDocument loads the whole file into memory, so the reader can be
                    // disposed before navigation starts.
                    using (XmlReader reader = XmlReader.Create(fileName, settings))
                    {
                        doc = new XPathDocument(reader);
                    }

                    XPathNavigator navigator = doc.CreateNavigator();
                    XPathNodeIterator iterator = navigator.Select(ServiceNodesXPathExpression);

                    while (iterator.MoveNext())
					{
						// get all of the attributes
						string name = XPathHelper.GetRequiredAttribute(iterator, NameAttribute);

                        ServiceInfoSet serviceInfoSet = null;

                        // The Assembly attribute alone picks the local branch; on such an element
                        // any Uri or ChannelType attribute is ignored.
                        if (XPathHelper.AttributeExists(iterator, AssemblyAttribute))
                        {
                            // local classes need assembly information
                            string assemblyName = XPathHelper.GetRequiredAttribute(iterator, AssemblyAttribute);
                            string typeName =  XPathHelper.GetRequiredAttribute(iterator, TypeAttribute);

                            string codebase = null;
                            if (XPathHelper.AttributeExists(iterator, CodebaseAttribute))
                            {
                                // Codebase is optional and stays null when absent.
                                codebase = iterator.Current.GetAttribute(CodebaseAttribute, string.Empty);
                            }

                            // cache the serviceInfoSet
                            serviceInfoSet = new ServiceInfoSet(name, assemblyName, typeName, codebase);
                        }
                        else
                        {
                            // while remote classes require a URI and channel type
                            string uriName =  XPathHelper.GetRequiredAttribute(iterator, UriAttribute);
                            // A remote service needs both Uri and ChannelType; if either is
                            // missing, GetRequiredAttribute fails and the catch skips the rest of
                            // the file.
                            string channelType = XPathHelper.GetRequiredAttribute(iterator, ChannelTypeAttribute);

                            // cache the serviceInfoSet
                            serviceInfoSet = new ServiceInfoSet(name, uriName, channelType);
                        }

                        // cache the serviceInfoSet
                        _serviceInfoSets.Add(serviceInfoSet.Name, serviceInfoSet);
					}
				}
				catch(Exception e)
				{
                    // The message combines the file name with the exception text through the
                    // ServiceLoadErrorFormat string.
                    string errorMsg;
                    errorMsg =  string.Format(CultureInfo.CurrentCulture,
                                               StringTable.GetString("ServiceLoadErrorFormat"),
                                               fileName,
                                               e.Message);

                    // write a message to the event log
                    EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);

					// ignore any other files
				}
			}
		}

        /// <summary>
        /// Names come back in hashtable enumeration order, not in file order.
        /// </summary>
        public string[] Services
        {
            get
            {
                // The array is sized from Count, and every value is visited once, so each slot is
                // filled.
                string[] result = new string[_serviceInfoSets.Count];

                int i = 0;
                foreach (ServiceInfoSet serviceInfoSet in _serviceInfoSets.Values)
                {
                    result[i] = serviceInfoSet.Name;
                    i++;
                }

                return result;
            }
        }

        public bool Contains(string serviceName)
        {
            return (_serviceInfoSets.Contains(serviceName));
        }

        /// <summary>
        /// An unknown name gives null; licenseKeys are passed on unchanged, and only to services
        /// that implement IRequireLicensing.
        /// </summary>
        public IService Service(String serviceName, string[] licenseKeys)
        {
            IService service = null;
            ServiceInfoSet serviceInfoSet = null;
			
			// if the service has not been defined it will be null
            if (_serviceInfoSets.Contains(serviceName))
            {
                serviceInfoSet = (ServiceInfoSet)_serviceInfoSets[serviceName];
            }
			
			// create a service object
            service = serviceInfoSet == null ? null : serviceInfoSet.CreateService();
		
			// check to see if the IService is a IRequireLicensing object
			if (service is IRequireLicensing)
			{
				((IRequireLicensing) service).ApplyLicenses(licenseKeys);
			}

            return service;
        }
    }
}
