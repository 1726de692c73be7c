using System;
using System.Collections;

namespace Sage.AOF
{
	/// <summary>
	/// This attribute is used to declare the input parameters an
	/// <see cref="Agent"/> expects from its calling client.
	/// </summary>
	/// <example>The following example shows the use of AgentInputAttribute.
	/// <code>
	/// [Sage.AOF.AgentInput("arg1,arg2","System.String,System.Int32")]
	/// public class TestAgent : Sage.AOF.Agent, IServices
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AgentInputAttribute : Attribute 
	{
		/// <summary>
		/// Initializes a new instance of the AgentInputAttribute class.
		/// </summary>
		/// <param name="inputNames">A <see cref="string"/>.</param>
		/// <param name="inputTypes">A <see cref="string"/>.</param>
		public AgentInputAttribute(string inputNames, string inputTypes)
		{
			if(inputNames == null)
				throw new ArgumentNullException("inputNames");
			if(inputTypes == null)
				throw new ArgumentNullException("inputTypes");

			// Names and types are split on commas without trimming, so a space after a comma
			// becomes part of the next name or type.
			string[] names = inputNames.Split(',');
			string[] types = inputTypes.Split(',');

			// Names and types are paired by position, so both lists must have the same number of
			// entries.
			if(names.Length != types.Length)
				throw new ArgumentException(StringTable.GetString("InputNamesAndTypesDontMatch"), "inputTypes");

			for(int i=0; i < names.Length; i++)
			{
				// Pairs map by position. For example, "arg1,arg2" with
				// "System.String,System.Int32" maps arg1 to System.String and arg2 to
				// System.Int32. Type names are stored as text and never resolved. A repeated name
				// makes Hashtable.Add throw ArgumentException.
				_namesToTypes.Add(names[i], types[i]);
			}
		}

		/// <summary>
		/// A <see cref="Hashtable"/> of the names and types
		/// </summary>
		public Hashtable NamesAndTypes
		{
			// This returns the live table, so changes made by callers affect every reader of this
			// attribute instance.
			get { return _namesToTypes; }
		}
		private Hashtable _namesToTypes = new Hashtable();
	}
	
	/// <summary>
	/// This attribute is used to declare the output parameters an
	/// <see cref="Agent"/> returns to its calling client.
	/// </summary>
	/// <example>The following example shows the use of AgentOutputAttribute.
	/// <code>
	/// [Sage.AOF.AgentOutput("result1,result2","System.String,System.Int32")]
	/// public class TestAgent : Sage.AOF.Agent, IServices
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AgentOutputAttribute : Attribute 
	{
		/// <summary>
		/// Initializes a new instance of the AgentOutputAttribute class.
		/// </summary>
		/// <param name="outputNames">A <see cref="string"/>.</param>
		/// <param name="outputTypes">A <see cref="string"/>.</param>
		public AgentOutputAttribute(string outputNames, string outputTypes)
		{
			if(outputNames == null)
				throw new ArgumentNullException("outputNames");
			if(outputTypes == null)
				throw new ArgumentNullException("outputTypes");

			// Names and types are split on commas without trimming, so a space after a comma
			// becomes part of the next name or type.
			string[] names = outputNames.Split(',');
			string[] types = outputTypes.Split(',');

			// Names and types are paired by position, so both lists must have the same number of
			// entries.
			if(names.Length != types.Length)
				throw new ArgumentException(StringTable.GetString("OutputNamesAndTypesDontMatch"), "outputTypes");

			for(int i=0; i < names.Length; i++)
			{
				// Type names are stored as text and never resolved. A repeated output name makes
				// Hashtable.Add throw ArgumentException.
				_namesToTypes.Add(names[i], types[i]);
			}
		}

		/// <summary>
		/// A <see cref="Hashtable"/> of the names and types
		/// </summary>
		public Hashtable NamesAndTypes
		{
			// This returns the live table, so changes made by callers affect every reader of this
			// attribute instance.
			get { return _namesToTypes; }
		}
		private Hashtable _namesToTypes = new Hashtable();
	}

	/// <summary>
	/// The <b>IAgent</b> represents a activatable component that provides a set
	/// of services.
	/// </summary>
	/// <seealso cref="Agent"/>
	public interface IAgent
	{
		/// <summary>
		/// Executes the compiled instructions for the Agent.
		/// </summary>
		/// <param name="workingSet">The working set to use for this Agent.</param>
		void Activate(WorkingSet workingSet);

		/// <summary>
		/// Raised when the Agent begins activation.
		/// </summary>
		event ActivatingAgentEventHandler Activating;

		/// <summary>
		/// Raised when the Agent has completed activation.
		/// </summary>
		event AgentActivatedEventHandler Activated;

		/// <summary>
		/// Raised when an Agent terminates because of an unhandled exception.
		/// </summary>
		event OnActivateErrorEventHandler ActivationError;
	}

	/// <summary>
	/// The arguments for the Activating event. This represents an event raised when an <see cref="Agent"/> is activated.
	/// </summary>
	public delegate void ActivatingAgentEventHandler(object sender, ActivatingAgentEventArgs e);

	/// <summary>
	/// The arguments for the Activated event. This represents an event raised when an <see cref="Agent"/> has been activated.
	/// </summary>
	public delegate void AgentActivatedEventHandler(object sender, AgentActivatedEventArgs e);

	/// <summary>
	/// The arguments for the OnActivateError event. This represents an event raised when an <see cref="IAgent"/> has an error during activation.
	/// </summary>
	public delegate void OnActivateErrorEventHandler(object sender, OnAgentErrorEventArgs e);

	/// <summary>
	/// The interface that defines a non-local agent provider.
	/// </summary>
	public interface IAgentFactory
	{
		/// <summary>
		/// Returns an instance of the specified Agent.
		/// </summary>
		/// <param name="agentId">The unique ID of the Agent.</param>
		/// <returns>An instance of the agent specified by the given id.</returns>
		IAgent GetAgent (string agentId);
	}

	/// <summary>
	/// The possible activation contexts for an agent.
	/// </summary>
	public enum ActivationContext
	{
		/// <summary>
		/// The agent has been activated, but not added to the <see cref="WorkingSet"/>.
		/// </summary>
		BeforeActivate,

		/// <summary>
		/// The agent activation has completed and the agent added to the <see cref="WorkingSet"/>.
		/// </summary>
		AfterActivate,

		/// <summary>
		/// The agent had an error during activation.
		/// </summary>
		OnActivationError
	}

	/// <summary>
	/// The scope of the working set for an <see cref="IAgent"/> instance.
	/// </summary>
	public enum WorkingSetScope
	{
		/// <summary>
		/// Share the working set with all entities on this thread.
		/// </summary>
		Local,

		/// <summary>
		/// Share the working set with activating agents in the current application domain.
		/// </summary>
		AppDomain,

		/// <summary>
		/// Share the working set with activating agents in the current machine.
		/// </summary>
		Machine
	}

	/// <summary>
	/// The interface that defines an sdata service provider.
	/// </summary>
	public interface IService
	{
		/// <summary>
		/// Executes the command given.
		/// </summary>
		/// <param name="command">A <see cref="System.String"/> that describes the command to be executed.</param>
		void Execute (string command);

		/// <summary>
		/// Executes the command given with the input parameters supplied.
		/// </summary>
		/// <param name="command">A <see cref="System.String"/>.</param>
		/// <param name="inputParameters">A <see cref="System.Collections.Hashtable"/> that contains name/value pairs as input to the given command.</param>
		void Execute (string command, Hashtable inputParameters);

		/// <summary>
		/// Executes the command given and returns the output parameters supplied.
		/// </summary>
		/// <param name="command">A <see cref="System.String"/>.</param>
		/// <param name="outputParameters">A <see cref="System.String"/> that contains the names of the output parameters.</param>
		Hashtable ExecuteAndReturn (string command, string[] outputParameters);

		/// <summary>
		/// Executes the command given with the input parameters and returns the output parameters supplied.
		/// </summary>
		/// <param name="command">A <see cref="System.String"/>.</param>
		/// <param name="inputParameters">A <see cref="System.Collections.Hashtable"/> that contains name/value pairs as input to the given command.</param>
		/// <param name="outputParameters">A <see cref="System.String"/> that contains the names of the output parameters.</param>
		Hashtable ExecuteAndReturn (string command, Hashtable inputParameters, string[] outputParameters);
	}

	/// <summary>
	/// The interface that defines a session that can be passed between agents.
	/// </summary>
	public interface ISession
	{
		/// <summary>
		/// Sets a secured string value by name in the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the string.</param>
		/// <param name="value">A <see cref="System.String"/> that represents the value of the string.</param>
		void SetSecuredString(string name, string value);

		/// <summary>
		/// Gets a secured string value by name from the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the string.</param>
		/// <returns>The <see cref="System.String"/> decoded value or null if the value doesn't exist.</returns>
		string GetSecuredString(string name);

		/// <summary>
		/// Sets a string value by name in the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the string.</param>
		/// <param name="value">A <see cref="System.String"/> that represents the value of the string.</param>
		void SetString(string name, string value);

		/// <summary>
		/// Gets a string value by name from the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the string.</param>
		/// <returns>The <see cref="System.String"/> value or null if the value doesn't exist in the session.</returns>
		string GetString(string name);

		/// <summary>
		/// Sets an object value by name in the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the object.</param>
		/// <param name="value">A <see cref="System.Object"/> that represents the value of the object.</param>
		void SetObject(string name, object value);

		/// <summary>
		/// Gets an object value by name from the session.
		/// </summary>
		/// <param name="name">A <see cref="System.String"/> that represents the name of the object.</param>
		/// <returns>The System.Object value or null if the value doesn't exist in the session.</returns>
		object GetObject(string name);
	}

	/// <summary>
	/// The interface that defines a factory for creating sessions.
	/// </summary>
	public interface ISessionFactory
	{
		/// <summary>
		/// Creates an instance of an <see cref="ISession"/>.
		/// </summary>
		/// <returns>An instance of an <see cref="ISession"/>.</returns>
		ISession GetSession();
	}

	/// <summary>
	/// The interface that defines a service providing class.
	/// </summary>
	public interface IServiceFactory
	{
		/// <summary>
		/// The names of the services.
		/// </summary>
		string[] Services
		{
			get;
		}

		/// <summary>
		/// Determines if the service is supported by this factory.
		/// </summary>
		bool Contains (string serviceName);

		/// <summary>
		/// Gets a service by the give name.
		/// </summary>
		/// <param name="serviceName">The <see cref="System.String"/> service name.</param>
		/// <param name="licenseKeys">The license keys to host the service with.</param>
		IService Service (string serviceName, string[] licenseKeys);
	}

	/// <summary>
	/// The interface that defines a class that requires a working set to function.
	/// </summary>
	public interface IRequireWorkingSet
	{
		/// <summary>
		/// Gets or sets the <see cref="Sage.AOF.WorkingSet" />.
		/// </summary>
		WorkingSet WorkingSet
		{
			get; set;
		}
	}

	/// <summary>
	/// The interface that defines a class that uses licenses.
	/// </summary>
	public interface IRequireLicensing
	{
		/// <summary>
		/// Applies licenses to the license manager.
		/// </summary>
		/// <param name="licenses">The licenses to apply.</param>
		bool ApplyLicenses(string[] licenses);
	}

	/// <summary>
	/// The interface that defines a class that can be bound to a particular activation context.
	/// </summary>
	public interface IContextBoundAgent
	{
		/// <summary>
		/// Called to determine whether the object supports binding to an agent context.
		/// </summary>
		/// <param name="context"><see cref="Sage.AOF.ActivationContext"/> values</param>
		/// <returns>true if the object can bind to an agent context; false otherwise.</returns>
		bool CanBindToContext (ActivationContext context);

		/// <summary>
		/// Makes the binding for the supplied <see cref="Sage.AOF.ActivationContext"/> value.
		/// </summary>
		/// <param name="agent">The <see cref="IAgent"/> to bind to.</param>
		/// <param name="context"><see cref="Sage.AOF.ActivationContext"/> values</param>
		void BindToAgentContext (IAgent agent, ActivationContext context);
	}
}
