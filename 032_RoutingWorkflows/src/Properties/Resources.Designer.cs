namespace RoutingWorkflows.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class for the mail texts of the routing workflow
    ///   (Resources.resx, manifest name RoutingWorkflows.Properties.Resources.resources).
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RoutingWorkflows.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>{0} rejected the document '{1}'.</summary>
        internal static string DocumentRejectedBody { get { return ResourceManager.GetString("DocumentRejectedBody", resourceCulture); } }

        /// <summary>Document rejected: {0}</summary>
        internal static string DocumentRejectedSubject { get { return ResourceManager.GetString("DocumentRejectedSubject", resourceCulture); } }

        /// <summary>The document '{0}' is due soon. Please act on '{1}' before {2}.</summary>
        internal static string DueAlertBody { get { return ResourceManager.GetString("DueAlertBody", resourceCulture); } }

        /// <summary>Document due on {1}: {0}</summary>
        internal static string DueAlertSubject { get { return ResourceManager.GetString("DueAlertSubject", resourceCulture); } }

        /// <summary>The route of the document '{0}' expires on {1}.</summary>
        internal static string ExpireAlertBody { get { return ResourceManager.GetString("ExpireAlertBody", resourceCulture); } }

        /// <summary>Document route expires on {1}: {0}</summary>
        internal static string ExpireAlertSubject { get { return ResourceManager.GetString("ExpireAlertSubject", resourceCulture); } }

        /// <summary>The document '{0}' is past due. Please act on '{1}' now.</summary>
        internal static string PastDueAlertBody { get { return ResourceManager.GetString("PastDueAlertBody", resourceCulture); } }

        /// <summary>Document past due: {0}</summary>
        internal static string PastDueAlertSubject { get { return ResourceManager.GetString("PastDueAlertSubject", resourceCulture); } }

        /// <summary>The route of the document '{0}' was terminated.</summary>
        internal static string RouteTerminatedBody { get { return ResourceManager.GetString("RouteTerminatedBody", resourceCulture); } }

        /// <summary>Document route terminated: {0}</summary>
        internal static string RouteTerminatedSubject { get { return ResourceManager.GetString("RouteTerminatedSubject", resourceCulture); } }
    }
}
