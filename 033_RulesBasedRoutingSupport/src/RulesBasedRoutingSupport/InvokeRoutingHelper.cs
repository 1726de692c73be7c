using System;
using System.ServiceModel;
using System.Diagnostics;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Helper class for calling into WF router.
    /// </summary>
    public class InvokeRoutingHelper
    {
        #region Start Workflow
        /// <summary>
        /// Invokes the routing route engine.
        /// </summary>
        /// <param name="invokeData">A data contract containing documentnumber, documenttype, documentlink, documentsource, context.</param>
        /// <param name="settings">A data contract set of routing setting parameters.</param>
        /// <param name="allowMultipleRoutingsPerDocument">allow multiple routings per document.</param>
        /// <returns>The tracking id assigned to the new route.</returns>
        public static Guid StartWorkflow(cytenor.InvokeRoutingData invokeData, cytenor.RoutingSettingData settings, bool allowMultipleRoutingsPerDocument)
        {
            Trace.WriteLine("RoutingInvoke::StartWorkflowWithSettings called");

            // The tracking id is created here, before the call, so the caller gets it back even
            // though the service returns nothing.
            Guid routeTrackingId = Guid.NewGuid();

            using (SequentialRoutingWorkflowClient proxy = SequentialRoutingWorkflowClient.GetConfiguredInstance())
            {
                // If no proxy is configured, no route is started, but a new id is still returned.
                if (proxy != null)
                {
                    proxy.StartWorkflow(invokeData, settings, routeTrackingId);
                }
            }

            return routeTrackingId;
        }
        #endregion

    }
}
