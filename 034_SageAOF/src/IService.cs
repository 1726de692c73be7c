using System.Collections;

namespace Sage.AOF
{
    /// <summary>
    /// The IService interface defines the methods that are used to 
    /// expose a service implementation.
    /// </summary>
    public interface IService
    {
		/// <summary>
		/// Call this method to execute a certain command (Agent command) in the service.
		/// </summary>
		/// <param name="command">
		/// An exact name of an Agent that you wish to activate.
		/// </param> 
		/// <param name="inputParameters">
		/// The params that should go into a working set.  This method
		/// will use the working set corresponding to the CommandPolicy
		/// set up in the service configuration.
		/// ex: If CommandPolicy were set to WorksetPolicy.PerThread, 
		/// then the executing command would receive this working set as 
		/// a value.
		/// </param>
		void Execute(string command, Hashtable inputParameters);

		/// <summary>
		/// Execute method that allows you Call this method to execute a Agent.
		/// </summary>
		/// <param name="command">
		/// An exact name of an Agent that you wish to activate.
		/// </param>
		void Execute(string command);


		/// <summary>
		/// Execute method to call for an agent when an output needs to be returned.
		/// </summary>
		/// <param name="command">
		/// An exact name of an Agent that you wish to activate.
		/// </param>
		/// <param name="outputParameters">
		/// Takes string array containing the names of the output variables to return from the execution of the agent.  This is a hashtable on the return side.
		/// </param>
		/// <returns>
		/// Returns a hashtable containing the name and value pairs of the output variables generated.  Data is returned in the appropriate data types as defined in the Agent.
		/// </returns>
		Hashtable ExecuteAndReturn(string command, string[] outputParameters);

		/// <summary>
		/// Execute method to call for an agent when an input and output needs to be passed.
		/// </summary>
		/// <param name="command">
		/// An exact name of an Agent that you wish to activate.
		/// </param>
		/// <param name="inputParameters">
		/// Takes a hash table for input parameters of the agent.
		/// </param>
		/// <param name="outputParameters">
		/// Takes string array containing the names of the output variables to return from the execution of the agent.  This is a hashtable on the return side.
		/// </param>
		/// <returns>
		/// Returns a hashtable containing the name and value pairs of the output variables generated.  Data is returned in the appropriate data types as defined in the Agent.
		/// </returns>
		Hashtable ExecuteAndReturn(string command,  Hashtable inputParameters, string[] outputParameters);
    }
}
