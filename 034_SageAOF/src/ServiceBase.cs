using System;
using System.Collections;
using System.Security.Permissions;
using System.Threading;
using System.ComponentModel;

using Sage.Diagnostics;

namespace Sage.AOF
{
	/// <summary>
	/// This abstract class represents a single instance of an object that
	/// sets up and uses AOF Services.
	/// </summary>
	/// <remarks>
	/// This class is required for any exposed AOF service.
	/// It provides the client-side functionality that is required by AOF service proxies.
	/// </remarks>
	public abstract class ServiceBase : MarshalByRefObject, IService, IRequireLicensing 
	{

        /// <summary>
        /// Don't allow any remoting instantiations to have leases.
        /// Overrides the MarshalByRefObject implementation.
        /// </summary>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true)]
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoted instance stays alive until its AppDomain unloads.
            return null;
        }
        #region Protected constructor/destructor and chlidren

		/// <summary>
		/// This protected method needs to be implemented in deriving classes.
		/// The method should initialize the Factory pointer. 
		/// </summary>
		protected abstract void InitializeFactory();

		#region Abstract licensing methods
		/// <summary>
		/// Gets the licensing code for runtime applications, using this service.
		/// </summary>
		protected abstract string RuntimeLicense {get;}
		/// <summary>
		/// Gets the licensing code for applications developed with this 
		/// service. (Licensed to developers)
		/// </summary>
		protected abstract string DeveloperLicense {get;}
		
		#endregion



		#endregion
		#region IService Members

		public void Execute(string command, Hashtable inputParameters)
		{
			ActivateAgent(command, NewWorkingSet(inputParameters));
		}

		public void Execute(string command)
		{
			ActivateAgent(command, NewWorkingSet(null));
		}

		public System.Collections.Hashtable ExecuteAndReturn(string command, string[] outputParameters)
		{
			WorkingSet workingSet = NewWorkingSet(null);
			ActivateAgent(command, workingSet);

			Hashtable heOutput = workingSet.ExportValues(outputParameters);

			return heOutput;
		}


		public System.Collections.Hashtable ExecuteAndReturn(string command, Hashtable inputParameters, string[] outputParameters)
		{

			WorkingSet workingSet = NewWorkingSet(inputParameters);
			ActivateAgent(command, workingSet);

			Hashtable heOutput = workingSet.ExportValues(outputParameters);

			return heOutput;
		}
		#endregion



		/// <summary>
		/// This protected property contains a reference to the 
		/// agent factory that holds the Agent list.
		/// </summary>
		/// <remarks>
		/// In child classes, this needs to be set via InitializeFactory.
		/// </remarks>
		protected IAgentFactory Factory
		{
			get
			{
				// The factory is created lazily; InitializeFactory must set Factory, or GetAgent
				// fails on null.
				if (_factory == null) InitializeFactory();
				return _factory;
			}
			set { _factory = value; }
		}

		#region private methods

		private void ActivateAgent(string agentId, WorkingSet workingSet)
		{
			if (_licensed)
			{
				// License keys are put into the working set only for the agent's activation; if
				// activation throws, they are not removed.
				workingSet.AddValue("@LicenseKeys@", _licenseKeys);
				IAgent agent = Factory.GetAgent(agentId);
				agent.Activate(workingSet);
                workingSet.RemoveValue("@LicenseKeys@");
			}
            else
            {
				string message = string.Format(
					Thread.CurrentThread.CurrentCulture, 
					StringTable.GetString("CallerIsNotLicensedErrorFormat"),
					this.GetType().Name);

				throw new LicenseException(this.GetType(), this, message);
            }
        }
    
		#endregion

		#region private utility methods

		private static WorkingSet NewWorkingSet(Hashtable initialValues)
		{
			WorkingSet workingSet = new WorkingSet();
			if(initialValues != null)
			{
				workingSet.ImportValues(initialValues);
			}
			return workingSet;
		}


		/// <summary>
		/// The match is exact and case-sensitive; a null licenses array throws.
		/// </summary>
		private static bool LicenseInSet(string license, string[] licenseKeys)
		{
			bool matched = false;
			foreach(string lkey in licenseKeys)
			{
				if(lkey == license)
				{
					matched = true;
					break;
				}
			}

			return matched;
		}

		#endregion

		#region IRequireLicensing members
		/// <summary>
		/// When activated, the application should first call this method
		/// and return a LicenseException if it retuens false.
		/// </summary>
		/// <param name="licenses">All applicable licenses for this agent, extracted
		/// from the license serial numbers of the product.</param>
		/// <returns>True, if the RuntimeLicense stored in this object is contained
		/// in the licenses parameter.</returns>
		public bool ApplyLicenses(string[] licenses)
		{
            bool licensedForRuntime = false;

            // A call that fails leaves any earlier successful license state in place.
            if (LicenseInSet(RuntimeLicense, licenses))
            {
                _licenseKeys = licenses;
                _licensed = true;
                licensedForRuntime = true;
            }
            return licensedForRuntime;
        }
		#endregion


        private IAgentFactory _factory;
		private string[] _licenseKeys;
		
		#region member variables
		private bool _licensed;
		#endregion


    }
}
