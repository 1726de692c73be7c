using System;
using RulesBasedRoutingSupport;

namespace VelraZo.DMCommon
{
	/// <summary>
	/// Checks whether the remote services are available.
	/// </summary>
	public static class RemoteAvailabilityHelper
	{
		#region Public methods

		/// <summary>
		/// Indicates whether DocuVault is reachable and can impersonate its user.
		/// </summary>
		/// <param name="cypressServiceRunning">Receives whether the Cypress service is running.</param>
		public static bool DocuVaultAvailable(ref bool cypressServiceRunning)
		{
			// Initial assumption.
			bool docuVaultAvailable = false;
			using (DocuVaultPingClient pingClient = DocuVaultPingClient.GetConfiguredInstance())
			{
				// Cypress must be running before impersonation is asked about; when it is not, the
				// second ping is skipped and both the out flag and the result stay false.
				cypressServiceRunning = docuVaultAvailable = pingClient.IsCypressServiceRunning();
				if (docuVaultAvailable)
				{
					docuVaultAvailable = pingClient.CanImpersonateDVUser();
				}
			}
			return docuVaultAvailable;
		}

		/// <summary>
		/// Indicates whether the service host responds.
		/// </summary>
		public static bool ServiceHostAvailable()
		{
			// Assume host not available.
			bool shAvailable = false;
			try
			{
				// Any exception while probing the host counts as "not available" rather than
				// reaching the caller.
				shAvailable = Sage.Messaging.SystemMessageBoardFactory.IsServerResponsive;
			}
			catch (System.Exception)
			{
			}
			return shAvailable;
		}

		/// <summary>
		/// Pings the workflow persistence service.
		/// </summary>
		public static void WorkflowPersistencePing()
		{
			using (RoutingWorkflowPingClient workflowPingClient = RoutingWorkflowPingClient.GetConfiguredInstance())
			{
				// The ping's result is discarded; only an exception tells the caller the service
				// is down.
				workflowPingClient.Ping();
				// No need to handle the bool return value. All exceptions 
				// are thrown back to caller.
			}
		}

		/// <summary>
		/// Indicates whether both DocuVault and the service host are available.
		/// </summary>
		public static bool AreServicesAvailable()
		{
			// Initial assumption.
			bool cypressServiceRunning = false;
			// Short-circuits: when DocuVault is unavailable the service host is never contacted.
			return (DocuVaultAvailable(ref cypressServiceRunning) && ServiceHostAvailable());
		}

		#endregion Public methods
	}
}
