using System;
using System.Diagnostics;
using System.Reflection;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Data;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Class RoutingPlugInFactory is used to create a business object that plugs in to the
    /// routing engine.
    /// </summary>
    public static class RoutingPlugInFactory
    {
        /// <summary>
        /// Creates a plugin object based on the provided document source.
        /// One plugin per source type.
        /// </summary>
        /// <param name="documentSource">The source of the document.</param>
        /// <returns>IRoutingPlugIn object for the input source.</returns>
        public static IRoutingPlugIn CreateRoutingPlugInObject(string documentSource)
        {
            // A null or empty source fails validation. An unknown source is not an error and
            // returns null.
            ArgumentValidator.ValidateNonEmptyString(documentSource, "documentSource", "RoutingPlugInFactory.CreateRoutingPlugInObject");

            IRoutingPlugIn routingObject = null;

            if ("DM" == documentSource)
            {
                try
                {
                    // get the full path of the  "VelraZo.DMBusiness.dll"
                    string path = Paths.AssemblyFullPath("VelraZo.DMBusiness.dll");
                    // LoadFrom loads the assembly from its resolved install path rather than from
                    // the probing path.
                    Assembly dmBusinessAsm = Assembly.LoadFrom(path);

                    if (dmBusinessAsm != null)
                    {
                        // CreateInstance returns null if the type is missing. A type that exists
                        // but does not implement IRoutingPlugIn throws InvalidCastException at the
                        // cast.
                        object routingPlugInObject = dmBusinessAsm.CreateInstance("VelraZo.DMBusiness.DMRulesBasedRoutingPlugIn");

                        if (routingPlugInObject != null)
                        {
                            routingObject = (IRoutingPlugIn)routingPlugInObject;
                        }
                    }
                }
                catch (Exception excep)
                {
                    // Trace the error
                    Trace.WriteLine(string.Format("Exception occurred while loading DMRulesBasedRoutingPlugIn: {0}", excep.Message));
                    // Rethrown after tracing. "throw excep" resets the stack trace to this line.
                    throw excep;
                }
            }
            else if ("TestHarness" == documentSource)
            {
                routingObject = new TestHarnessRoutingPlugIn();
            }
            else if ("TestMail" == documentSource)
            {
                try
                {
                    // get the full path of the  "VelraZo.TestMail.dll"
                    string path = Paths.AssemblyFullPath("VelraZo.TestMail.dll");
                    Assembly testMailAsm = Assembly.LoadFrom(path);

                    if (testMailAsm != null)
                    {
                        object routingPlugInObject = testMailAsm.CreateInstance("VelraZo.TestMail.TestMailPlugIn");

                        if (routingPlugInObject != null)
                        {
                            routingObject = (IRoutingPlugIn)routingPlugInObject;
                        }
                    }
                }
                catch (Exception excep)
                {
                    // Trace the error
                    Trace.WriteLine(string.Format("Exception occurred while loading TestMailPlugIn: {0}", excep.Message));
                    throw excep;
                }
            }

            return routingObject;
        }
    }
}
