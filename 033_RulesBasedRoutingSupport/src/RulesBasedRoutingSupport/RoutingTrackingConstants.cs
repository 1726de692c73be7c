using System;
using System.Linq;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Class to organize routing tracking string constants in to a single class as hard coding strings 
    /// is not best practice from a maintenance and value standpoint.
    /// </summary>
    public class RoutingTrackingConstants
    {
        /// <summary>
        /// Document status
        /// </summary>
        public class DocumentStatus
        {
            /// <summary>
            /// These values are stored and compared as plain strings, so changing a value breaks
            /// matching against rows already stored.
            /// </summary>
            public static string Routed
            {
                get
                {
                    return "Routed";
                }
            }
            public static string Approved
            {
                get 
                {
                    return "Approved";
                }
            }
            public static string Reviewed
            {
                get
                {
                    return "Reviewed";
                }
            }
            public static string Rejected
            {
                get
                {
                    return "Rejected";
                }
            }
        }

        /// <summary>
        /// Workflow status
        /// </summary>
        public class WorkflowStatus
        {
            /// <summary>
            /// Nothing in this service sets InProgress; the workflow status is only set when a
            /// workflow ends.
            /// </summary>
            public static string InProgress
            {
                get
                {
                    return "In Progress";
                }
            }
            public static string Completed
            {
                get
                {
                    return "Completed";
                }
            }
            public static string Terminated
            {
                get
                {
                    return "Terminated";
                }
            }
            public static string Expired
            {
                get
                {
                    return "Expired";
                }
            }
        }

        /// <summary>
        /// Workflow type
        /// </summary>
        public class WorkflowType
        {
            public static string Sequential
            {
                get
                {
                    return "Sequential";
                }
            }
            public static string Parallel
            {
                get
                {
                    return "Parallel";
                }
            }
        }
    }

    /// <summary>
    /// Class to organize routing action string constants in to a single class as hard coding strings 
    /// is not best practice from a maintenance and value standpoint.
    /// </summary>
    public class RoutingTrackingActionConstants
    {
        /// <summary>
        /// These are the action values that can be in the recipient's response to the WF
        /// </summary>
        public class ActionTakenOperation
        {
            /// <summary>
            /// Will advance workflow
            /// </summary>
            public static string Approve
            {
                get
                {
                    return "Approve";
                }
            }
            /// <summary>
            /// Will advance workflow
            /// </summary>
            public static string Reject
            {
                get
                {
                    return "Reject";
                }
            }
            /// <summary>
            /// Will advance workflow
            /// </summary>
            public static string Review
            {
                get
                {
                    return "Review";
                }
            }
            /// <summary>
            /// Counts as an approval when the final status is judged, and also adds the recipients
            /// acted upon as new pending rows.
            /// </summary>
            public static string ApproveAndForward
            {
                get
                {
                    return "ApproveAndForward";
                }
            }
            public static string ReviewAndForward
            {
                get
                {
                    return "ReviewAndForward";
                }
            }
            public static string Forward
            {
                get
                {
                    return "Forward";
                }
            }
            /// <summary>
            /// Neither classifier accepts this value, so HandleActionTaken only warns when it
            /// receives it.
            /// </summary>
            public static string AddNewRecipient
            {
                get
                {
                    return "AddNewRecipient";
                }
            }
            /// <summary>
            /// Will advance workflow
            /// </summary>
            public static string Skip
            {
                get
                {
                    return "Skip";
                }
            }
            /// <summary>
            /// Will advance workflow
            /// </summary>
            public static string Terminate
            {
                get
                {
                    return "Terminate";
                }
            }
            /// <summary>
            /// Recorded for sent emails. It is neither a response nor an override, so it never
            /// affects the final status.
            /// </summary>
            public static string Notify
            {
                get
                {
                    return "Notify";
                }
            }
        }
    }
}
