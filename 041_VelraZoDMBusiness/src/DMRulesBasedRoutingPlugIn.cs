using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using RulesBasedRoutingSupport;
using VelraZo.DMCommon;
using VelraZo.DMItems;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// The DM side of rules-based routing, loaded by name by the routing support
    /// (RoutingPlugInFactory, source "DM"): operators and mail settings come from the DM settings,
    /// workflow state and route tracking are kept by the DM server's routing persistence service.
    /// </summary>
    public class DMRulesBasedRoutingPlugIn : IRoutingPlugIn
    {
        private static readonly XmlSerializer s_trackingSerializer = new XmlSerializer(typeof(RoutingTracking));

        private static DMOperator FindOperator(Guid operatorId)
        {
            foreach (DMOperator oper in ConfigurationMediator.Instance().OperatorList)
            {
                Guid id;
                if (Guid.TryParse(oper.SageUserId, out id) && id == operatorId)
                    return oper;
            }
            return null;
        }

        public string GetEmailAddressFromOperatorId(Guid operatorId)
        {
            DMOperator oper = FindOperator(operatorId);
            return oper == null ? string.Empty : oper.EmailAddress;
        }

        public string GetUserNameFromOperatorId(Guid operatorId)
        {
            DMOperator oper = FindOperator(operatorId);
            return oper == null ? string.Empty : oper.SageUserName;
        }

        private static T CallPersistence<T>(Func<IRoutingPersistence, T> call)
        {
            Binding binding = null;
            EndpointAddress address = null;
            DVClientConfiguration.GetBinding("IRoutingPersistence", ref binding, ref address);
            ChannelFactory<IRoutingPersistence> factory = new ChannelFactory<IRoutingPersistence>(binding, address);
            try
            {
                T result = call(factory.CreateChannel());
                factory.Close();
                return result;
            }
            catch
            {
                factory.Abort();
                throw;
            }
        }

        public void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent)
        {
            CallPersistence(p => { p.PersistRoutingWorkflow(instanceId, contextId, data, nextEvent); return 0; });
        }

        public string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId)
        {
            return CallPersistence(p => p.RetrieveRoutingWorkflow(instanceId, contextId));
        }

        public void DeleteWorkflow(Guid instanceId)
        {
            CallPersistence(p => { p.DeleteWorkflow(instanceId); return 0; });
        }

        public Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents()
        {
            return CallPersistence(p => p.RetrievePersistedWorkflowsNextTimingEvents());
        }

        public void PersistRouteTracking(RoutingTracking route)
        {
            StringWriter writer = new StringWriter();
            s_trackingSerializer.Serialize(writer, route);
            string data = writer.ToString();
            CallPersistence(p => { p.PersistRouteTracking(data, route.RoutingTrackingId); return 0; });
        }

        /// <summary>The tracking saved under routeTrackingId, or null when there is none.</summary>
        public RoutingTracking RetrieveRouteTracking(Guid routeTrackingId)
        {
            string data = CallPersistence(p => p.RetrieveRouteTracking(routeTrackingId));
            return string.IsNullOrEmpty(data) ? null : (RoutingTracking)s_trackingSerializer.Deserialize(new StringReader(data));
        }

        /// <summary>The mail account of the DM e-mail settings.</summary>
        public void GetSendingCredentials(out string SMTPhost, out int port, out string accountName, out string password, out string fromAddress)
        {
            EmailSettings mail = ConfigurationMediator.Instance().EmailSettings;
            SMTPhost = mail.SMTPServer;
            port = mail.Port;
            accountName = mail.SMTPAccountName;
            password = mail.SMTPAccountPassword;
            fromAddress = mail.SenderEmail;
        }

        /// <summary>
        /// The document was routed: the route's state (tracking id, statuses, routing list, sender,
        /// final owner, dates) is written to its indexes, its recipients are the route's actors, and
        /// what an earlier route left (end date, action times, who must respond) is cleared.
        /// </summary>
        public void HandleDocumentRouted(RoutingTracking routeTracking)
        {
            DMIndexesCollection idxs = RouteStateIndexes(routeTracking);
            idxs.Add(DMIndexNames.IndexWorkflowName, routeTracking.RoutingSettingName);
            idxs.Add(DMIndexNames.IndexWorkflowSender, routeTracking.SenderName);
            idxs.Add(DMIndexNames.IndexWorkflowSenderId, routeTracking.SenderId.ToString());
            idxs.Add(DMIndexNames.IndexFinalOwner, routeTracking.FinalOwnerName);
            idxs.Add(DMIndexNames.IndexWorkflowFinalOwnerId, routeTracking.FinalOwnerId.ToString());
            AddDate(idxs, DMIndexNames.IndexRouteTime, routeTracking.RoutedOn);
            AddDate(idxs, DMIndexNames.IndexDueDate, routeTracking.DueOn);
            AddDate(idxs, DMIndexNames.IndexExpirationDate, routeTracking.ExpiresOn);
            foreach (string cleared in new string[] { DMIndexNames.IndexWorkflowEndDate, DMIndexNames.IndexRouteActionTime,
                DMIndexNames.IndexWorkflowRecipient, DMIndexNames.IndexWorkflowRecipientId,
                DMIndexNames.IndexWorkflowNeedToRespondRecipient, DMIndexNames.IndexWorkflowNeedToRespondRecipientId })
                idxs.Add(cleared, "");
            if (routeTracking.Actions != null)
            {
                foreach (RoutingTrackingActions action in routeTracking.Actions)
                {
                    if (action.ActorId != Guid.Empty)
                        AddRecipient(idxs, action.ActorId, DMIndexNames.IndexWorkflowRecipientId, DMIndexNames.IndexWorkflowRecipient);
                }
            }
            ChangeDocument(routeTracking.DocumentId, (adapter, docId) => ReplaceIndexes(adapter, docId, idxs));
        }

        /// <summary>
        /// Sends the document to the actor's "Action required" inbox and marks the actor as one who
        /// must respond; bUpdateIdx also adds the actor to the document's recipients.
        /// </summary>
        public void RouteDocument(string documentId, Guid actorId, bool bUpdateIdx)
        {
            DMOperator oper = FindOperator(actorId);
            if (oper == null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No DM operator has the id {0}.", actorId), "actorId");
            DMIndexesCollection idxs = new DMIndexesCollection();
            AddRecipient(idxs, actorId, DMIndexNames.IndexWorkflowNeedToRespondRecipientId, DMIndexNames.IndexWorkflowNeedToRespondRecipient);
            if (bUpdateIdx)
                AddRecipient(idxs, actorId, DMIndexNames.IndexWorkflowRecipientId, DMIndexNames.IndexWorkflowRecipient);
            ChangeDocument(documentId, (adapter, docId) =>
            {
                adapter.RouteDocToInbox(docId.Id, oper.Name, ActionInbox, "", "");
                adapter.SetIndexes(docId, idxs);
            });
        }

        /// <summary>
        /// The route ended: the final statuses and the end date are written and nobody is left who
        /// must respond.
        /// </summary>
        public void WorkflowCompleted(RoutingTracking routeTracking)
        {
            DMIndexesCollection idxs = RouteStateIndexes(routeTracking);
            AddDate(idxs, DMIndexNames.IndexWorkflowEndDate, DateTime.Now);
            idxs.Add(DMIndexNames.IndexWorkflowNeedToRespondRecipient, "");
            idxs.Add(DMIndexNames.IndexWorkflowNeedToRespondRecipientId, "");
            ChangeDocument(routeTracking.DocumentId, (adapter, docId) => ReplaceIndexes(adapter, docId, idxs));
        }

        /// <summary>The due and expiration dates of the route replace those of the document.</summary>
        public void HandleDateOverride(RoutingTracking routeTracking)
        {
            DMIndexesCollection idxs = new DMIndexesCollection();
            AddDate(idxs, DMIndexNames.IndexDueDate, routeTracking.DueOn);
            AddDate(idxs, DMIndexNames.IndexExpirationDate, routeTracking.ExpiresOn);
            ChangeDocument(routeTracking.DocumentId, (adapter, docId) => ReplaceIndexes(adapter, docId, idxs));
        }

        /// <summary>
        /// A recipient answered (or an administrator acted): the action time is written, an approval
        /// or review sets its date, the actor and any skipped recipients no longer need to respond,
        /// and forwarded recipients join the document's recipients. A notification changes nothing.
        /// </summary>
        public void HandleActionTaken(RoutingTracking route, RoutingTrackingActions action, List<Guid> recipientsActedUpon)
        {
            string taken = action.ActionTaken;
            if (taken == RoutingTrackingActionConstants.ActionTakenOperation.Notify)
                return;
            DMIndexesCollection idxs = new DMIndexesCollection();
            AddDate(idxs, DMIndexNames.IndexRouteActionTime, action.ActionTakenOn);
            if (taken == RoutingTrackingActionConstants.ActionTakenOperation.Approve || taken == RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward)
                AddDate(idxs, DMIndexNames.IndexDMDateApproved, action.ActionTakenOn);
            else if (taken == RoutingTrackingActionConstants.ActionTakenOperation.Review || taken == RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward)
                AddDate(idxs, DMIndexNames.IndexDMDateReviewed, action.ActionTakenOn);

            List<Guid> answered = new List<Guid>();
            answered.Add(action.ActorId);
            bool forward = taken == RoutingTrackingActionConstants.ActionTakenOperation.Forward
                || taken == RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward
                || taken == RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward;
            DMIndexesCollection recipients = new DMIndexesCollection();
            if (recipientsActedUpon != null)
            {
                foreach (Guid id in recipientsActedUpon)
                {
                    if (forward)
                        AddRecipient(recipients, id, DMIndexNames.IndexWorkflowRecipientId, DMIndexNames.IndexWorkflowRecipient);
                    else if (taken == RoutingTrackingActionConstants.ActionTakenOperation.Skip)
                        answered.Add(id);
                }
            }
            ChangeDocument(route.DocumentId, (adapter, docId) =>
            {
                ReplaceIndexes(adapter, docId, idxs);
                DMIndexesCollection current = adapter.GetIndexes(docId);
                DMIndexValuesCollection ids = (DMIndexValuesCollection)current[DMIndexNames.IndexWorkflowNeedToRespondRecipientId];
                DMIndexValuesCollection names = (DMIndexValuesCollection)current[DMIndexNames.IndexWorkflowNeedToRespondRecipient];
                foreach (Guid id in answered)
                {
                    if (ids != null && ids.Contains(id.ToString()))
                        adapter.ClearIndex(docId, DMIndexNames.IndexWorkflowNeedToRespondRecipientId, id.ToString());
                    DMOperator oper = FindOperator(id);
                    if (oper != null && names != null && names.Contains(oper.Name))
                        adapter.ClearIndex(docId, DMIndexNames.IndexWorkflowNeedToRespondRecipient, oper.Name);
                }
                if (recipients.Count > 0)
                    adapter.SetIndexes(docId, recipients);
            });
        }

        /// <summary>The inbox of the vault's DM recipients that holds what they are to act on.</summary>
        private const string ActionInbox = "Action required";

        private static DMIndexesCollection RouteStateIndexes(RoutingTracking route)
        {
            DMIndexesCollection idxs = new DMIndexesCollection();
            idxs.Add(DMIndexNames.IndexRouteTrackingId, route.RoutingTrackingId.ToString());
            idxs.Add(DMIndexNames.IndexWorkflowStatus, route.WorkflowStatus);
            idxs.Add(DMIndexNames.IndexDocumentStatus, route.DocumentStatus);
            return idxs;
        }

        /// <summary>Adds a date as the vault keeps it; an unset date only clears the index.</summary>
        private static void AddDate(DMIndexesCollection idxs, string name, DateTime date)
        {
            idxs.Add(name, date == DateTime.MinValue ? "" : CypressTypeConverter.GetCypressDate(date));
        }

        private static void AddRecipient(DMIndexesCollection idxs, Guid operatorId, string idIndex, string nameIndex)
        {
            DMOperator oper = FindOperator(operatorId);
            idxs.Add(idIndex, operatorId.ToString());
            if (oper != null)
                idxs.Add(nameIndex, oper.Name);
        }

        /// <summary>Runs change on the document documentId (its vault id) of the DM vault.</summary>
        private static void ChangeDocument(string documentId, Action<CypressDvaAdapterDocuments, CypressDocId> change)
        {
            CypressDocId docId = new CypressDocId();
            docId.Id = Convert.ToInt32(documentId, CultureInfo.InvariantCulture);
            CypressDvaAdapterDocuments adapter = new CypressDvaAdapterDocuments();
            adapter.Connect(Locator.DocuVaultName, Locator.ServerName);
            try
            {
                change(adapter, docId);
            }
            finally
            {
                adapter.Disconnect();
            }
        }

        /// <summary>
        /// Each index of idxs loses the values the document has and takes those of idxs (an empty
        /// value only clears).
        /// </summary>
        private static void ReplaceIndexes(CypressDvaAdapterDocuments adapter, CypressDocId docId, DMIndexesCollection idxs)
        {
            DMIndexesCollection current = adapter.GetIndexes(docId);
            DMIndexesCollection toSet = new DMIndexesCollection();
            foreach (string name in idxs.Keys)
            {
                DMIndexValuesCollection old = (DMIndexValuesCollection)current[name];
                if (old != null)
                {
                    foreach (object value in old)
                        adapter.ClearIndex(docId, name, value);
                }
                foreach (object value in (DMIndexValuesCollection)idxs[name])
                {
                    if (!(value is string) || ((string)value).Length > 0)
                        toSet.Add(name, value);
                }
            }
            if (toSet.Count > 0)
                adapter.SetIndexes(docId, toSet);
        }
    }
}
