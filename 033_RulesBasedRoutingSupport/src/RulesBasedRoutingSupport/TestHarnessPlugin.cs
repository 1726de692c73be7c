/*
 * Serves the routing plug-in callbacks for a test harness. The operator lookups read an XML
 * operator file through RoutingTestHarnessPersistence and scan it for a matching id. Sending
 * credentials are fixed values, and the notification callbacks do nothing. Nothing is cached, so
 * each lookup re-reads and re-deserializes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// This will be an example of how Workflow will perform the callbacks with implementers
    /// </summary>
    public class TestHarnessRoutingPlugIn : IRoutingPlugIn
    {
        public string GetEmailAddressFromOperatorId(Guid operatorId)
        {
            // Here is where we return the Email Address for the operator ID specified.
            string sOperatorEmailAddress = string.Empty;

            // The file is loaded again on every call. If the file is absent, FileMode.Open makes
            // the FileStream throw, so this method does not return an empty string in that case.
            TestHarnessOperators thdata = RoutingTestHarnessPersistence.RetrieveTestHarnessOperatorData();

            if (thdata != null)
            {
                // This is a linear scan where the first operator whose id matches wins, so later
                // entries with the same id are never reached. If nothing matches, the empty string
                // set above is returned.
                foreach (TestHarnessOperatorData th in thdata.Operators)
                {
                    if (th.OperatorId.Equals(operatorId))
                    {
                        sOperatorEmailAddress = th.EmailAddress;
                        break;
                    }
                }
            }
            return sOperatorEmailAddress;
        }

        public string GetUserNameFromOperatorId(Guid operatorId)
        {
            // Here is where we return the UserName for the operator ID specified.
            string sOperatorUserName = string.Empty;

            // This uses the same load-and-scan steps as the email lookup, but reads UserName from
            // the matching entry instead of EmailAddress.
            TestHarnessOperators thdata = RoutingTestHarnessPersistence.RetrieveTestHarnessOperatorData();

            if (thdata != null)
            {
                foreach (TestHarnessOperatorData th in thdata.Operators)
                {
                    if (th.OperatorId.Equals(operatorId))
                    {
                        sOperatorUserName = th.UserName;
                        break;
                    }
                }
            }
            return sOperatorUserName;
        }

        public void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent)
        {
            throw new NotImplementedException();
        }

        public string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId)
        {
            throw new NotImplementedException();
        }

        public void DeleteWorkflow(Guid instanceId)
        {
            throw new NotImplementedException();
        }

        public Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents()
        {
            throw new NotImplementedException();
        }

        public void PersistRouteTracking(RoutingTracking route)
        {
            throw new NotImplementedException();
        }

        public RoutingTracking RetrieveRouteTracking(Guid routeTrackingId)
        {
            throw new NotImplementedException();
        }

        public void HandleDocumentRouted(RoutingTracking routeTracking)
        {
            // nothing to do
        }

        public void RouteDocument(string documentId, Guid actorId, bool bUpdateIdx)
        {
        }

        public void HandleActionTaken(RoutingTracking route, RoutingTrackingActions action, List<Guid> recipientsActedUpon)
        {
        }

        public void GetSendingCredentials(out string SMTPhost, out int port, out string accountName, out string password, out string fromAddress)
        {
            SMTPhost = "outbound.example";
            port = 25;
            accountName = "routinguser";			// we don't authenticate so these can be anything...
            password = "password";			
            fromAddress = "DoNotReply@" + SMTPhost;
        }

        public void WorkflowCompleted(RoutingTracking routeTracking)
        {
        }

        public void HandleDateOverride(RoutingTracking routeTracking)
        {
        }

        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE. If either the subkey or the value is
        /// missing, the resulting exception is swallowed and the empty string is returned.
        /// </summary>
        private static string GetRoutingTrackingPersistenceFolder()
        {
            // read the persistence folder from the registry
            string key = string.Empty;
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;

            regKey = regKey.OpenSubKey("Software\\Timberline\\General");

            try
            {
                // Both failure cases throw inside the try. OpenSubKey returning null makes
                // GetValue throw, and GetValue returning null makes ToString throw.
                key = regKey.GetValue("RoutingTrackingPersistenceFolder").ToString();
            }
            catch
            {
            }
            return key;
        }
    }

    /// <summary>
    /// XmlSerializer fills this from the operator file's root element. It needs the public
    /// parameterless constructor and the public Operators field to do so.
    /// </summary>
    [Serializable]
    public class TestHarnessOperators
    {
        public List<TestHarnessOperatorData> Operators = new List<TestHarnessOperatorData>();

        public TestHarnessOperators()
        {
        }
    }


    [Serializable]
    public class TestHarnessOperatorData
    {
        public Guid OperatorId = new Guid();

        public string EmailAddress = string.Empty;

        public string UserName = string.Empty;

        public TestHarnessOperatorData()
        {
        }
    }

    
    class RoutingTestHarnessPersistence
    {

        /// <summary>
        /// Deserializes the whole operator file into one TestHarnessOperators object, which both
        /// lookups then search.
        /// </summary>
        public static TestHarnessOperators RetrieveTestHarnessOperatorData()
        {
            string caseFile = @"c:\testRouting\TestData\OperatorData.xml";

            XmlSerializer deserializer = new XmlSerializer(typeof(TestHarnessOperators));
            FileStream reader = new FileStream(caseFile, FileMode.Open);
            // This instance is discarded right away, because the next statement replaces it with
            // the deserialized object.
            TestHarnessOperators retData = new TestHarnessOperators();
            retData = (TestHarnessOperators)deserializer.Deserialize(reader);
            reader.Close();

            return retData;
        }
    }
}
