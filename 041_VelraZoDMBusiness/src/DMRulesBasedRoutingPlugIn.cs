using System;
using System.Collections.Generic;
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

        // The document-side answers to the routing events belong to the routing jobs (a later issue).
        public void HandleDocumentRouted(RoutingTracking routeTracking)
        {
        }

        public void RouteDocument(string documentId, Guid actorId, bool bUpdateIdx)
        {
        }

        public void WorkflowCompleted(RoutingTracking routeTracking)
        {
        }

        public void HandleDateOverride(RoutingTracking routeTracking)
        {
        }

        public void HandleActionTaken(RoutingTracking route, RoutingTrackingActions action, List<Guid> recipientsActedUpon)
        {
        }
    }
}
