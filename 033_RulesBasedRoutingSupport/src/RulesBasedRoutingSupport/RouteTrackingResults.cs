using System;
using System.Linq;
using System.ServiceModel;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Class for getting document routing results.
    /// </summary>
    public class RouteTrackingResults : IRouteTrackingResults
    {
        /// <summary>
        /// Retrieves the tracking results to know the status of a route or historical route.
        /// </summary>
        /// <param name="routeTrackingId">The route event id to look up.</param>
        /// <returns>RoutingTracking object from the database.</returns>
        public RoutingTracking RetrieveTrackingResults(Guid routeTrackingId)
        {
            // retrieve it from persistence
            RoutingTracking route = RouteTrackingPersistence.RetrieveRouteTracking(routeTrackingId);

            // Returns the object as persistence gives it, so the caller must handle an empty or
            // null result.
            return route;
        }
    }
}
