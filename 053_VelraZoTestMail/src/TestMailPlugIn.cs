/*
 * Implements the routing plug-in interface, but only the mail-sending credentials are real:
 * GetSendingCredentials copies them from the static TestMailProperties store, which the test
 * dialog fills. The operator lookups return empty strings. The workflow and route-tracking
 * persistence members throw NotImplementedException. The routing, action, completion and
 * date-override handlers do nothing.
 */
using System;
using System.Collections.Generic;
using RulesBasedRoutingSupport;

namespace VelraZo.TestMail
{
  class TestMailPlugIn: IRoutingPlugIn
  {
    #region Routing Plugin methods

    /// <summary>
    /// Both operator lookups ignore the id and return an empty string, so no operator ever resolves
    /// to an address or a name.
    /// </summary>
    public string GetEmailAddressFromOperatorId(Guid operatorId)
    {
      return String.Empty;
    }

    public string GetUserNameFromOperatorId(Guid operatorId)
    {
      return String.Empty;
    }

    /// <summary>
    /// From here through RetrieveRouteTracking, every member throws, so any caller that stores or
    /// reloads workflows or route tracking through this plug-in gets NotImplementedException.
    /// </summary>
    public void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent)
    {
      throw new NotImplementedException();
    }

    public string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId)
    {
      throw new NotImplementedException();
    }

    public void DeleteWorkflow(Guid instanceId)
    {
      throw new NotImplementedException();
    }

    public Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents()
    {
      throw new NotImplementedException();
    }

    public void PersistRouteTracking(RoutingTracking route)
    {
      throw new NotImplementedException();
    }

    public RoutingTracking RetrieveRouteTracking(Guid routeTrackingId)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Routing and action notifications are accepted and ignored.
    /// </summary>
    public void HandleDocumentRouted(RoutingTracking routeTracking)
    {
    }

    public void RouteDocument(string documentId, Guid actorId, bool bUpdateIdx)
    {
    }

    public void HandleActionTaken(RoutingTracking route, RoutingTrackingActions action, List<Guid> recipientsActedUpon)
    {
    }

    /// <summary>
    /// Values are read from the shared static store at call time. Each call returns whatever the
    /// dialog's Send button last saved, or the defaults, which are empty strings and port 25.
    /// </summary>
    public void GetSendingCredentials(out string SMTPhost, out int port, out string accountName, out string password, out string fromAddress)
    {
      SMTPhost = TestMailProperties.ServerName;
      port = TestMailProperties.Port;
      accountName = TestMailProperties.AccountName;
      password = TestMailProperties.Password;
      fromAddress = TestMailProperties.FromAddress;
    }

    public void WorkflowCompleted(RoutingTracking routeTracking)
    {
    }

		public void HandleDateOverride(RoutingTracking routeTracking)
		{
			// Do nothing
		}

    #endregion
  }
}
