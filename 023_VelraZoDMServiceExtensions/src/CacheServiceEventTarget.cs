/*
 * Reacts to two broadcast messages by refreshing objects kept in the global ServiceState, where
 * other targets read them. On UpdatedAccountingConnection it first rebuilds the FormattingService
 * entry from the current accounting connection. It then creates the SM message board if SM is
 * installed, its catalog file exists and no board is cached. Last, it opens the RM SQL connection
 * if a connection string is found and none is cached. On UpdatedCustomDescriptions only the
 * FormattingService entry is rebuilt, and either message is ignored when the argument is not a
 * ServiceState. The data folder, user and decrypted password are read again from the accounting
 * connection info on each update.
 */
using System;
using System.Globalization;

using Sage.Data.CRE;
using Sage.AOF;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;
using Sage.Business.CRE;
using Sage.Configuration;
using Xml = Sage.Xml;

namespace VelraZo.DMServiceExtensions
{
    public class CacheServiceEventTarget : IMessageTarget
    {
        /// <summary>
        /// Global ServiceState key for the FormattingService; TSCustomKeyFieldsTarget reads the
        /// same key as a literal string, so the two must change together.
        /// </summary>
        public const string GlobalKeyFormattingService = "FormattingService";

        /// <summary>
        /// Used as is as the FileExists cache key, and after Paths.ResolveUrl as the catalog file
        /// the message board is built from.
        /// </summary>
        const string SMCommCenterCatalog = "tsPath://Config/RoutingCatalogs/SM/SMCommCenterCatalog.xml";

        /// <summary>
        /// These three getters assume the current accounting connection is a
        /// CREPervasiveConnectionInfo; any other type makes them throw.
        /// </summary>
        static string GetDataFolder()
        {
            AccountingConnectionInfo conn = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            return ((CREPervasiveConnectionInfo)conn).Database;
        }

        static string GetUserId()
        {
            AccountingConnectionInfo conn = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            return ((CREPervasiveConnectionInfo)conn).UserId;
        }

        static string GetPassword()
        {
            AccountingConnectionInfo conn = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            string password = ((CREPervasiveConnectionInfo)conn).EncryptedPassword;
            // Only a non-empty stored password is passed to Crypto, so an empty one is returned
            // unchanged.
            if (password.Length > 0)
                password = Crypto.GetDecryptedString(password);

            return password;
        }

        public void ReceiveMessage(String xmlTypeDescriptor, Object argument)
        {
            // The descriptor's MessageId selects which cached objects to rebuild, and the argument
            // must be the shared ServiceState for anything to happen.
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            ServiceState state = argument as ServiceState;

            if (reader.MessageId == "UpdatedAccountingConnection")
            {
                if (state != null)
                {
                    // The FormattingService goes first, and nothing here catches, so an exception
                    // from it also skips the SM and RM updates that follow.
                    UpdateFormattingServiceCache(state); // BEWARE this may throw exceptions!!!
                    UpdateSMMessageBoard(state);
                    UpdateRMConnection(state);
                }
            }
            else if (reader.MessageId == "UpdatedCustomDescriptions")
            {
                if (state != null)
                {
                    System.Diagnostics.Trace.WriteLine("### updating the cache");
                    UpdateFormattingServiceCache(state);
                }
            }
        }

        /// <summary>
        /// The old entry is dropped before the new one is built, so an empty data folder leaves the
        /// key absent rather than stale.
        /// </summary>
        static void UpdateFormattingServiceCache(ServiceState state)
        {
            // Remove the current customer key fields from state
            if (state.Contains(GlobalKeyFormattingService, ServiceStateScope.Global))
            {
                System.Diagnostics.Trace.WriteLine("### Removing the custom key fields from service state");
                state.RemoveValue(GlobalKeyFormattingService, ServiceStateScope.Global);
            }

            // Add a new customer key fields object to state
            System.Diagnostics.Trace.WriteLine("### Creating custom key fields object");
            var dataFolder = GetDataFolder();
            if (!string.IsNullOrEmpty(dataFolder))
            {
                var userId = GetUserId();
                var password = GetPassword();
                FormattingService formattingService = new FormattingService(dataFolder, userId, password);
                state.AddValue(GlobalKeyFormattingService, formattingService, ServiceStateScope.Global);
            }
        }

        /// <summary>
        /// The board is built only when none is cached. It is stored only if a test
        /// GetSMReportsPath request returns no errors, so a failing board is rebuilt on the next
        /// connection update.
        /// </summary>
        static void UpdateSMMessageBoard(ServiceState state)
        {
            // if SM is installed and the SMCommCenter file exists
            if (InstalledAppsTarget.IsInstalled("SM", state) &&
                InstalledAppsTarget.FileExists(SMCommCenterCatalog, state))
            {
                IMessageBoard smMessageBoard = state["SMMessageBoard"] as IMessageBoard;
                if (smMessageBoard == null)
                {
                    var smCatalogPath = Paths.ResolveUrl(SMCommCenterCatalog);
                    smMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(smCatalogPath);

                    // Update it's Connection and Security
                    string path = GetDataFolder();
                    string user = GetUserId();
                    string password = GetPassword();
                    // Each value is XML-escaped before it goes into the attribute markup, so
                    // quotes or ampersands in the path, user or password cannot break the
                    // ExtendedXml.
                    MessageTypeDescriptor descriptor = new MessageTypeDescriptor("SMCommCenterRequest")
                    {
                        ExtendedXml = string.Format(CultureInfo.InvariantCulture, "<DataConnection URL=\"{0}\"/><Security UID=\"{1}\" Password=\"{2}\"/><LibraryLicense Name=\"SMCommCenter\" ID=\"C7FC4D2C-BBC3-4a0b-B58A-ED2A9CBDF07F\"/>", Xml.XmlStringEscape.Escape(path), Xml.XmlStringEscape.Escape(user), Xml.XmlStringEscape.Escape(password))
                    };

                    // This request serves as the check that decides whether the new board is kept.
                    string response = smMessageBoard.SendMessage(descriptor.Xml, "<Message><GetSMReportsPath/></Message>");
                    var messageResponses = new MessageResponseCollection(response);
                    if (messageResponses.ErrorCount == 0)
                        state.AddValue("SMMessageBoard", smMessageBoard, ServiceStateScope.Global);
                }
            }
        }
        /// <summary>
        /// Creates a connection to RM if it exists on the machine from tSStats. This connection will be used by rm data targets.
        /// </summary>
        /// <param name="state"></param>
        static void UpdateRMConnection(ServiceState state)
        {
            // A null or empty string, from a missing registry key or from a read error that
            // SyrovioDatabase logs, leaves RM without a connection.
            string connectionString = SyrovioDatabase.ConnectionString;
            if (!string.IsNullOrEmpty(connectionString))
            {
                System.Data.SqlClient.SqlConnection RMConnection = state["RMConnection"] as System.Data.SqlClient.SqlConnection;
                if (RMConnection == null)
                {
                    // A connection that fails to open is only traced, not stored, so the next
                    // UpdatedAccountingConnection tries again. A connection already in state is
                    // reused without checking whether it is still open.
                    try
                    {
                        RMConnection = new System.Data.SqlClient.SqlConnection(connectionString);
                        RMConnection.Open();
                        state.AddValue("RMConnection", RMConnection, ServiceStateScope.Global);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "#### Updating RM Connection exception -- {0}\nStack Trace:\n{1}", e.Message, e.StackTrace));
                    }
                }
            }
        }
    }
}
