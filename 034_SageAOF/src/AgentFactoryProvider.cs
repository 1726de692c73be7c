using System.IO;
using System.Threading;
using System.Collections;
using System.Xml.XPath;

using Sage.Diagnostics;
using Sage.Configuration;
using Sage.Activation;

namespace Sage.AOF
{
	/// <summary>
	/// Provides AgentFactories based on AgentFactoryService Xml files.
	/// </summary>
	public class AgentFactoryProvider
	{
		/// <summary>
		/// Constructs a new instance of this class.
		/// </summary>
		/// <param name="configurationPath">
		/// The path to the directory containing AgentFactoryService XML files.
		/// </param>
		public AgentFactoryProvider(string configurationPath)
		{
			_configurationPath = configurationPath;
		}

		/// <summary>
		/// Returns a pointer to the IAgentFactory with the given Id
		/// </summary>
		/// <param name="factoryId">The ID of an AgentFactory.</param>
		/// <returns>An AgentFactory instance matching the given Id.</returns>
		public IAgentFactory GetFactory(string factoryId)
		{
			// The configuration files are read only on the first call and cached for later calls.
			CreateFactories();
			IAgentFactory retVal = null;

			if (_agentFactoryCreators != null && _agentFactoryCreators.Contains(factoryId))
			{
				AgentFactoryCreator afc = (AgentFactoryCreator) _agentFactoryCreators[factoryId];
				retVal = afc.GetFactory();
			}

			return retVal;
		}

		/// <summary>
		/// Creates the factory definitions by reading in the
		/// configuration directory's AgentFactoryProvider XML
		/// files.
		/// </summary>
		private void CreateFactories()
		{
			// A null or empty path fails on every call, including calls after the first.
			ArgumentValidator.ValidateNonEmptyString(_configurationPath, "configurationPath", GetType().Name);

			if (_agentFactoryCreators == null)
			{
				string configPath = PathRegistrar.ResolveUrl(_configurationPath);

				if (Directory.Exists(configPath))
				{
					_agentFactoryCreators = new Hashtable();
				
					// Every *.xml file in the directory is read; a factory name repeated anywhere
					// makes Hashtable.Add throw.
					foreach(string configFile in Directory.GetFiles(configPath, "*.xml"))
					{
						XPathNavigator navDoc = new XPathDocument(configFile).CreateNavigator();

						XPathNodeIterator agentFacotries = navDoc.Select("//AgentFactories/AgentFactory");

						while(agentFacotries.MoveNext())
						{
							string name = agentFacotries.Current.GetAttribute("Name", string.Empty);
							string assem = agentFacotries.Current.GetAttribute("Assembly", string.Empty);
							string type = agentFacotries.Current.GetAttribute("Type", string.Empty);
							string code = agentFacotries.Current.GetAttribute("Codebase", string.Empty);

							AgentFactoryCreator factoryCreator = new AgentFactoryCreator(assem, type, code);

							_agentFactoryCreators.Add(name, factoryCreator);
						} 
					}
					// A missing directory throws and leaves the cache null, so the next call tries
					// again.
					return;
				}

				// Throw an exception if the directory could not be found.
				throw new DirectoryNotFoundException(string.Format(
					Thread.CurrentThread.CurrentCulture,
					StringTable.GetString("DirectoryNotFoundFormat"),
					configPath));
			}
		}
 
		private string _configurationPath;
		private Hashtable _agentFactoryCreators;
	}
}
