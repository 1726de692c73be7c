using System;
using System.Reflection;
using System.Text;
using System.Xml;

using Sage.Activation;
using Sage.Configuration;

namespace Sage.AOF
{
	/// <summary>
	/// The AgentSerializer contains static methods that generate 
	/// serialization data strings from the IAgent interface, and 
	/// creates IAgents from serialization data strings.
	/// </summary>
	/// <remarks>
	/// 
	/// CompositeAgents are serialized so that all of their SubAgents
	/// are transfered as well.
	/// 
	/// Any agent properties along the entire tree of agents that are
	/// not configured with a BrowsableAttribute will not be serialized.
	/// This attribute is configured on class Agent to not browsable.  All 
	/// agents that have been developed so far utilize this routine, and 
	/// therefore the internal "transport" level properties of agents are
	/// not exposed to the Studio and designer tools.
	/// 
	/// If special properties of Agents are to be controlled by the Studio 
	/// visually, the BrowsableAttribute should be turned to true, and a 
	/// System.ComponentModel.TypeConverter attribute should be put on the property 
	/// that converts from string to the desired type as well.
	/// 
	/// </remarks>
	public sealed class AgentSerializer
	{
		#region Serialize and Deserialize

		private AgentSerializer()
		{}


		/// <summary>
		/// Converts the <paramref name="agent"/> to a string.  
		/// </summary>
		/// <param name="agent">The agent to serialize.</param>
		/// <returns>A string that represents the agent.</returns>
		public static string Serialize(IAgent agent)
		{
			// Only the exact CompositeAgent type counts as composite; a subclass is serialized as
			// an individual agent.
			if (IsCompositeAgent(agent))
			{
				return SerializeCompositeAgent(agent);
			}
			return SerializeIndividualAgent(agent);
		}


		/// <summary>
		/// Creates an agent from a serialized representation. The <paramref name="serializationData"/>
		/// is usually first retrieved with a call to <see cref="Serialize"/>.
		/// </summary>
		/// <param name="serializationData">
		/// A serialized description of the desired agent.  The serialized data 
		/// can be obtained from a call to the <see cref="Serialize"/> method.
		/// </param>
		/// <returns>A reference to an agent that is configured according
		/// to the serialization data.</returns>
		public static IAgent Deserialize(string serializationData)
		{
			IAgent ret = null;
			
			XmlDocument xdoc = new XmlDocument();
			// With no resolver, the document cannot pull in external entities or DTDs.
			xdoc.XmlResolver = null;
            xdoc.LoadXml(serializationData);

			XmlNode agentInfo = xdoc.SelectSingleNode("//Component");

			// Without Component, Assembly and Type, no agent is created and ret stays null.
			if (agentInfo != null
				&& agentInfo.Attributes.GetNamedItem("Assembly") != null
				&& agentInfo.Attributes.GetNamedItem("Type") != null) 
			{
				string assem = agentInfo.Attributes.GetNamedItem("Assembly").Value;
				string type = agentInfo.Attributes.GetNamedItem("Type").Value;
				if ( agentInfo.Attributes.GetNamedItem("Codebase") != null)
				{
					string code = agentInfo.Attributes.GetNamedItem("Codebase").Value;
					ret = (IAgent)TypeFactory.CreateDotNetComponent(assem, type, code);
				}
				else
				{
					ret = (IAgent)TypeFactory.CreateDotNetComponent(assem, type);
				}
			}

			// When the Component node is missing, agentInfo is null and so is the result.
			XmlNode componentInfo = agentInfo?.SelectSingleNode("child::ComponentInfo");

			if (componentInfo != null)
			{
				ApplyConfigurationToAgent(ret, componentInfo);
			}

			return ret;
		}

		#endregion

		#region Serialize subroutines		


		/// <summary>
		/// This private method is used when serializing CompositeAgent agents.  It obtains the 
		/// subagent information for the serialized version of the Composite.
		/// </summary>
		/// <param name="agent">The CompositeAgent instance to be serialized.</param>
		/// <returns>A serialized representation of this agent's entire tree of sub agents.</returns>
		private static string SerializeCompositeAgent(IAgent agent)
		{
			// The opening tag is left open so ComponentInfo and SubAgents can nest inside it
			// before the closing tag is added.
			StringBuilder sb = new StringBuilder(SerializeAgentActivationInfo(agent));

			sb.Append(SerializeAgentProperties(agent));
			sb.Append(SerializeSubAgents((CompositeAgent)agent));	

			sb.Append("</Component>");
			return sb.ToString();
		}

	

		/// <summary>
		/// This private method is used when serializing a an agent that has no subagents.  It obtains the 
		/// class information for the serialized version of the agent in question.
		/// </summary>
		/// <param name="agent">The agent to be serialized.</param>
		/// <returns>A serialized representation of this agent.</returns>
		private static string SerializeIndividualAgent(IAgent agent)
		{
			StringBuilder sb = new StringBuilder(SerializeAgentActivationInfo(agent));

			sb.Append(SerializeAgentProperties(agent));
          
			sb.Append("</Component>");
			return sb.ToString();
		}


		/// <summary>
		/// Retrieves the class information for the serialized version of an agent.
		/// </summary>
		/// <param name="agent">An instance of an Agent.</param>
		/// <returns>The class information of the serialized version of the agent.</returns>
		private static string SerializeAgentActivationInfo(IAgent agent)
		{
			// The codebase is wrapped in square brackets, as a registered path token.
			string s = "<Component ActivationType='DOT_NET' Assembly='{0}' Type='{1}' Codebase='[{2}]' >";

			object[] args = { agent.GetType().Assembly.GetName().Name, 
								agent.GetType().FullName,
								PathRegistrar.RegisteredPathFromUrl(System.IO.Path.GetDirectoryName(agent.GetType().Assembly.Location))
							};

			return String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, s, args);
		}


		/// <summary>
		/// Obtains information from a given agent about its class properties.
		/// </summary>
		/// <param name="agent">An agent to be serialized.</param>
		/// <returns>The serialized property names and values for this agent.</returns>
		/// <remarks>
		/// This method checks the browsable attribute flag to see which properties are allowed to be 
		/// seen by the visual studio tools.
		/// This method generates <see cref="String"/> conversions of the properties with
		/// <see cref="Convert.ToString(object, IFormatProvider)"/>.
		/// </remarks>
		private static string SerializeAgentProperties(IAgent agent)
		{
			StringBuilder sb = new StringBuilder();
			bool anyProps = false;
			bool isComposite = false;

			// A composite with subagents always opens ComponentInfo, even when it has no browsable
			// properties, because SerializeSubAgents closes it.
			if (IsCompositeAgent(agent)
				&& ((CompositeAgent)agent)._subAgents.Count > 0)
			{
					sb.Append("<ComponentInfo ");
					anyProps = true;
					isComposite = true;
			}

			// Loop through the properties and look for ones that should be serialized
			foreach (System.Reflection.PropertyInfo pi in agent.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// Only writable properties are considered, and a Browsable(false) attribute
				// excludes them; having no attribute counts as browsable.
				bool browsable = pi.CanWrite;

				// Check read/write status of property
				if (browsable)
				{
					// ok now check to see if this browsable flag set to true
					foreach (Object o in pi.GetCustomAttributes(true))
					{
						System.ComponentModel.BrowsableAttribute ba = o as System.ComponentModel.BrowsableAttribute;
						if (ba != null)
						{
							browsable = ba.Browsable;
							break;
						}
					}
				}

				// If serializable
				if (browsable)
				{
					if (!anyProps)
					{
						sb.Append("<ComponentInfo ");
						anyProps = true;
					}
					// Values are escaped, so a value containing a quote or an angle bracket
					// still produces well-formed XML.
					sb.Append(String.Format(
							System.Threading.Thread.CurrentThread.CurrentCulture,
							"{0}='{1}' ", 
							pi.Name, 
							System.Security.SecurityElement.Escape(Convert.ToString(pi.GetValue(agent, null), System.Threading.Thread.CurrentThread.CurrentCulture))));
				}
			}

			if (anyProps)
			{
				// For a composite, the element stays open for the SubAgents child; otherwise it is
				// self-closed.
				if (isComposite)
					sb.Append(">");
				else
					sb.Append("/>");
			}

			return sb.ToString();
		}


		/// <summary>
		/// This private method is used to obtain the serialized properties of all the subagents
		/// contained in agent.
		/// </summary>
		/// <param name="agent">A CompositeAgent.</param>
		/// <returns>the serialized version of all properties of all the subagents</returns>
		private static string SerializeSubAgents(CompositeAgent agent)
		{
			StringBuilder sb = new StringBuilder();

			// An empty composite writes nothing here, matching SerializeAgentProperties, which did
			// not open ComponentInfo in that case.
			if (agent._subAgents.Count > 0)
			{

				sb.Append("<SubAgents>");

				foreach (IAgent subAgent in agent._subAgents)
				{
					sb.Append(Serialize(subAgent));
				}
				sb.Append("</SubAgents>");
				sb.Append("</ComponentInfo>");
			}

			return sb.ToString();
		}
		#endregion

		#region Deserialize subroutines		


		/// <summary>
		/// Configures agent with the configuration xml within
		/// the component info node given.
		/// </summary>
		/// <param name="agent"></param>
		/// <param name="componentInfo"></param>
		private static void ApplyConfigurationToAgent(IAgent agent, XmlNode componentInfo) 
		{
			foreach (System.Reflection.PropertyInfo pi in	agent.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// The same writable and Browsable rule as in serialization decides which
				// attributes are applied back.
				bool browsable = pi.CanWrite;

				// Check read/write status of property
				if (browsable)
				{
					// ok now check to see if this browsable flag set to true
					foreach (Object o in pi.GetCustomAttributes(true))
					{
						System.ComponentModel.BrowsableAttribute ba = o as System.ComponentModel.BrowsableAttribute;
						if (ba != null)
						{
							browsable = ba.Browsable;
							break;
						}
					}
				}

				// If serializable
				if (browsable && componentInfo.Attributes.GetNamedItem( pi.Name ) != null)
				{
					string rawValue = componentInfo.Attributes.GetNamedItem( pi.Name ).Value;

					// Values are converted with the current culture, so data written under another
					// culture may not convert.
					pi.SetValue(
						agent, 
						Convert.ChangeType(
							rawValue, pi.PropertyType, System.Threading.Thread.CurrentThread.CurrentCulture
						), null
					);
				}
			}

			// we need to check if it is a composite agent to configure subagents
			if (IsCompositeAgent(agent)) 
			{
				// Subagents are rebuilt recursively and added in document order.
				XmlNodeList subAgentList = componentInfo.SelectNodes("child::SubAgents/Component");

				if (subAgentList != null)
				{
					foreach(XmlNode subAgentNode in subAgentList)
					{
						((CompositeAgent)agent).AddAgent(
							Deserialize(subAgentNode.OuterXml));
					}
				}
			}
		}

		#endregion

		#region Helper methods

		private static bool IsCompositeAgent(IAgent agent)
		{
			return agent.GetType().FullName == typeof(CompositeAgent).FullName;
		}
		#endregion
	}
}
