using System;
using System.Linq;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Resolves tracking through the "DM" plug-in only, whatever the route's document source is.
    /// </summary>
    public class RouteTrackingPersistence
    {
        /// <summary>
        /// Chooses which plugin object to use for a save operation and invokes PersistRouteTracking
        /// </summary>
        /// <param name="route">The routing information to persist to the database.</param>
        public static void PersistRouteTracking(RoutingTracking route)
        {
            // The timestamp is set on the caller's object even when no plug-in is loaded and
            // nothing is persisted.
            route.LastUpdated = DateTime.Now;

            IRoutingPlugIn routingObject = RoutingPlugInFactory.CreateRoutingPlugInObject("DM");

            if (routingObject != null)
            {
                routingObject.PersistRouteTracking(route);
            }
        }

        /// <summary>
        /// Chooses which plugin object to use for a retrieve operation and invokes RetrieveRouteTracking
        /// </summary>
        /// <param name="routeTrackingId">The route event id to look up.</param>
        /// <returns>RoutingTracking object from the database.</returns>
        public static RoutingTracking RetrieveRouteTracking(Guid routeTrackingId)
        {
            RoutingTracking routingTracking = new RoutingTracking();

            IRoutingPlugIn routingObject = RoutingPlugInFactory.CreateRoutingPlugInObject("DM");

            if (routingObject != null)
            {
                // May replace the empty default with whatever the plug-in returns, including null.
                // Without a plug-in, the caller gets an empty, unsaved RoutingTracking.
                routingTracking = routingObject.RetrieveRouteTracking(routeTrackingId);
            }

            return routingTracking;
        }
    }
}
