using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Each public action loads the route's tracking record, picks the matching context, and sends
    /// the response to the workflow service.
    /// </summary>
    public class RoutingResponseHelper
    {
        /// <summary>
        /// Handles the Approve ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <returns>True if the routing response was successfully sent; false if not.</returns>
        public static bool Approve(Guid routeTrackingId, Guid actorId, string comment)
        {
            // Non-forward actions send an empty recipient list, never null, so ToArray in
            // SendResponseToWorkflow is safe.
            return SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Approve, actorId, comment, new List<Guid>());
        }

        /// <summary>
        /// Handles the Reject ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <returns>True if the routing response was successfully sent; false if not.</returns>
        public static bool Reject(Guid routeTrackingId, Guid actorId, string comment)
        {
            return SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Reject, actorId, comment, new List<Guid>());
        }

        /// <summary>
        /// Handles the Review ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <returns>True if the routing response was successfully sent; false if not.</returns>
        public static bool Review(Guid routeTrackingId, Guid actorId, string comment)
        {
            return SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Review, actorId, comment, new List<Guid>());
        }

        /// <summary>
        /// Handles the ApproveAndForward ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="newRecipients">List of GUIDs representing the new recipients for review or approval.</param>
        /// <returns>Void</returns>
        public static void ApproveAndForward(Guid routeTrackingId, Guid actorId, string comment, List<Guid> newRecipients)
        {
            // The result is discarded, so a caller cannot tell whether the forward reached the
            // workflow.
            SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward, actorId, comment, newRecipients);
        }

        /// <summary>
        /// Handles the ReviewAndForward ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="newRecipients">List of GUIDs representing the new recipients for review or approval.</param>
        /// <returns>Void</returns>
        public static void ReviewAndForward(Guid routeTrackingId, Guid actorId, string comment, List<Guid> newRecipients)
        {
            SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward, actorId, comment, newRecipients);
        }

        /// <summary>
        /// Handles the Forward ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="newRecipients">List of GUIDs representing the new recipients for review or approval.</param>
        /// <returns>Void</returns>
        public static void Forward(Guid routeTrackingId, Guid actorId, string comment, List<Guid> newRecipients)
        {
            SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Forward, actorId, comment, newRecipients);
        }

        /// <summary>
        /// Manually add a new recipient to the routing evaluation
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="newRecipients">List of GUIDs representing the recipients being addeed for review or approval.</param>
        /// <returns>Void</returns>
        public static void AddNewRecipient(Guid routeTrackingId, Guid actorId, string comment, List<Guid> newRecipients)
        {
            SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.AddNewRecipient, actorId, comment, newRecipients);
        }

        /// <summary>
        /// Handles the Skip ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="skippedRecipients">List of GUIDs representing the recipients that are being skipped.</param>
        /// <returns>True if the routing response was successfully sent; false if not.</returns>
        public static bool Skip(Guid routeTrackingId, Guid actorId, string comment, List<Guid> skippedRecipients)
        {
            // The skipped recipients are sent in the same slot that new recipients use for
            // forwards.
            return SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Skip, actorId, comment, skippedRecipients);
        }

        /// <summary>
        /// Handles the Terminate ActionTaken response
        /// </summary>
        /// <param name="routeTrackingId">Identifier for the current route.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <returns>True if the routing response was successfully sent; false if not.</returns>
        public static bool Terminate(Guid routeTrackingId, Guid actorId, string comment)
        {
            return SendResponseToWorkflow(
                RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId),
                RoutingTrackingActionConstants.ActionTakenOperation.Terminate, actorId, comment, new List<Guid>());
        }

        /// <summary>
        /// Handle date overrides.
        /// </summary>
        /// <param name="routeTrackingId">Route Tracking ID</param>
        /// <param name="data">date and context corrections</param>
        public static void OverrideDateEvents(Guid routeTrackingId, cytenor.RoutingDateOverrideData data)
        {
            // retrieve it from persistence
            RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId);

            if (route != null)
            {
                Dictionary<string, string> overrideContext = new Dictionary<string, string>();
                // Throws if OverrideDateContext is null or is not dictionary XML.
                DictionarySerializer.GetDictionary(route.OverrideDateContext, ref overrideContext);

                using (SequentialRoutingWorkflowClient proxy = SequentialRoutingWorkflowClient.GetConfiguredInstance())
                {
                    //Set the correct plugin context 
                    IContextManager ctxMgr = proxy.InnerChannel.GetProperty<IContextManager>();
                    if (ctxMgr != null)
                    {
                        // The context must be set on the channel before the call, so the service
                        // gets this route's plug-in context with the request.
                        ctxMgr.SetContext(overrideContext);
                    }

                    proxy.OverrideDateEvents(data);
                }
            }
        }


        /// <summary>
        /// Get the proper context data from this business object.
        /// </summary>
        /// <param name="route">The routing tracking info.</param>
        /// <param name="actorId">The actor involved in this ActionTaken</param>
        /// <param name="responseType">The response being sent to the workflow.</param>
        private static Dictionary<string, string> GetContext(RoutingTracking route, Guid actorId, string responseType)
        {
            Dictionary<string, string> context = new Dictionary<string, string>();
            // Records whether a matching pending actor entry was found, so the override context is
            // used only when none exists.
            bool bFound = false;

            // Terminate and Skip use Override Context 
            if (RoutingTrackingActionConstants.ActionTakenOperation.Terminate.Equals(responseType) ||
                RoutingTrackingActionConstants.ActionTakenOperation.Skip.Equals(responseType))
            {
                // Terminate and Skip never use an actor's own context, even when that actor has a
                // pending entry.
                DictionarySerializer.GetDictionary(route.OverrideContext, ref context);
            }
            else
            {
                // Look for actor context since this is who is reporting this.
                foreach (RoutingTrackingActions rta in route.Actions)
                {
                    // Matching actor with no action taken yet and a ReceivedOn later than min datetime
                    if (rta.ActorId == actorId
                        && String.IsNullOrEmpty(rta.ActionTaken) && rta.ReceivedOn > DateTime.MinValue)
                    {
                        // Uses the first pending entry for the actor: no action taken yet and a
                        // real ReceivedOn. Entries that were never received are ignored.
                        DictionarySerializer.GetDictionary(rta.Context, ref context);
                        bFound = true;
                        // Stop at the first match. Reading a second entry into the same dictionary
                        // would throw on duplicate keys.
                        break;
                    }
                }

                // when we do not have a valid routing actor entry, then use the override context.
                if (!bFound)
                {
                    // Fallback when the actor has no pending step, for example an actor added
                    // through a forward or a late response.
                    DictionarySerializer.GetDictionary(route.OverrideContext, ref context);
                }
            }

            return context;
        }

        /// <summary>
        /// Sends the selected response to the workflow for including it a route.
        /// </summary>
        /// <param name="route">The routing tracking info for the current route.</param>
        /// <param name="responseType">The response being sent to the workflow.</param>
        /// <param name="actorId">Identifier used to look up actor.</param>
        /// <param name="comment">The text of the comment.</param>
        /// <param name="recipients">List of GUIDs representing the recipients affected by the response.</param>
        private static bool SendResponseToWorkflow(RoutingTracking route, string responseType, Guid actorId, string comment, List<Guid> recipients)
        {
            bool status = false;
            
            Trace.WriteLine("SendResponseToWorkflow");

            // A null route means nothing is sent and false is returned. A non-null but empty route
            // still goes through GetContext.
            if (route != null)
            {
                IDictionary<string, string> context = GetContext(route, actorId, responseType);

                using (SequentialRoutingWorkflowClient proxy = SequentialRoutingWorkflowClient.GetConfiguredInstance())
                {
                    //Set the correct plugin context 
                    IContextManager ctxMgr = proxy.InnerChannel.GetProperty<IContextManager>();
                    if (ctxMgr != null)
                    {
                        ctxMgr.SetContext(context);
                    }

                    // recipients must not be null. Every public caller either passes its own list
                    // or a new empty list.
                    status = proxy.ReceiveResponse(responseType, actorId, comment, recipients.ToArray());
                }
            }

            return status;
        }
    }
}
