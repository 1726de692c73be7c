/*
 * Keeps a document's stored routing record in step with the workflow events that act on it. Most
 * entry points load a RoutingTracking by id through RouteTrackingPersistence, merge the event into
 * its Actions list, write it back, and then pass the updated record to the routing plug-in for the
 * document source, if the factory returns one. An action entry with an empty ActionTaken is a
 * pending slot for a recipient. Later events fill these slots in rather than adding duplicates,
 * and forwarding appends new slots. HandleWorkflowCompleted works out the final statuses from the
 * recorded actions, and _SendAlert turns recipient ids into names and addresses, can log a Notify
 * action, and sends the mail. DocumentRouted, SendToRecipient and UpdateRoutingTrackingAction log
 * and swallow exceptions, HandleActionTaken logs and rethrows, and the rest do not catch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Sage.Diagnostics;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Service class with logic to execute specific to Route Document
    /// </summary>
    public class RoutingSupportService
    {
        /// <summary>
        /// Stores a newly routed document's record and then lets the source plug-in react to it.
        /// The two steps are guarded separately, so the plug-in still runs when the store call
        /// throws. This only holds if route itself is not null, because the trace call reads it
        /// before either guard.
        /// </summary>
        public static void DocumentRouted(RoutingTracking route)
        {
            VerboseTrace.WriteLine(null, "DocumentRouted - route id = {0}, doc name = {1}",
                route.RoutingTrackingId.ToString(), route.DocumentTitle);

            // Exceptions must not leave this method, because the workflow runtime that calls it
            // should not see them. The store call and the plug-in call are each guarded.
            try
            {
                // Persist the route information to the database
                RouteTrackingPersistence.PersistRouteTracking(route);
            }
            catch (Exception ex)
            {
                //DO NOT FORWARD EXCEPTIONS -- WF does not want.
                Trace.WriteLine(string.Format("RoutingSupportService::DocumentRouted - exception caught after attempting to PersistRouteTracking: {0}", ex.Message));
            }

            //So we can do any after processing on the document here (custom to the workflow type)
            try
            {
                // The plug-in is chosen by DocumentSource. A null result means no source-specific
                // handling, which is not treated as an error.
                IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(route.DocumentSource);
                if (routingPlugIn != null)
                {
                    routingPlugIn.HandleDocumentRouted(route);
                }
            }
            catch (Exception ex)
            {
                //DO NOT FORWARD EXCEPTIONS -- WF does not want.
                Trace.WriteLine(string.Format("RoutingSupportService::DocumentRouted - exception caught in the routing plug-in: {0}", ex.Message));
            }

            VerboseTrace.WriteLine(null, "DocumentRouted - ended");
        }

        /// <summary>
        /// Records the actions and sends the document to the recipients.
        /// </summary>
        /// <param name="actions">The actions of the recipients which this should pass to</param>
        public static void SendToRecipient(List<RoutingTrackingActions> actions)
        {
            VerboseTrace.WriteLine(null, "RoutingSupportService::SendToRecipient called");

            // An empty list does nothing beyond the trace line: no record is loaded, saved or
            // mailed.
            if (actions.Count > 0)
            {
                // Every exception from loading, merging, saving, the plug-in or the mail step is
                // caught below and only logged. Callers cannot tell whether recipients were
                // actually notified.
                try
                {
                    // First let's start by updating RouteTracking to reflect that
                    // the document/action was just sent to the next recipient.
                    RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(actions[0].RoutingTrackingId);

                    // The route was loaded from the first action's RoutingTrackingId only, so
                    // every action in the list is merged into that one record.
                    foreach (RoutingTrackingActions action in actions)
                    {
                        //try to match the new actions with existing routing actions object (because we create them in two places now)
                        bool matched = false;
                        // Takes the first pending slot for this actor, meaning same ActorId and no
                        // ActionTaken yet, and stops there. Example: the actor has entries
                        // [Approve, empty, empty]; the second entry is filled and the third stays
                        // pending. If no pending slot exists, the action is appended whole.
                        for (int i = 0; (!matched && i < route.Actions.Count); i++)
                        {
                            if (route.Actions[i].ActorId == action.ActorId
                                && string.IsNullOrEmpty(route.Actions[i].ActionTaken))
                            {
                                matched = true;
                                route.Actions[i].ActionTaken = action.ActionTaken;
                                route.Actions[i].ActionTakenOn = action.ActionTakenOn;
                                route.Actions[i].ReceivedOn = action.ReceivedOn;
                                route.Actions[i].Context = action.Context;
                            }
                        }

                        if (!matched)
                        {
                            route.Actions.Add(action);
                        }
                    }

                    // The merged record is saved before any plug-in routing or mail, so the stored
                    // ReceivedOn values are already in place when recipients can respond.
                    // HandleActionTaken only matches slots whose ReceivedOn is set.
                    RouteTrackingPersistence.PersistRouteTracking(route);

                    //Next, let's send it to the recommending recipients 
                    List<Guid> alertRecipients = new List<Guid>();
                    // Each action's actor is routed individually through the plug-in, with false
                    // passed as the third argument. The collected ids then feed one combined
                    // alert.
                    foreach (RoutingTrackingActions action in actions)
                    {
                        alertRecipients.Add(action.ActorId);

                        // A plug-in instance is requested again for every action rather than once
                        // for the whole list.
                        IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(route.DocumentSource);
                        if (routingPlugIn != null)
                        {
                            routingPlugIn.RouteDocument(route.DocumentId, action.ActorId, false);
                        }
                    }

                    // Send an email to the recipients that they have a new item in their inbox.
                    if (alertRecipients.Count > 0)
                    {
                        // The subject and body templates come from the assembly's resources and
                        // are filled with the document title and due date.
                        string subject = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("RecipientNotificationSubject"), route.DocumentTitle);
                        string body = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("RecipientNotificationBody"), route.DocumentTitle, route.DocumentTitle, route.DueOn.ToString());

                        // Goes through the public SendAlert with createNotifyAction false, so no
                        // Notify entry is written to the route for this mail.
                        SendAlert(alertRecipients, "", subject, body, route.DocumentTitle, route.RoutingTrackingId, route.DocumentSource, false);
                    }
                }
                catch (Exception ex)
                {
                    // The same message goes to trace, the logger and the event log. The exception
                    // is not rethrown.
                    Trace.WriteLine(ex.Message);
                    Logger.Error(ex.Message);
                    EventLogger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Applies one recipient's or an administrator's action to the stored route, saves it, and
        /// then hands route, action and the affected recipient ids to the plug-in.
        /// recipientsActedUpon is read only for forward-type actions, which add new slots, and for
        /// Skip, which closes slots.
        /// </summary>
        public static void HandleActionTaken(RoutingTrackingActions action, List<Guid> recipientsActedUpon)
        {
            VerboseTrace.WriteLine(null, "HandleActionTaken called");

            // Unlike DocumentRouted, this method rethrows after tracing. Failures reach the
            // caller, including _SendAlert when it logs a Notify action through here.
            try
            {
                // Retrieve the route record from the database
                RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(action.RoutingTrackingId);
                // Set only when a pending slot was filled. It decides whether the action is
                // treated as an administrative one instead.
                bool matched = false;

                if ( route != null )
                {
                    // Guards against a retrieval that returns a record for a different id. That
                    // case is logged the same way as a missing record.
                    if (route.RoutingTrackingId.Equals(action.RoutingTrackingId))
                    {
                        //Actions that are taken by a recipient 
                        if (IsActionARecipientResponse(action.ActionTaken))
                        {
                            //try to match the action with existing routing actions object (because we create them in two places now)
                            for (int i = 0; (!matched && i < route.Actions.Count); i++)
                            {
                                // A slot matches only if it has been delivered (ReceivedOn later
                                // than DateTime.MinValue) and is still unanswered. Slots added by
                                // forwarding have no ReceivedOn until SendToRecipient fills it, so
                                // a response cannot land on a slot that was never sent.
                                if (route.Actions[i].ActorId == action.ActorId
                                    && route.Actions[i].ReceivedOn > DateTime.MinValue
                                    && string.IsNullOrEmpty(route.Actions[i].ActionTaken))
                                {
                                    matched = true;
                                    route.Actions[i].ActionTaken = action.ActionTaken;
                                    route.Actions[i].ActionTakenOn = action.ActionTakenOn;
                                    route.Actions[i].Context = action.Context;
                                    route.Actions[i].Comments = action.Comments; // Set the comments, last one in takes precedence
                                    // Forward-type responses append pending slots for the ids in
                                    // recipientsActedUpon. Other responses leave the list
                                    // unchanged.
                                    AddNewRecipientsIfApplicable(action, recipientsActedUpon, route);
                                    // Saving happens inside the loop, but the loop condition stops
                                    // at the first match, so the record is written once.
                                    RouteTrackingPersistence.PersistRouteTracking(route);
                                }
                            }
                        }

                        //actions that are somewhat administrative in nature
                        if (!matched)
                        {
                            // Forward is both a recipient response and an override. When no
                            // delivered pending slot exists for the actor, a Forward falls through
                            // to here and is recorded as a new entry.
                            if (IsActionAnOverrideResponse(action.ActionTaken))
                            {
                                // A copy is stored with a fresh RoutingTrackingActionsId instead
                                // of the incoming object. ReceivedOn and Context are not copied
                                // and keep their defaults.
                                RoutingTrackingActions myAction = new RoutingTrackingActions();
                                myAction.ActionTaken = action.ActionTaken;
                                myAction.ActionTakenOn = action.ActionTakenOn;
                                myAction.ActorId = action.ActorId;
                                myAction.ActorName = action.ActorName;
                                myAction.Comments = action.Comments;
                                myAction.RoutingTrackingActionsId = System.Guid.NewGuid();
                                myAction.RoutingTrackingId = action.RoutingTrackingId;

                                route.Actions.Add(myAction);
                                AddNewRecipientsIfApplicable(action, recipientsActedUpon, route);
                                // Skip marks the pending slots of the listed recipients as
                                // "Skipped". Terminate and Forward leave existing slots untouched
                                // here.
                                SkipRecipientsIfApplicable(action, recipientsActedUpon, route);
                                RouteTrackingPersistence.PersistRouteTracking(route);
                            }
                            else if (action.ActionTaken == RoutingTrackingActionConstants.ActionTakenOperation.Notify)
                            {
                                //not sure if notify ever gets sent this way.
                                route.Actions.Add(action);
                                // Notify entries are appended as they are. They arrive with an
                                // empty ActorId when _SendAlert has no route in hand.
                                RouteTrackingPersistence.PersistRouteTracking(route);
                            }
                            else
                            {
                                // Any other action is only warned about and not saved. The plug-in
                                // below is still called with it.
                                WarningTrace.WriteLine(null, "RoutingSupportService::HandleActionTaken: Could not handle the action = {0}", action.ActionTaken.ToString());
                            }
                        }

                        // Runs whether or not anything was recorded above, so the plug-in sees
                        // every action for a route that was found.
                        IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(route.DocumentSource);
                        if (routingPlugIn != null)
                        {
                            routingPlugIn.HandleActionTaken(route, action, recipientsActedUpon);
                        }
                    }
                    else
                    {
                        Logger.Warn(string.Format(
                            "{0} action was taken for routing {1} that could not be processed.  The routing data could not be retrieved.",
                            action.ActionTaken, action.RoutingTrackingId.ToString()));
                    }
                }
                else
                {
                    Logger.Warn(string.Format(
                        "{0} action was taken for routing {1} that could not be processed.  The routing data could not be retrieved.",
                        action.ActionTaken, action.RoutingTrackingId.ToString()));

                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("HandleActionTaken error occurred: {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets the final DocumentStatus and WorkflowStatus from the three flags and the recorded
        /// actions, sends completion mail, saves the record and tells the plug-in. Exceptions are
        /// not caught. The flags are checked in priority order: expired, then rejected, then
        /// terminated, and only with none of them set are the actions examined.
        /// </summary>
        public static void HandleWorkflowCompleted(Guid routeTrackingId, bool terminated, bool expired, bool rejected)
        {
            // Retrieve the route record from the database
            RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId);

            if ( route != null )
            {
                // A retrieval that returns a different record's id is treated like a missing one
                // and only logged.
                if (route.RoutingTrackingId.Equals(routeTrackingId))
                {
                    string subject = string.Empty;
                    string body = string.Empty;
                    string documentStatus = string.Empty;
                    List<Guid> alertRecipients = new List<Guid>();
                    bool sendCompletedEmail = false;

                    //the natural flow of a workflow will never get to this point without the user taking some final action.
                    //There are cases where we still need to send the completion email.
                    if (!terminated && !expired && !rejected && !HaveAnyRecipientsRespondedBesidesJustForward(route))
                    {
                        // Reached when no flag is set and no actor has given a real response
                        // (Forward alone does not count). Forcing terminated makes the chain below
                        // record Routed/Terminated, and the sender, not the final owner, is told.
                        terminated = true;
                        subject = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedSubject"), route.DocumentTitle);
                        body = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedBody"), route.DocumentTitle, RoutingTrackingConstants.DocumentStatus.Routed);
                        alertRecipients.Add(route.SenderId);
                        documentStatus = "Completion";
                        sendCompletedEmail = true;
                    }

                    // The flags are tested in this order, so expired wins over rejected and
                    // rejected wins over terminated. Example: expired and rejected both true gives
                    // Routed/Expired, and no mail is sent, because subject stays empty.
                    if (expired)
                    {
                        route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Routed;
                        route.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.Expired;
                    }
                    else if ( rejected ) 
                    {
                        route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Rejected;
                        route.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.Terminated;
                    }
                    else if (terminated)
                    {
                        route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Routed;
                        route.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.Terminated;
                    }
                    else
                    {
                        // Completed is set first but can be replaced by Terminated when a Reject
                        // is found below.
                        route.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.Completed;
                        //so we finished, we need to determine status.  Are we approved, reviewed, or rejected
                        bool foundApproveAction = false;
                        bool foundRejectAction = false;
                        // Every action with an ActionTaken is scanned, not just the latest per
                        // recipient. Example: [Approve by A, Reject by B] sets both flags, and the
                        // Reject branch wins because it is tested first.
                        foreach (RoutingTrackingActions action in route.Actions)
                        {
                            if (!string.IsNullOrEmpty(action.ActionTaken))
                            {
                                if (action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Approve) ||
                                    action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward))
                                {
                                    foundApproveAction = true;
                                }
                                else if (action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Reject))
                                {
                                    foundRejectAction = true;
                                }
                            }
                        }

                        //The Rejected status needs to be checked before the Approved status check
                        if (foundRejectAction)
                        {
                            // A rejection makes the sender the alert recipient with the event name
                            // "Completion". Because the status is Rejected, the final-owner block
                            // below is skipped.
                            route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Rejected;
                            route.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.Terminated;
                            subject = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedSubject"), route.DocumentTitle);
                            body = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedBody"), route.DocumentTitle, route.DocumentStatus);
                            alertRecipients.Add(route.SenderId);
                            documentStatus = "Completion";
                            sendCompletedEmail = true;
                        }
                        else if (foundApproveAction)
                        {
                            route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Approved;
                        }
                        else
                        {
                            route.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Reviewed;
                        }
                    }

                    //Notify the user if they are: Approved or Reviewed
                    if (route.DocumentStatus == RoutingTrackingConstants.DocumentStatus.Approved || route.DocumentStatus == RoutingTrackingConstants.DocumentStatus.Reviewed)
                    {
                        // Only the normal completion path can leave the status Approved or
                        // Reviewed, so the final owner is notified only then. The status text
                        // becomes the event name used in the Notify entry.
                        alertRecipients.Add(route.FinalOwnerId);
                        subject = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedSubject"), route.DocumentTitle, route.DocumentStatus);
                        body = string.Format(global::RulesBasedRoutingSupport.Resources.ResourceManager.GetString("WorkflowCompletedBody"), route.DocumentTitle, route.DocumentStatus);
                        documentStatus = route.DocumentStatus; //Workflow Status
                        sendCompletedEmail = true;
                    }

                    // Send an email about the status of the workflow
                    if (!string.IsNullOrEmpty(subject) )
                    {
                        // The route object is passed, so any Notify entry is added to this
                        // in-memory record. It must run before the save below, or that entry would
                        // not be stored.
                        _SendAlert(alertRecipients, documentStatus, subject, body, route.DocumentTitle, route.RoutingTrackingId, route.DocumentSource, sendCompletedEmail, route);
                    }

                    //Lets save all the data
                    RouteTrackingPersistence.PersistRouteTracking(route);

                    IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(route.DocumentSource);
                    if (routingPlugIn != null)
                    {
                        routingPlugIn.WorkflowCompleted(route);
                    }
                }
                else
                {
                    Logger.Warn(string.Format(
                        "The event to handle the completion of routing {0} could not be processed.  The routing data could not be retrieved.",
                        routeTrackingId.ToString()));
                }
            }
            else
            {
                Logger.Warn(string.Format(
                    "The event to handle the completion of routing {0} could not be processed.  The routing data could not be retrieved.",
                    routeTrackingId.ToString()));
            }
        }

        /// <summary>
        /// Overwrites all four dates unconditionally, saves the record, and then gives the plug-in
        /// the updated route.
        /// </summary>
        public static void HandleDateOverride(
            Guid routeTrackingId,
            DateTime dueOn,
            DateTime dueAlertOn,
            DateTime expireOn,
            DateTime expireAlertOn)
        {
            // Retrieve the route record from the database
            RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId);
            route.DueOn = dueOn;
            route.DueAlertOn = dueAlertOn;
            route.ExpiresAlertOn = expireAlertOn;
            route.ExpiresOn = expireOn;

            // The dates are stored before the plug-in runs, so the plug-in sees the saved values.
            RouteTrackingPersistence.PersistRouteTracking(route);

            //So we can do any after processing on the document here (custom to the workflow type)
            IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(route.DocumentSource);
            if (routingPlugIn != null)
            {
                routingPlugIn.HandleDateOverride(route);
            }
        }

        //flow of control was getting too convoluted and there are some cases that may not have a routingTracking available on first attempt.
        private static void _SendAlert(List<Guid> alertRecipients, string notificationEvent, string subject, string body, string title, Guid routeTrackingId, string documentSource, bool createNotifyAction, RoutingTracking route)
        {
            // notifiedUsers collects display text for the Notify entry, and toEmailAddresses
            // collects mail targets. A recipient enters both or neither.
            string notifiedUsers = string.Empty;
            List<string> toEmailAddresses = new List<string>();

            // Figure out who was notified
            foreach (Guid recipientId in alertRecipients)
            {
                string toEmailAddress = string.Empty;
                // Recipients without an email address are dropped entirely. Example: ids [A with
                // address, B without] give notifiedUsers "A's info" and one mail target.
                string recipientInfo = RetrieveUserInfoFromId(recipientId, documentSource, out toEmailAddress);
                if (!string.IsNullOrEmpty(toEmailAddress))
                {
                    if (!string.IsNullOrEmpty(notifiedUsers))
                    {
                        notifiedUsers += ", ";
                    }
                    notifiedUsers += recipientInfo;
                    toEmailAddresses.Add(toEmailAddress);
                }
            }

            // Log that a notification was sent out
            if (createNotifyAction && !string.IsNullOrEmpty(notifiedUsers))
            {
                // The Notify entry has no ActorId, so it stays Guid.Empty.
                // HaveAnyRecipientsRespondedBesidesJustForward skips entries like this one.
                RoutingTrackingActions alertAction = new RoutingTrackingActions();
                alertAction.RoutingTrackingActionsId = Guid.NewGuid();
                alertAction.ActionTaken = RoutingTrackingActionConstants.ActionTakenOperation.Notify;
                alertAction.ActionTakenOn = System.DateTime.Now;

                alertAction.Comments = String.Format("{0} notified of {1}", notifiedUsers, notificationEvent);
                alertAction.RoutingTrackingId = routeTrackingId;

                // With a route in hand, the entry is only added in memory and the caller must save
                // it. Without one, HandleActionTaken loads, appends and saves it through its
                // Notify branch, and any exception from that call propagates out of here.
                if (route != null)
                {
                    route.Actions.Add(alertAction);
                }
                else
                {
                    HandleActionTaken(alertAction, new List<Guid>());
                }
            }

            // Call the email function
            if (toEmailAddresses.Count > 0)
            {
                // Mail is sent only when at least one address was resolved. The query link is
                // built from a resource template and the route id.
                Trace.WriteLine(string.Format("RoutingSupportService.SendAlert - before calling Send"));

                string qryLink = String.Format(global::RulesBasedRoutingSupport.Resources.RoutingQueryLink, routeTrackingId);
                RoutingSendMail.Send(toEmailAddresses, subject, body, qryLink, title, documentSource);

                Trace.WriteLine(string.Format("RoutingSupportService.SendAlert - after calling Send"));
            }
        }

        /// <summary>
        /// Public form with no route object, so a Notify entry, if requested, is stored through
        /// HandleActionTaken.
        /// </summary>
        public static void SendAlert(List<Guid> alertRecipients, string notificationEvent, string subject, string body, string title, Guid routeTrackingId, string documentSource, bool createNotifyAction)
        {
            _SendAlert(alertRecipients, notificationEvent, subject, body, title, routeTrackingId, documentSource, createNotifyAction, null);
        }

        /// <summary>
        /// Returns an empty string when the document source has no plug-in.
        /// </summary>
        public static string GetUserNameFromId(Guid id, string documentSource)
        {
            string userName = string.Empty;
            IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(documentSource);
            if (routingPlugIn != null)
            {
                userName = routingPlugIn.GetUserNameFromOperatorId(id);
            }
            return userName;
        }

        /// <summary>
        /// Updates only the Comments of the entry whose RoutingTrackingActionsId matches. Other
        /// fields of the incoming action are ignored.
        /// </summary>
        public static void UpdateRoutingTrackingAction(RoutingTrackingActions action)
        {
            VerboseTrace.WriteLine(null, "RoutingSupportService::UpdateRoutingTrackingAction called");

            try
            {
                //actions that are somewhat administrative in nature
                RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(action.RoutingTrackingId);
                bool actionFound = false;

                for (int i = 0; (!actionFound && i < route.Actions.Count); i++)
                {
                    if (route.Actions[i].RoutingTrackingActionsId == action.RoutingTrackingActionsId)
                    {
                        actionFound = true;
                        route.Actions[i].Comments = action.Comments;
                    }
                }

                // A missing entry is only traced and warned about. The record is still saved
                // unchanged below.
                if (!actionFound)
                {
                    Trace.WriteLine(string.Format("RoutingSupportService::UpdateRoutingTrackingAction could not find the action {0} to update", action.RoutingTrackingActionsId));
                    Logger.Warn(string.Format("RoutingSupportService::UpdateRoutingTrackingAction could not find the action {0} to update", action.RoutingTrackingActionsId));
                }

                // Exceptions from loading or saving are logged as warnings and not rethrown.
                RouteTrackingPersistence.PersistRouteTracking(route);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Logger.Warn("Exception in RoutingSupportService::UpdateRoutingTrackingAction", ex);
            }
        }

        //additional helpers***************************************************************
        private static bool HaveAnyRecipientsRespondedBesidesJustForward(RoutingTracking route)
        {
            bool result = false;

            // True as soon as any entry has a real actor and an ActionTaken that is a recipient
            // response other than Forward. Example: [Notify with no actor, Forward by A] gives
            // false, and [Forward by A, Review by B] gives true.
            foreach (RoutingTrackingActions action in route.Actions)
            {
                //ignore the default line with no actor
                if( System.Guid.Empty != action.ActorId
                    && !string.IsNullOrEmpty(action.ActionTaken)
                    && RoutingTrackingActionConstants.ActionTakenOperation.Forward != action.ActionTaken
                    && IsActionARecipientResponse(action.ActionTaken))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        private static bool IsActionARecipientResponse(string actionTaken)
        {
            bool isARecipientResponse = false;

            // The six response values are compared with ordinal string equality. A null or empty
            // string gives false, and so does "Skipped" as written by SkipRecipientsIfApplicable.
            if (RoutingTrackingActionConstants.ActionTakenOperation.Approve == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.Forward == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.Review == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.Reject == actionTaken)
            {
                isARecipientResponse = true;
            }

            return isARecipientResponse;
        }

        private static bool IsActionAnOverrideResponse(string actionTaken)
        {
            bool isAnOverrideResponse = false;

            // Forward appears in both this list and the response list, and HandleActionTaken
            // relies on that to accept a Forward with or without a pending slot.
            if (RoutingTrackingActionConstants.ActionTakenOperation.Forward == actionTaken||
                RoutingTrackingActionConstants.ActionTakenOperation.Skip == actionTaken ||
                RoutingTrackingActionConstants.ActionTakenOperation.Terminate == actionTaken)
            {
                isAnOverrideResponse = true;
            }

            return isAnOverrideResponse;
        }

        private static void AddNewRecipientsIfApplicable(RoutingTrackingActions action, List<Guid> recipientsActedUpon, RoutingTracking route)
        {
            // Only ApproveAndForward, ReviewAndForward and Forward add slots. Calling Equals on a
            // null ActionTaken would throw, so callers pass actions that already matched a known
            // value.
            if (action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward)
                || action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward)
                || action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Forward))
            {
                //add the new users
                foreach (Guid id in recipientsActedUpon)
                {
                    // Each new slot has an ActorId, a looked-up name and a fresh id, but no
                    // ActionTaken and no ReceivedOn. SendToRecipient can fill it later, and
                    // HandleActionTaken only once it is delivered.
                    RoutingTrackingActions newAdditionalRecipient = new RoutingTrackingActions();
                    newAdditionalRecipient.ActorId = id;
                    newAdditionalRecipient.ActorName = GetUserNameFromId(id, route.DocumentSource);
                    newAdditionalRecipient.RoutingTrackingActionsId = Guid.NewGuid();
                    newAdditionalRecipient.RoutingTrackingId = action.RoutingTrackingId;

                    // Ids are not checked against existing entries, so forwarding to the same
                    // person twice adds two pending slots.
                    route.Actions.Add(newAdditionalRecipient);
                }
            }
        }

        private static void SkipRecipientsIfApplicable(RoutingTrackingActions action, List<Guid> recipientsActedUpon, RoutingTracking route)
        {
            if (action.ActionTaken.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Skip))
            {
                //mark the others as skipped
                foreach (Guid id in recipientsActedUpon)
                {
                    //try to match the action with existing routing actions object (because we create them in two places now)
                    bool actionMatched = false;
                    // For each listed id, only the first pending slot is closed. Ids with no
                    // pending slot are ignored.
                    for (int i = 0; (!actionMatched && i < route.Actions.Count); i++)
                    {
                        if (route.Actions[i].ActorId == id && string.IsNullOrEmpty(route.Actions[i].ActionTaken))
                        {
                            actionMatched = true;
                            // The literal "Skipped" differs from the Skip constant, so these slots
                            // are not counted as responses or overrides by the helper checks.
                            route.Actions[i].ActionTaken = "Skipped";
                            route.Actions[i].ActionTakenOn = action.ActionTakenOn;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a user's name and email address from their ID.
        /// </summary>
        /// <param name="id">The ID of the user whose name/email you're retrieving.</param>
        /// <param name="documentSource">The document source of the data.</param>
        /// <param name="email">The email address of the user (output, blank string if nothing was found).</param>
        /// <returns>Name (email) of the user if full information was found.
        /// Name only if there is no email information.
        /// Blank string if there is no plug-in for the document source.</returns>
        private static string RetrieveUserInfoFromId(Guid id, string documentSource, out string email)
        {
            // Both outputs start empty, so without a plug-in the caller gets an empty name and an
            // empty address.
            string result = string.Empty;
            email = string.Empty;
            
            // Create the plug-in object for the data source
            IRoutingPlugIn routingPlugIn = RoutingPlugInFactory.CreateRoutingPlugInObject(documentSource);
            if (routingPlugIn != null)
            {
                string name = routingPlugIn.GetUserNameFromOperatorId(id);
                email = routingPlugIn.GetEmailAddressFromOperatorId(id);
                // With an address the result has the form "name (address)". Example: name N and
                // address E give "N (E)". Without an address only the name is returned.
                if (string.IsNullOrEmpty(email))
                {
                    result = name;
                }
                else
                {
                    result = string.Format("{0} ({1})", name, email);
                }
            }

            return result;
        }
    }
}
