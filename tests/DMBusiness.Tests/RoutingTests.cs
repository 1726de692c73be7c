/*
 * Follows one route through RoutingSupportService, calling DocumentRouted, SendToRecipient,
 * SendAlert, HandleDateOverride, HandleActionTaken and HandleWorkflowCompleted in order. Each step
 * relies on the indexes and tracking record the earlier ones wrote. Install points the data root
 * at TestRoot, copies the common message-targets catalog and starts an SMTP listener on a free
 * loopback port. Each connection is served on its own background thread by Session, which stores
 * every message body in mails. Assertions read mail through MailTo and Decoded and read the
 * document's indexes straight from the vault through Indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NUnit.Framework;
using RulesBasedRoutingSupport;
using Sage.Configuration;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;

namespace DMBusiness.Tests
{
    /// <summary>
    /// A route followed through 033's RoutingSupportService in the order 032's workflow calls it
    /// (the workflow runtime is absent under Mono), with the DM plug-in loaded by name, the route
    /// tracking kept by the server stand-in of TestRoot, mail sent to a local SMTP listener and
    /// the document in the vault of the document-server stand-in.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class RoutingTests
    {
        /// <summary>
        /// Operator ids for the route's sender (bob) and recipient (ann). They are compared with
        /// the ids the service writes to indexes.
        /// </summary>
        readonly Guid ann = Guid.NewGuid(), bob = Guid.NewGuid();
        /// <summary>
        /// Written by listener threads and read by the test thread, so it is only touched under
        /// lock(mails).
        /// </summary>
        readonly List<string> mails = new List<string>();
        TcpListener smtp;

        [OneTimeSetUp]
        public void Install()
        {
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, TestRoot.Root);
            string catalogs = Path.Combine(LibraryManager.SharedConfigLocation, "Timberline Office", "9.5", "Shared", "Config", "RoutingCatalogs", "Common");
            Directory.CreateDirectory(catalogs);
            // The catalog is copied from the test output folder into the shared configuration
            // location before any routing call.
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "RoutingCatalogs", "Common", "CommonMessageTargets.xml"), Path.Combine(catalogs, "CommonMessageTargets.xml"), true);

            // Port 0 lets the system pick a free port; the chosen port is read back from
            // LocalEndpoint for the mail settings.
            smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            // Stop makes AcceptTcpClient throw SocketException, which ends the accept loop
            // quietly; background threads don't keep the process alive.
            new Thread(() => { try { while (true) { TcpClient c = smtp.AcceptTcpClient(); new Thread(() => Session(c)) { IsBackground = true }.Start(); } } catch (SocketException) { } }) { IsBackground = true }.Start();
        }

        [OneTimeTearDown]
        public void Remove()
        {
            smtp.Stop();
        }

        /// <summary>The server side of one SMTP session: every command is accepted, each message body kept.</summary>
        void Session(TcpClient client)
        {
            using (client)
            using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are compared on their first four characters in upper case, and
                    // shorter lines whole. Anything other than DATA and QUIT is answered 250.
                    string command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        StringBuilder data = new StringBuilder();
                        // The message ends at a line holding only "."; each kept line gets its
                        // CRLF back.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.Append(line).Append("\r\n");
                        lock (mails) mails.Add(data.ToString());
                        writer.WriteLine("250 queued");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    else
                        writer.WriteLine("250 ok");
                }
            }
        }

        string MailTo(string address, string containing)
        {
            // Polls up to 100 times, 100 ms apart, about ten seconds, because mail arrives on
            // listener threads. A mail matches on its To header, and its text is searched together
            // with the decoded body.
            for (int wait = 0; wait < 100; wait++)
            {
                lock (mails)
                    foreach (string mail in mails)
                        if (mail.Contains("To: " + address) && Decoded(mail).Contains(containing))
                            return mail;
                Thread.Sleep(100);
            }
            Assert.Fail("No mail to " + address + " with '" + containing + "'; got:\n" + string.Join("\n---\n", mails));
            return null;
        }

        static string Decoded(string mail)
        {
            // The body starts after the first blank line and is tried as base64 with line breaks
            // removed. If there is no blank line, IndexOf gives -1 and the body is read from index
            // 3. A body that isn't base64 returns the raw mail alone.
            int body = mail.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            string text = mail.Substring(body + 4).Replace("\r\n", "");
            try { return mail + Encoding.UTF8.GetString(Convert.FromBase64String(text)); }
            catch (FormatException) { return mail; }
        }

        static DMIndexesCollection Indexes(int docId)
        {
            // Each read opens and closes its own connection, so it sees whatever the service has
            // written by then.
            CypressDvaAdapterDocuments adapter = new CypressDvaAdapterDocuments();
            adapter.Connect(Locator.DocuVaultName, Locator.ServerName);
            try { return adapter.GetIndexes(new CypressDocId { Id = docId }); }
            finally { adapter.Disconnect(); }
        }

        [Test]
        public void ARouteMailsItsPeopleAndMovesTheDocumentInTheVault()
        {
            // Settings and the static mediator are reset so Instance() reads fresh settings and
            // only the operators added here exist.
            TestRoot.ResetSettings();
            ConfigurationMediator.ClearStaticInstance();
            ConfigurationMediator settings = ConfigurationMediator.Instance();
            foreach (Guid id in new[] { ann, bob })
            {
                string name = id == ann ? "Ann" : "Bob";
                DMOperator oper = new DMOperator(name.ToLowerInvariant(), "SITE", id.ToString(), name);
                oper.Name = name;
                oper.EmailAddress = name.ToLowerInvariant() + "@example.test";
                settings.OperatorList.Add(oper);
            }
            EmailSettings mail = settings.EmailSettings;
            mail.SMTPServer = "127.0.0.1";
            // The mail settings point at the local listener and are saved before any routing call.
            mail.Port = ((IPEndPoint)smtp.LocalEndpoint).Port;
            mail.SenderEmail = "dm@example.test";
            mail.SMTPAccountName = "dm";
            mail.SMTPAccountPassword = "secret";
            settings.Save();

            CypressDvaAdapterRecipients book = new CypressDvaAdapterRecipients();
            book.Connect(Locator.DocuVaultName, Locator.ServerName);
            CypressRecipient recipient = new CypressRecipient();
            recipient.Name = "Ann";
            CypressInbox inbox = new CypressInbox();
            inbox.Name = "Action required";
            recipient.Inboxes.Add(inbox.Name, inbox);
            // The recipient and its inbox must exist in the vault for SendToRecipient to place the
            // document there.
            book.AddRecipientToDV(recipient);
            string file = Path.Combine(TestRoot.Root, "invoice.pdf");
            File.WriteAllText(file, "%PDF");
            // The document is captured over the book's connection before it is closed.
            int docId = book.Dva.CaptureFile(file, "bob", "Invoice", -1, 1);
            book.Disconnect();

            // RouteDocumentCodeActivity: the tracking the workflow prepares, then DocumentRouted.
            Guid trackingId = Guid.NewGuid();
            DateTime due = DateTime.Today.AddDays(3);
            RoutingTracking route = new RoutingTracking
            {
                RoutingTrackingId = trackingId, RoutingSettingName = "AP approval", DocumentTitle = "Invoice 4711", DocumentId = docId.ToString(),
                DocumentSource = "DM", DueOn = due, ExpiresOn = due.AddDays(7), WorkflowType = RoutingTrackingConstants.WorkflowType.Sequential,
                WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.InProgress, DocumentStatus = RoutingTrackingConstants.DocumentStatus.Routed,
                SenderId = bob, SenderName = "Bob", FinalOwnerId = bob, FinalOwnerName = "Bob", RoutedOn = DateTime.Now,
                Actions = new List<RoutingTrackingActions> { new RoutingTrackingActions { ActorId = ann, ActorName = "Ann", RoutingTrackingActionsId = Guid.NewGuid(), RoutingTrackingId = trackingId } }
            };
            // DocumentRouted writes the workflow status, tracking id, sender name and first
            // recipient id to the document's indexes.
            RoutingSupportService.DocumentRouted(route);
            DMIndexesCollection idxs = Indexes(docId);
            Assert.AreEqual("In Progress", idxs.GetSingleValue(DMIndexNames.IndexWorkflowStatus));
            Assert.AreEqual(trackingId.ToString(), idxs.GetSingleValue(DMIndexNames.IndexRouteTrackingId));
            Assert.AreEqual("Bob", idxs.GetSingleValue(DMIndexNames.IndexWorkflowSender));
            Assert.AreEqual(ann.ToString(), idxs.GetSingleValue(DMIndexNames.IndexWorkflowRecipientId));

            // SendToRecipientCodeActivity (sequential): the first recipient is sent the document.
            RoutingSupportService.SendToRecipient(new List<RoutingTrackingActions> { new RoutingTrackingActions { ActorId = ann, ActorName = "Ann",
                ActionTaken = "", ActionTakenOn = DateTime.MinValue, ReceivedOn = DateTime.Now, RoutingTrackingId = trackingId, Comments = "", RoutingTrackingActionsId = Guid.NewGuid() } });
            // The recipient's mail may carry a base64 body, so its text is decoded before the
            // title is looked for.
            StringAssert.Contains("Invoice 4711", Decoded(MailTo("ann@example.test", "Response to route task")));
            object inInbox;
            Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB(Locator.DocuVaultName + "@127.0.0.1");
            dva.GetInboxDocuments("Ann", "Action required", out inInbox);
            CollectionAssert.AreEqual(new object[] { docId }, (Array)inInbox);
            // The recipient's id is now recorded as the one who still has to respond.
            Assert.AreEqual(ann.ToString(), Indexes(docId).GetSingleValue(DMIndexNames.IndexWorkflowNeedToRespondRecipientId));

            // The due alert timer, then a date override.
            RoutingSupportService.SendAlert(new List<Guid> { bob, ann }, "Due alert", "Document due on " + due + ": Invoice 4711",
                "The document 'Invoice 4711' is due soon.", "Invoice 4711", trackingId, "DM", true);
            // The alert goes to both operators; only the sender's copy is checked.
            MailTo("bob@example.test", "is due soon");
            RoutingSupportService.HandleDateOverride(trackingId, due.AddDays(1), DateTime.MinValue, due.AddDays(9), DateTime.MinValue);
            // The new due date, one day after the first, is stored in the index as an OLE
            // Automation date number.
            Assert.AreEqual(due.AddDays(1).ToOADate(), Indexes(docId).GetSingleValue(DMIndexNames.IndexDueDate));

            // Ann approves (HandleResponse), and the workflow completes.
            RoutingSupportService.HandleActionTaken(new RoutingTrackingActions { ActorId = ann, ActorName = "Ann", ActionTaken = "Approve", ActionTakenOn = DateTime.Now,
                Comments = "fine", RoutingTrackingId = trackingId, RoutingTrackingActionsId = Guid.NewGuid() }, new List<Guid>());
            idxs = Indexes(docId);
            // The approval clears the need-to-respond index and sets the approval date.
            Assert.IsNull(idxs.GetSingleValue(DMIndexNames.IndexWorkflowNeedToRespondRecipientId));
            Assert.IsNotNull(idxs.GetSingleValue(DMIndexNames.IndexDMDateApproved));
            RoutingSupportService.HandleWorkflowCompleted(trackingId, false, false, false);

            // Completion mails the sender a summary naming the action taken. It also marks the
            // stored tracking and the indexes Completed and Approved and sets an end date.
            StringAssert.Contains("Action Taken: Approved", Decoded(MailTo("bob@example.test", "Workflow finished")));
            RoutingTracking stored = RouteTrackingPersistence.RetrieveRouteTracking(trackingId);
            Assert.AreEqual("Completed", stored.WorkflowStatus);
            Assert.AreEqual("Approved", stored.DocumentStatus);
            idxs = Indexes(docId);
            Assert.AreEqual("Completed", idxs.GetSingleValue(DMIndexNames.IndexWorkflowStatus));
            Assert.AreEqual("Approved", idxs.GetSingleValue(DMIndexNames.IndexDocumentStatus));
            Assert.IsNotNull(idxs.GetSingleValue(DMIndexNames.IndexWorkflowEndDate));
        }

        [Test]
        public void RoutingADocumentGoneFromTheVaultDoesNotThrowToTheWorkflow()
        {
            // An id no test captured, so the document is missing from the vault.
            RoutingTracking route = new RoutingTracking { RoutingTrackingId = Guid.NewGuid(), DocumentTitle = "Gone", DocumentId = "987654", DocumentSource = "DM",
                RoutedOn = DateTime.Now, Actions = new List<RoutingTrackingActions>() };
            Assert.DoesNotThrow(() => RoutingSupportService.DocumentRouted(route));
        }

        [Test]
        public void TheRoutingLogWritesAnEntryThatReadsBack()
        {
            // The message holds angle brackets to check that the XML log stores it and reads it
            // back exactly. The task is recorded as RulesBasedRouting, and the exception's text
            // goes into the details.
            Logger.Warn("Route 7 <could not> be stored", new InvalidOperationException("store down"));

            System.Xml.XmlDocument log = new System.Xml.XmlDocument();
            log.Load(new VelraZo.DMItemLists.DMLog().LogFile);
            System.Xml.XmlNode entry = log.SelectSingleNode("/DMEventLog/Events/Event[Field[@Name='LogMessage']/@Value='Route 7 <could not> be stored']");
            Assert.IsNotNull(entry, log.OuterXml);
            Assert.AreEqual("Warning", entry.Attributes["Type"].Value);
            Assert.AreEqual("RulesBasedRouting", entry.SelectSingleNode("Field[@Name='LogTask']/@Value").Value);
            StringAssert.Contains("store down", entry.SelectSingleNode("Field[@Name='LogDetails']/@Value").Value);
        }
    }
}
