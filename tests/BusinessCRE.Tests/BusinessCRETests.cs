/*
 * Checks the system stored procedures, the aggregates, Distinct, the formatter, the custom-list
 * and section saves, and the formatting service, against a per-process data root in the temp
 * folder. One-time setup sets DM_DATA_ROOT, copies System data, DbCommands and the
 * stored-procedure library into it, and writes a SupportedProxies file that registers
 * EventBoardSupport as the provider of the "EVENT" board. Before each test the Company folder is
 * recopied and EventBoardSupport is reset, so saves and posted messages from one test do not reach
 * the next. The fixture is non-parallel because the environment variable, the folders and the
 * EventBoardSupport statics are shared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using Sage.Business.CRE;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Formatting;
using Sage.LiveCode.CodeSpace;
using Sage.Messaging;
using VelraZo.DMData;
using VelraZo.DMServiceManager;

namespace BusinessCRE.Tests
{
    /// <summary>Gives the "EVENT" board, while Available, an inner board that records what is posted.</summary>
    public class EventBoardSupport : ISupportMessageBoardProxy
    {
        /// <summary>
        /// When false, CanParseName refuses every name, so saves run without an event board; each
        /// test starts with it true.
        /// </summary>
        public static bool Available = true;
        /// <summary>
        /// Message ids of everything posted to the board, in order; cleared before each test.
        /// </summary>
        public static readonly List<string> Posted = new List<string>();

        public bool CanParseName(string namedMsgBoard, out IMessageBoardProxy mbProxy)
        {
            // Only the exact name "EVENT" gets a proxy, each time wrapping a new recording board.
            mbProxy = Available && namedMsgBoard == "EVENT" ? new MessageBoardProxy(namedMsgBoard, new RecordingBoard()) : null;
            return mbProxy != null;
        }

        private class RecordingBoard : IMessageBoard
        {
            /// <summary>
            /// Sending is refused; tests only expect posts.
            /// </summary>
            public string SendMessage(string xmlMsgTypeDescriptor, object argument) { throw new NotSupportedException(); }
            /// <summary>
            /// Only the message id is recorded; the argument and the sink are ignored.
            /// </summary>
            public void PostMessage(string xmlMsgTypeDescriptor, object argument, IPostMessageReturn sink) { Posted.Add(new MessageTypeDescriptorReader(xmlMsgTypeDescriptor).MessageId); }
            public IRoutingCatalog RoutingCatalog { get; set; }
            public IRoutingCatalogPersist RoutingCatalogPersist { get { return null; } }
            public ITargetCache TargetCache { get { return null; } }
            public IRemoteServerInfo RemoteServerInfo { get { return null; } }
        }
    }

    [TestFixture, NonParallelizable]
    public class BusinessCRETests
    {
        private static readonly string Here = TestContext.CurrentContext.TestDirectory;
        private string _root, _company;

        [OneTimeSetUp]
        public void MakeDataRoot()
        {
            // The process id keeps concurrent runs in separate folders.
            _root = Path.Combine(Path.GetTempPath(), "BusinessCRETests_" + System.Diagnostics.Process.GetCurrentProcess().Id);
            // Set before any LibraryManager location below is used.
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            _company = Path.Combine(_root, "Company");
            Copy(Path.Combine(Here, "Data", "System"), Path.Combine(_root, "System"));
            Copy(Path.Combine(Here, "DbCommands"), Path.Combine(LibraryManager.SharedConfigLocation, "DbCommands"));
            Directory.CreateDirectory(LibraryManager.SharedLibrariesLocation);
            // The library that contains SystemSP is copied under the file name the
            // resolved-procedure test expects.
            File.Copy(typeof(SystemSP).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll"));
            string proxies = Path.Combine(LibraryManager.SharedConfigLocation, "Messaging", "Version 3.0", "SupportedProxies");
            Directory.CreateDirectory(proxies);
            // Registers EventBoardSupport by assembly name, full type name and the test folder as
            // codebase.
            File.WriteAllText(Path.Combine(proxies, "Event.xml"), "<SupportedProxies><SupportedProxy Assembly=\"BusinessCRE.Tests\" Type=\""
                + typeof(EventBoardSupport).FullName + "\" Codebase=\"" + Here + "\"/></SupportedProxies>");
        }

        [SetUp]
        public void FreshCompany()
        {
            // Replaces the company data with a clean copy so that earlier saves are gone.
            if (Directory.Exists(_company)) Directory.Delete(_company, true);
            Copy(Path.Combine(Here, "Data", "Company"), _company);
            EventBoardSupport.Available = true;
            EventBoardSupport.Posted.Clear();
        }

        [OneTimeTearDown]
        public void DeleteDataRoot()
        {
            Directory.Delete(_root, true);
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            // Copies only the top-level files; subfolders are not copied.
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }

        private FormatReaderWriter Reader()
        {
            return new FormatReaderWriter(new ConnectionManager(_company, "", ""), false);
        }

        private FormatterImpl Formatter()
        {
            ConnectionManager manager = new ConnectionManager(_company, "", "");
            // The formatter and its reader share one ConnectionManager.
            return new FormatterImpl(manager, new FormatReaderWriter(manager, false));
        }

        /// <summary>
        /// Returns a DataSet holding one table "T" with a single column "N" of the given type and
        /// one row per value.
        /// </summary>
        private static DataSet Numbers(Type type, params object[] values)
        {
            DataSet set = new DataSet();
            DataTable table = set.Tables.Add("T");
            table.Columns.Add("N", type);
            foreach (object value in values) table.Rows.Add(value);
            return set;
        }

        [Test]
        public void SystemProceduresReadTheSystemTablesThroughTheBridge()
        {
            IDataBridge bridge = new FileDataBridge(Path.Combine(_root, "System"));
            int count;
            DataSet fields = SystemSP.spFields(bridge, out count);
            // The System data holds 3 fields; field 9 is described as "Account".
            Assert.AreEqual(3, count);
            Assert.AreEqual("Account", fields.Tables["FLD_TS_FIELDS"].Select("FIELD_CODE = 9")[0]["DESCRIPTION"]);
            DataSet lists = SystemSP.spCustomLists(bridge, out count);
            Assert.AreEqual(new object[] { 40, 2, "Closed", false }, lists.Tables[0].Select("LIST_INDEX = 2")[0].ItemArray);
            // A null bridge must raise StoredProcedureException rather than a null reference.
            Assert.Throws<StoredProcedureException>(() => SystemSP.spFields(null, out count));
        }

        [Test]
        public void AggregatesReplaceTheTablesWithTheirResult()
        {
            // Each aggregate runs on 3, 5 and 10 and must leave exactly one table, whose first
            // cell is returned.
            Func<Action<DataSet>, object> run = aggregate =>
            {
                DataSet set = Numbers(typeof(int), 3, 5, 10);
                aggregate(set);
                Assert.AreEqual(1, set.Tables.Count);
                return set.Tables[0].Rows[0][0];
            };
            // AVG and SUM return doubles, (3+5+10)/3 = 6.0 and 18.0, while MIN and MAX keep the
            // column's int type.
            Assert.AreEqual(6.0, run(s => Aggregates.AVG(s, "N")));
            Assert.AreEqual(18.0, run(s => Aggregates.SUM(s, "N")));
            Assert.AreEqual(3, run(s => Aggregates.COUNT(s)));
            Assert.AreEqual(3, run(s => Aggregates.MIN(s, "N")));
            Assert.AreEqual(10, run(s => Aggregates.MAX(s, "N")));
        }

        [Test]
        public void AggregatesOfADecimalColumnSkipItsNullCells()
        {
            Func<Action<DataSet>, object> run = aggregate =>
            {
                // The null cell is skipped: SUM is 10.0 and AVG is 10/2 = 5.0, not 10/3.
                DataSet set = Numbers(typeof(decimal), 2.5m, DBNull.Value, 7.5m);
                aggregate(set);
                return set.Tables[0].Rows[0][0];
            };
            Assert.AreEqual(10.0, run(s => Aggregates.SUM(s, "N")));
            Assert.AreEqual(5.0, run(s => Aggregates.AVG(s, "N")));
            Assert.AreEqual(2.5m, run(s => Aggregates.MIN(s, "N")));
            Assert.AreEqual(7.5m, run(s => Aggregates.MAX(s, "N")));
        }

        [Test]
        public void SumOfACharColumnIsZeroNotACastError()
        {
            DataSet set = Numbers(typeof(char), 'a', 'b');
            Aggregates.SUM(set, "N");
            // A char column sums to 0.0, stored in the SUM_RESULTS column.
            Assert.AreEqual(0.0, set.Tables[0].Rows[0]["SUM_RESULTS"]);
        }

        [Test]
        public void DistinctDropsRepeatedRows()
        {
            DataSet result = Distinct.ApplyDistinct(Numbers(typeof(int), 3, 5, 3, 5, 7));
            // Order is not checked: 3, 5, 3, 5, 7 reduces to the set 3, 5, 7.
            CollectionAssert.AreEquivalent(new[] { 3, 5, 7 }, Array.ConvertAll(result.Tables[0].Select(), r => (int)r["N"]));
        }

        [Test]
        public void DistinctKeepsANullApartFromAnEmptyString()
        {
            DataSet result = Distinct.ApplyDistinct(Numbers(typeof(string), DBNull.Value, "", ""));
            // DBNull and "" count as different values, so three rows become two.
            Assert.AreEqual(2, result.Tables[0].Rows.Count);
        }

        [Test]
        public void ResolvedSystemProcedureRunsFromTheSharedLibrary()
        {
            // The resolver answers "library path;type;method", split here on semicolons; the
            // method part is trimmed before lookup.
            string call = StoredProcsNameResolver.SystemName("spCustomLists");
            string[] parts = call.Split(';');
            Assert.AreEqual(Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll"), parts[0]);
            MethodInfo procedure = Assembly.LoadFile(parts[0]).GetType(parts[1]).GetMethod(parts[2].Trim());
            object[] args = { new FileDataBridge(Path.Combine(_root, "System")), null };
            DataSet result = (DataSet)procedure.Invoke(null, args);
            // The out parameter comes back through args[1] as the row count, 2.
            Assert.AreEqual(2, args[1]);
            Assert.AreEqual("FLD_TS_CUSTOM_LISTS", result.Tables[0].TableName);
        }

        [Test]
        public void ChoiceFieldsTakeTheListSpelling()
        {
            FormatterImpl formatter = Formatter();
            // "closed " matches the list entry despite case and the trailing space, and the list's
            // spelling is returned.
            Assert.AreEqual("Closed", formatter.FormatText("ACCOUNTS", "STATUS", "closed "));
            Assert.AreEqual("Hold", formatter.FormatText("ACCOUNTS", "KIND", "HOLD"));
            Assert.AreEqual("Pending", formatter.FormatText("ACCOUNTS", "KIND", "Pending"));
        }

        [Test]
        public void AccountsAreFormattedBySections()
        {
            FormatterImpl formatter = Formatter();
            // Digits are grouped into the field's sections, 1020 and 300, and unformatting removes
            // the separator; 14 digits do not fit and raise DataException.
            Assert.AreEqual("1020-300", formatter.FormatText("ACCOUNTS", "ACCOUNT", " 1020300"));
            Assert.AreEqual("1020300", formatter.UnformatText("ACCOUNTS", "ACCOUNT", "1020-300"));
            Assert.Throws<DataException>(() => formatter.FormatText("ACCOUNTS", "ACCOUNT", "12345678901234"));
        }

        [Test]
        public void PhoneNumbersAreFormattedWhateverTheSeparators()
        {
            FormatterImpl formatter = Formatter();
            // Ten digits give the area-code form, seven give the short form, and five are returned
            // as they are.
            Assert.AreEqual("(555)123-4567", formatter.FormatText("ACCOUNTS", "PHONE", "555 123 4567"));
            Assert.AreEqual("555-1234", formatter.FormatText("ACCOUNTS", "PHONE", "555.1234"));
            Assert.AreEqual("55512", formatter.FormatText("ACCOUNTS", "PHONE", "55512"));
        }

        [Test]
        public void SavesAreStoredAndAnnouncedOnTheEventBoard()
        {
            FormatReaderWriter reader = Reader();
            DataTable list = reader.CustomListTable(41);
            list.Rows.Add(41, 3, "Closed out", false);
            reader.SaveCustomLists(list);
            DataTable sections = reader.SectionsTable(9, 5);
            sections.Rows[0]["Length"] = 2;
            reader.SaveSections(sections);

            // Each of the two saves posts one CustomDescriptions.Changed message.
            CollectionAssert.AreEqual(new[] { "CustomDescriptions.Changed", "CustomDescriptions.Changed" }, EventBoardSupport.Posted);
            FormatReaderWriter fresh = Reader();
            // A new reader over the same folder sees the saved third list row and the section
            // length 2.
            Assert.AreEqual(3, fresh.CustomListTable(41).Rows.Count);
            Assert.AreEqual(2, fresh.Length(9, 5));
        }

        [Test]
        public void WithoutAnEventBoardTheSaveRefreshesItsOwnCache()
        {
            EventBoardSupport.Available = false;
            FormatReaderWriter reader = Reader();
            DataTable list = reader.CustomListTable(41);
            list.Rows[0].Delete();
            reader.SaveCustomLists(list);
            // With no board to announce the change, the same reader must already show the
            // deletion.
            Assert.AreEqual(1, reader.CustomListTable(41).Rows.Count);
            Assert.IsEmpty(EventBoardSupport.Posted);
        }

        [Test]
        public void FormattingServiceAnswersThroughItsInterface()
        {
            IFormattingService service = new FormattingService(_company, "", "");
            // Braced codes are replaced with descriptions; the raw form gives "Status" where the
            // normal form gives "Statuses".
            Assert.AreEqual("Department Statuses", service.ReplaceDescriptions("{9.4} {40:P}"));
            Assert.AreEqual("Status", service.ReplaceRawDescriptions("{40:P}"));
            Assert.AreEqual(4, service.GetSectionLength(9, 4));
            Assert.AreEqual(0, service.GetCustomLength(40, 0));
            Assert.AreEqual(10, service.GetSectionLength(40, 0));
            Assert.AreEqual(2, service.GetSectionCount("ACCOUNTS", "ACCOUNT"));
            Assert.AreEqual("300", service.GetSection("ACCOUNTS", "ACCOUNT", 5, "1020-300"));
            DataTable list = service.GetCustomListForFieldCode(40);
            // The list for field 40 includes a repeated "Open", which the sanitized list drops,
            // giving 2 rows.
            Assert.AreEqual(new[] { "Open", "Open", "Closed" }, Array.ConvertAll(list.Select(), r => r["Description"]));
            Assert.AreEqual(2, service.GetSanitizedCustomListForFieldCode(40).Rows.Count);
            Assert.AreEqual(2, service.GetCustomListInformation(list.Rows[2]).Id);

            int field, section;
            ((FormattingService)service).Parse("Length of {9.5}", out field, out section);
            Assert.AreEqual(new[] { 9, 5 }, new[] { field, section });
        }

        [Test]
        public void FormattingServiceRefusesAMissingDataFolder()
        {
            // A company folder that does not exist is refused when the service is constructed.
            Assert.Throws<DirectoryNotFoundException>(() => new FormattingService(Path.Combine(_root, "NoCompany"), "", ""));
        }
    }
}
