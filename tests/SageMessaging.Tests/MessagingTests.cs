/*
 * Tests build message boards from a routing catalog file, from a catalog folder and from a
 * DES-encrypted catalog folder, then send a ping through each. Other tests round-trip responses
 * through their XML, check the file the writer target produces, and call a separately launched
 * remote target service. One-time setup points DM_DATA_ROOT at a per-process temp folder and
 * copies the RemoteTargetService catalog into it. The remote test hands the same root to its child
 * process, and teardown deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using NUnit.Framework;
using Sage.LinkedSourceCodeFiles;
using Sage.Messaging;
using Sage.Xml;

namespace SageMessaging.Tests
{
    /// <summary>
    /// Every test shares one data root, which is published through a process-wide environment
    /// variable, so the tests run one at a time.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class MessagingTests
    {
        /// <summary>
        /// The folder holding the test assembly and the files copied beside it: Data/Catalogs,
        /// RoutingCatalogs and RemoteTargetService.exe.
        /// </summary>
        private static readonly string TestDir = TestContext.CurrentContext.TestDirectory;
        private string _root;

        [OneTimeSetUp]
        public void CreateDataRoot()
        {
            // The process id keeps separate test processes apart. If a folder left by an earlier
            // run with the same id still holds the catalog, the File.Copy below throws, because it
            // does not overwrite.
            _root = Path.Combine(Path.GetTempPath(), "SageMessagingTests_" + Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            string rtsCatalogs = Path.Combine(_root, "SharedConfig", "Messaging", "Version 3.0", "RoutingCatalogs", "RemoteTargetService");
            Directory.CreateDirectory(rtsCatalogs);
            File.Copy(Path.Combine(TestDir, "RoutingCatalogs", "RemoteTargetService", "RemoteTargetService.xml"),
                      Path.Combine(rtsCatalogs, "RemoteTargetService.xml"));
        }

        [OneTimeTearDown]
        public void DeleteDataRoot()
        {
            // This recursive delete also removes the Encrypted folder made by the first test.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// With the default empty name, Path.Combine yields the Catalogs folder itself, which is
        /// used as a folder argument.
        /// </summary>
        private static string Catalogs(string file = "")
        {
            return Path.Combine(TestDir, "Data", "Catalogs", file);
        }

        /// <summary>
        /// Parses the response XML and asserts the success count, passing the raw XML as the
        /// failure text. It also asserts that the success from target "Ping" returned ping =
        /// "alive".
        /// </summary>
        private static IMessageResponses Pings(string responses, int count)
        {
            MessageResponseCollection read = new MessageResponseCollection(responses);
            Assert.AreEqual(count, read.SuccessCount, responses);
            Assert.AreEqual("alive", read.Successes.Find("Ping").ReturnParams.Find("ping").Value);
            return read;
        }

        /// <summary>
        /// Receives a posted message's response. Response is stored before the event is set, so a
        /// thread returning from WaitOne reads the finished value.
        /// </summary>
        private class Sink : IPostMessageReturn
        {
            internal readonly ManualResetEvent Done = new ManualResetEvent(false);
            internal string Response;

            public string MessageResponse
            {
                set { Response = value; Done.Set(); }
            }
        }

        [Test]
        public void BoardsFromCatalogFileFolderAndEncryptedFolderRouteToTheirTargets()
        {
            string ping = new MessageTypeDescriptor("RemoteTargetServicePing").Xml;
            // The single catalog file yields exactly one successful response.
            Pings(MessageBoardFactory.CreateMessageBoardFromCatalogFile(Catalogs("Ping.xml")).SendMessage(ping, null), 1);

            IMessageBoard folderBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFolder(Catalogs());
            // The folder board combines every catalog in the folder and yields two successes here,
            // so it is kept for the post and unrouted checks below.
            Pings(folderBoard.SendMessage(ping, null), 2);

            // DES takes an 8-byte key. The same key and CryptoConstants.IV must be passed to the
            // board so it can decrypt the .cat file back into Ping.xml.
            byte[] key = { 11, 22, 33, 44, 55, 66, 77, 88 };
            string encrypted = Path.Combine(_root, "Encrypted");
            Directory.CreateDirectory(encrypted);
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(key, CryptoConstants.IV))
            {
                byte[] plain = File.ReadAllBytes(Catalogs("Ping.xml"));
                File.WriteAllBytes(Path.Combine(encrypted, "Ping.cat"), encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
            // The "*.cat" pattern restricts the board to the encrypted file, so it answers like
            // the plain catalog file did.
            Pings(MessageBoardFactory.CreateMessageBoardFromCatalogFolder(encrypted, "*.cat", key).SendMessage(ping, null), 1);

            Sink sink = new Sink();
            folderBoard.PostMessage(ping, null, sink);
            // Waits at most ten seconds for the callback. A false result means the posted message
            // never answered.
            Assert.IsTrue(sink.Done.WaitOne(10000));
            Pings(sink.Response, 2);

            MessageTypeDescriptor unrouted = new MessageTypeDescriptor("NoCatalogRoutesThis");
            // With no route and MustHaveTarget unset, sending returns an empty collection instead
            // of throwing.
            Assert.AreEqual(0, new MessageResponseCollection(folderBoard.SendMessage(unrouted.Xml, null)).Count);
            // The same message with MustHaveTarget set throws, and the exception text names the
            // message id.
            unrouted.MustHaveTarget = true;
            StringAssert.Contains("NoCatalogRoutesThis",
                Assert.Throws<MessageTargetInvokeException>(() => folderBoard.SendMessage(unrouted.Xml, null)).Message);
        }

        [Test]
        public void ATargetThatCannotBeCreatedAnswersWithItsErrorAndBadCatalogEntriesAreRefused()
        {
            // The target names a type that cannot be created. The board still builds, and sending
            // reports an error response under the target id that mentions the type name.
            IRoutingCatalogMessages messages = new RoutingCatalogMessages("<RoutingCatalog><Message MessageId='M'>"
                + "<Target TargetId='Missing' QualifiedTypeName='No.Such.Type' Assembly='SageMessaging' /></Message></RoutingCatalog>");
            MessageResponseCollection responses = new MessageResponseCollection(MessageBoardFactory
                .CreateMessageBoardFromRoutingCatalogMessages(messages).SendMessage(new MessageTypeDescriptor("M").Xml, null));
            StringAssert.Contains("No.Such.Type", responses.Errors.Find("Missing").Message);

            // This fragment lacks the RoutingCatalog root and adds a Location attribute, and
            // parsing it throws.
            Assert.Throws<RoutingCatalogParseException>(() => new RoutingCatalogMessages(
                "<Message MessageId='M'><Target TargetId='T' QualifiedTypeName='X' Assembly='Y' Location='elsewhere' /></Message>"));
        }

        [Test]
        public void ResponsesRoundTripThroughTheirXml()
        {
            SuccessResponse saved = new SuccessResponse("Saver");
            saved.ReturnParams.Add(new ReturnParam("Count", "3", "xsd:int"));
            // The angle brackets in the exception text exercise escaping, and the nested Reader
            // error checks that child errors survive the round trip.
            ErrorResponse failed = new ErrorResponse("Loader", new InvalidOperationException("disk <full>"));
            failed.Add(new ErrorResponse("Reader", new IOException("locked")));
            MessageResponseCollection sent = new MessageResponseCollection();
            sent.Add(saved);
            sent.Add(failed);

            MessageResponseCollection read = new MessageResponseCollection(sent.Xml);
            Assert.AreEqual(2, read.Count);
            // The cast to IMessageResponses selects its Find, which returns a general response.
            // That response is then cast to ISuccessResponse to read its return params.
            Assert.AreEqual("3", ((ISuccessResponse)((IMessageResponses)read).Find("Saver")).ReturnParams.Find("Count").Value);
            IErrorResponse error = read.Errors.Find("Loader");
            // The message comes back escaped, and UnEscape restores the original text.
            Assert.AreEqual("disk <full>", XmlStringEscape.UnEscape(error.Message));
            Assert.AreEqual("Reader", error.Errors.Item(0).TargetId);
            string thrown = Assert.Throws<MessageResponseErrorException>(read.ThrowExceptionIfErrorExists).Message;
            StringAssert.Contains("Target Id: Loader has message: disk <full>", thrown);
            // The exception text carries the unescaped message and no unfilled format placeholder.
            StringAssert.DoesNotContain("{0}", thrown);
        }

        [Test]
        public void XmlMessageWriterTargetWritesTheMessageFile()
        {
            // Existing files are snapshotted, so that Single below picks out the one file this
            // call writes and fails if there are none or several.
            string[] earlier = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*WriterJob_*.xml");
            MessageTypeDescriptor mtd = new MessageTypeDescriptor("WriterJob");
            mtd["Order"] = "42";
            // The argument contains & and < > to check that it is escaped in the written file and
            // restored when that file is read.
            string response = new XmlMessageWriterTarget().ReceiveMessage(mtd.Xml, "Tom & <Jerry>");
            Assert.IsFalse(MessageResponse.Create("Writer", response).IsError, response);

            string file = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*WriterJob_*.xml").Except(earlier).Single();
            XmlDocument written = new XmlDocument();
            written.LoadXml(File.ReadAllText(file));
            File.Delete(file);
            Assert.AreEqual("42", written.SelectSingleNode("/Message/MessageTypeDescriptor/@Order").Value);
            Assert.AreEqual("Tom & <Jerry>", written.SelectSingleNode("/Message/Argument[@SourceType='string']").InnerText);
        }

        [Test]
        public void RemoteTargetServiceReachesACachedTargetAndAnswersPing()
        {
            // The service runs under mono as a child process. Its DM_DATA_ROOT is the test root so
            // it finds the copied catalog, and MONO_IOMAP=all lets Mono resolve paths
            // case-insensitively.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(TestDir, "RemoteTargetService.exe") + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["DM_DATA_ROOT"] = _root;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process host = Process.Start(start))
            {
                try
                {
                    // Blocks until the host writes its first line, which must contain "listening"
                    // before a client connects. This would hang if the host wrote nothing.
                    StringAssert.Contains("listening", host.StandardOutput.ReadLine());
                    RemoteTargetServiceClientProxy rts = new RemoteTargetServiceClientProxy(Sage.Remoting.ChannelRegistrar.LoopbackAddress);
                    MessageTargetDelegator echo = new MessageTargetDelegator();
                    // The handler echoes the string argument back as an "echo" return parameter.
                    echo.AddDelegate(new MessageWithReturnHandler(delegate(string mtd, object arg)
                    {
                        SuccessResponse reply = new SuccessResponse();
                        reply.ReturnParams.Add(new ReturnParam("echo", (string)arg, "xsd:string"));
                        return reply.Xml;
                    }));
                    // Registered under "Echo", so messages of type "Echo" reach this in-process
                    // delegator through the remote cache.
                    rts.RemoteTargetCache.AddRunningTarget("Echo", echo);

                    IMessageResponses echoed = new MessageResponseCollection(
                        rts.RemoteMessageChannel.SendMessage(new MessageTypeDescriptor("Echo").Xml, "hi"));
                    Assert.AreEqual(1, echoed.SuccessCount, echoed.Xml);
                    Assert.AreEqual("hi", ((ISuccessResponse)echoed.Item(0)).ReturnParams.Find("echo").Value);

                    MessageResponseCollection pinged = new MessageResponseCollection(
                        rts.RemoteMessageChannel.SendMessage(new MessageTypeDescriptor("RemoteTargetServicePing").Xml, null));
                    Assert.AreEqual("alive", pinged.Successes.Find("RemoteTargetServicePing").ReturnParams.Find("ping").Value);
                }
                finally
                {
                    // Killing the host in finally keeps a failed assertion from leaving the
                    // service running.
                    host.Kill();
                }
            }
        }
    }
}
