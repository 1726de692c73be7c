/*
 * Exercises the rule agents, the formula agent, the time converters, the notes and attachments
 * services and the list-provider lookup against a throwaway data root. A one-time setup points the
 * data-root variable at a fresh temp folder, copies the shared library and the shipped metadata
 * into it, and writes the Components, AgentParameters, Operations and Entities tables that name
 * the Rules and ProviderFactory classes declared here. Each test then builds its own TaskSession
 * holding a one-row Orders table as the entity table, activates agents on it and checks the
 * resulting column values, exceptions and counters. The Rules counters are static and never reset,
 * so tests compare against a snapshot or a lower bound rather than an exact count.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using NUnit.Framework;
using Sage.AOF;
using Sage.AOF.Client.ListProviderFactory;
using Sage.Business.AOF;
using Sage.Business.AOF.Services;
using Sage.Configuration;
using Sage.Data.AOF;
using Sage.Data.MetaData;
using Sage.Messaging;

namespace BusinessAOF.Tests
{
    // The test's own rule component; registered as "Rules" in the Components table.
    public class Rules : IPrefillColumns, IReadOnlyColumnCheck, IValidValueColumnCheck, IValidate, IMessageTargetWithReturn
    {
        /// <summary>
        /// Static, so the value is visible whichever Rules instance is called; the first test
        /// checks that it is the very exception thrown by the failed assignment.
        /// </summary>
        public static object Validation;
        /// <summary>
        /// Counts ValidateRow calls across every test in the run.
        /// </summary>
        public static int RowsValidated;
        /// <summary>
        /// Total becomes twice Qty, so Qty 4 gives 8; the int cast throws when Qty is DBNull, which
        /// the prefill-retry test relies on.
        /// </summary>
        public void Prefill(TaskSession ts, DataRow row, DataColumn column) { row["Total"] = (int)row["Qty"] * 2; }
        public bool IsColumnReadOnly(TaskSession ts, DataColumn column) { return false; }
        /// <summary>
        /// A row becomes read-only once its Status is "Closed".
        /// </summary>
        public bool IsReadOnly(TaskSession ts, DataRow row, DataColumn column) { return (string)row["Status"] == "Closed"; }
        /// <summary>
        /// Only the exact string "Bad" is rejected.
        /// </summary>
        public bool ValidValue(TaskSession ts, DataRow row, DataColumn column, object value) { return (string)value != "Bad"; }
        /// <summary>
        /// The ArgumentException is expected to reach the code that assigned the cell.
        /// </summary>
        public void ValidateColumn(TaskSession ts, DataRow row, DataColumn column, object value) { if ((int)value < 0) throw new ArgumentException("negative"); }
        public void ValidateRow(TaskSession ts, DataRow row) { RowsValidated++; }
        /// <summary>
        /// Records the message argument and answers with a success response.
        /// </summary>
        public string ReceiveMessage(string xml, object argument) { Validation = argument; return new SuccessResponse().Xml; }
    }

    public class Provider : IListProvider { public string View; public int Section; }

    public class ProviderFactory : IListProviderFactory
    {
        /// <summary>
        /// Passes the view name and section number through, so the test can check what the service
        /// handed to the factory.
        /// </summary>
        public object Create(IListProviderFactoryParams p) { return new Provider { View = p.ViewName, Section = p.SectionNumber }; }
    }

    [TestFixture]
    public class BusinessAOFTests
    {
        /// <summary>
        /// Category id written into the EntityExtension row by the list-provider test.
        /// </summary>
        static readonly Guid ListCategory = new Guid("5b79b09f-5e43-49b6-bdfc-40e4639cb1bc");

        // Writes a table (column types from the first row's values) to <data root>/<folder>/<name>.xml.
        static void Write(string folder, string name, string columns, params object[] values)
        {
            string file = Path.Combine(LibraryManager.DataRoot, folder, name + ".xml");
            DataSet shipped = new DataSet();
            // An existing MetaData file, such as a shipped copy, is read first so new rows are
            // appended to its schema and rows. EntityData files are rebuilt every time, so writing
            // VendorNotes twice replaces the first content.
            if (folder == "MetaData" && File.Exists(file)) shipped.ReadXml(file);
            DataTable table = shipped.Tables.Count > 0 ? shipped.Tables[0] : new DataTable(name);
            string[] names = columns.Split(',');
            // Columns are added only to a table that has fewer than the named count, with types
            // taken from the first row's values: AttachmentId 1 gives an int column. The first row
            // therefore cannot hold a null.
            for (int i = 0; i < names.Length && table.Columns.Count < names.Length; i++) table.Columns.Add(names[i], values[i].GetType());
            // Values are flat, one row after another, so their count must be a multiple of the
            // column count; the AgentParameters call passes 30 values for 3 columns, giving 10
            // rows.
            for (int i = 0; i < values.Length; i += names.Length) table.Rows.Add(values.Skip(i).Take(names.Length).ToArray());
            // Entity tables are keyed on their first column, which is VendorId or AttachmentId.
            if (folder == "EntityData") table.PrimaryKey = new[] { table.Columns[0] };
            // AttachmentId counts up from 1; with the one stored row holding 1, the attachments
            // test expects the added row to receive 2.
            if (name == "VendorAttachments") { table.Columns[0].AutoIncrement = true; table.Columns[0].AutoIncrementSeed = 1; }
            // The schema is written so that column types, the key and the auto-increment setting
            // survive reading the file back.
            table.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// One-row Vendors table keyed on VendorId "V1", matching the V1 rows written to
        /// EntityData.
        /// </summary>
        static DataRow Vendor()
        {
            DataTable vendors = new DataTable("Vendors");
            vendors.Columns.Add("VendorId"); vendors.Columns.Add("Name");
            vendors.PrimaryKey = new[] { vendors.Columns[0] };
            return vendors.Rows.Add("V1", "Acme");
        }

        /// <summary>
        /// Builds a one-row Orders table (Qty 1, Total 0, Status Open, Code A) and stores it in a
        /// new TaskSession under the entity-table key that the agents act on.
        /// </summary>
        static TaskSession Orders(out DataTable orders)
        {
            orders = new DataTable("Orders");
            orders.Columns.Add("Qty", typeof(int)); orders.Columns.Add("Total", typeof(int));
            orders.Columns.Add("Status"); orders.Columns.Add("Code"); orders.Columns.Add("When", typeof(DateTime));
            // Built with Unspecified kind, so ToUniversalTime treats it as local time in the
            // converter test.
            orders.Rows.Add(1, 0, "Open", "A", new DateTime(2020, 1, 1, 12, 0, 0));
            TaskSession session = new TaskSession();
            session.SetValue(EntityRulesAgent.EntityTable, orders);
            return session;
        }

        [OneTimeSetUp]
        public void MetaData()
        {
            // Each run gets a unique folder. This is set before any LibraryManager location is
            // used below.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, Path.Combine(Path.GetTempPath(), "BusinessAOF.Tests." + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(LibraryManager.SharedLibrariesLocation);
            // The library that contains WorkingSet is placed in the shared libraries folder under
            // the name Sage.AOF.dll.
            File.Copy(typeof(WorkingSet).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "Sage.AOF.dll"));
            Directory.CreateDirectory(Path.Combine(LibraryManager.DataRoot, "EntityData"));
            Directory.CreateDirectory(Path.Combine(LibraryManager.DataRoot, "MetaData"));
            // Shipped metadata is copied before the Write calls so that they append to it.
            foreach (string file in Directory.GetFiles(Path.Combine(TestContext.CurrentContext.TestDirectory, "MetaData")))
                File.Copy(file, Path.Combine(LibraryManager.DataRoot, "MetaData", Path.GetFileName(file)));
            const string Tests = "BusinessAOF.Tests";
            // Two components: Rules with an empty ComponentId, and Provider, whose ComponentId is
            // the same value that the list-provider test writes into EntityExtension.
            Write("MetaData", "Components", "Name,Assembly,Type,ComponentId", "Rules", Tests, "BusinessAOF.Tests.Rules", "",
                "Provider", Tests, "BusinessAOF.Tests.ProviderFactory", "d0b7c2a4-9d3e-4c8e-8a51-0f1f3c1e2b77");
            // Two parameters per agent. The rule agents get the Rules component and their columns.
            // FormulaAgent gets two commands: a Qty change sets Total to ten times Qty, and a
            // delete adds the row to the working-set value "Deleted".
            Write("MetaData", "AgentParameters", "AgentName,Name,Value",
                "ColumnPrefillAgent", "ComponentName", "Rules", "ColumnPrefillAgent", "TriggerColumns", "Qty",
                "ColumnReadOnlyAgent", "ComponentName", "Rules", "ColumnReadOnlyAgent", "ColumnNames", "Code",
                "ColumnValidateValuesAgent", "ComponentName", "Rules", "ColumnValidateValuesAgent", "ColumnNames", "Code",
                "ValidationAgent", "ComponentName", "Rules", "ValidationAgent", "ColumnNames", "Qty",
                "FormulaAgent", "CommandList", "On entity.Qty changed, ct.Total=ct.Qty*10",
                "FormulaAgent", "CommandList", "On entity deleted, wsS(Deleted).Add({e.Row})");
            // Maps the two operations to entities of the same names; the Entities row for
            // attachments has an empty updater.
            Write("MetaData", "Operations", "Name,Entity", "VendorNotes", "VendorNotes", "VendorAttachments", "VendorAttachments");
            Write("MetaData", "Entities", "Name,Builder,Updater", "VendorNotes", "PervasiveNoteBuilder", "PervasiveNoteUpdater",
                "VendorAttachments", "SqlAttachmentsBuilder", "");
        }

        [Test]
        public void RuleUnitsFillGuardAndValidateTheEntityTable()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            Rules rules = new Rules();
            // Registers this Rules instance as the local Validator target so that a rejected
            // change reaches ReceiveMessage.
            session.MessageBoard(WorkingSetScope.Local).TargetCache.AddRunningTarget(Constants.Validator, rules);
            foreach (Agent agent in new Agent[] { new ColumnPrefillAgent(), new ColumnReadOnlyAgent(), new ColumnValidateValuesAgent(), new ValidationAgent() })
                agent.Activate(session);
            DataRow row = orders.Rows[0];

            // Only the rule agents are active here, so Total is 2 × 4 = 8 and the formula's ×10
            // does not apply.
            row["Qty"] = 4;
            Assert.AreEqual(8, row["Total"]);
            // -1 fails ValidateColumn and the exception propagates.
            Assert.Throws<ArgumentException>(() => row["Qty"] = -1);
            // ValidValue rejects "Bad", and the agent reports that as a RowColumnException.
            Assert.Throws<RowColumnException>(() => row["Code"] = "Bad");
            row["Status"] = "Closed";
            // Status is now Closed, so IsReadOnly refuses Code; the same exception object must
            // also have been sent to the Validator target.
            RowColumnException e = Assert.Throws<RowColumnException>(() => row["Code"] = "B");
            Assert.AreSame(e, Rules.Validation);
            // Rejected assignments leave the previous values: Qty stays 4 and Code stays A.
            Assert.AreEqual(4, row["Qty"]);
            Assert.AreEqual("A", row["Code"]);
            Assert.Greater(Rules.RowsValidated, 0);
        }

        [Test]
        public void PrefillRunsAgainAfterAFailedPrefill()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            new ColumnPrefillAgent().Activate(session);
            DataRow row = orders.Rows[0];
            // DBNull makes the int cast in Prefill throw; the next valid change must still
            // prefill, so 5 gives 10.
            Assert.Catch(() => row["Qty"] = DBNull.Value);
            row["Qty"] = 5;
            Assert.AreEqual(10, row["Total"]);
        }

        [Test]
        public void ValidationAgentForColumnsOnlyLeavesRowsAlone()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            // A separately named instance with row validation off; changing Code must leave the
            // shared counter at its snapshot.
            new ValidationAgent { InstanceName = "ColumnsOnly", ComponentName = "Rules", ValidateRow = false }.Activate(session);
            int validated = Rules.RowsValidated;
            orders.Rows[0]["Code"] = "B";
            Assert.AreEqual(validated, Rules.RowsValidated);
        }

        [Test]
        public void RuleUnitsNeedATaskSessionAndKnownColumns()
        {
            WorkingSet plain = new WorkingSet();
            plain.SetValue(EntityRulesAgent.EntityTable, new DataTable());
            // A plain WorkingSet is not a TaskSession, so activation fails with an
            // ArgumentException wrapped in the thrown exception.
            Assert.IsInstanceOf<ArgumentException>(Assert.Throws<Exception>(() => new ColumnPrefillAgent().Activate(plain)).InnerException);
            DataTable orders;
            TaskSession session = Orders(out orders);
            // Code is named by ColumnReadOnlyAgent in AgentParameters, so removing the column
            // makes activation fail with a message quoting 'Code'.
            orders.Columns.Remove("Code");
            StringAssert.Contains("'Code'", Assert.Throws<Exception>(() => new ColumnReadOnlyAgent().Activate(session)).InnerException.Message);
        }

        [Test]
        public void TimeConvertorsTurnLocalTimesToUtcAndBack()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            DateTime local = (DateTime)orders.Rows[0]["When"];
            new LocalToUTCTimeConvertor().Activate(session);
            // Converting to UTC and back must restore the original value.
            Assert.AreEqual(local.ToUniversalTime(), orders.Rows[0]["When"]);
            new UTCToLocalTimeConvertor().Activate(session);
            Assert.AreEqual(local, orders.Rows[0]["When"]);
        }

        [Test]
        public void FormulaRulesAreCompiledAndHandleChangesAndDeletes()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            ArrayList deleted = new ArrayList();
            // Stored under "Deleted" so that wsS(Deleted) in the formula's delete command finds
            // this list.
            session.SetValue("Deleted", deleted);
            new FormulaAgent().Activate(session);
            orders.Rows[0]["Qty"] = 3;
            // The formula replaces the prefill rule: Qty 3 gives 3 × 10 = 30.
            Assert.AreEqual(30, orders.Rows[0]["Total"]);
            orders.Rows[0].Delete();
            Assert.AreEqual(1, deleted.Count);
        }

        [Test]
        public void FormulaWithTwoServiceCallsOnOneLineMakesBothCalls()
        {
            DataTable orders;
            TaskSession session = Orders(out orders);
            ArrayList deleted = new ArrayList();
            session.SetValue("Deleted", deleted);
            // Two service calls separated by a semicolon on one line; deleting the row must run
            // both, giving 2 entries.
            new FormulaAgent { InstanceName = "TwoCalls", CommandList = new Collection<string> { "On entity deleted, wsS(Deleted).Add({e.Row}); wsS(Deleted).Add({e.Row})" } }.Activate(session);
            orders.Rows[0].Delete();
            Assert.AreEqual(2, deleted.Count);
        }

        [Test]
        public void NotesAreReadAddedAndSavedThroughTheEntityService()
        {
            // V1's notes are one pipe-separated field, read as two notes.
            Write("EntityData", "VendorNotes", "VendorId,Notes", "V1", "first|second", "V2", "other");
            DataRow vendor = Vendor();
            NotesService service = new NotesService("VendorNotes", EntityServiceFactory.Create(new Session()));
            DataSet notes = service.GetNotes(vendor);
            Assert.AreEqual(2, NotesService.GetNumberOfNotes(notes));

            NotesService.AddNewNote(true, vendor, notes.Tables[0], "third");
            service.UpdateNotes(vendor, notes);
            // After the third note is added and saved, re-reading gives 3.
            Assert.AreEqual(3, NotesService.GetNumberOfNotes(service.GetNotes(vendor)));

            DataSet stale = service.GetNotes(vendor);
            stale.Tables[0].Rows[0]["Notes"] = "changed";
            // The stored notes are rewritten after the stale copy was read, so saving that copy
            // must fail with DataUpdateException.
            Write("EntityData", "VendorNotes", "VendorId,Notes", "V1", "changed elsewhere");
            Assert.Throws<DataUpdateException>(() => service.UpdateNotes(vendor, stale));

            // A changed record gives changed notes.
            DataSet record = new DataSet();
            record.Tables.Add().Columns.Add("Notes");
            record.Tables[0].Rows.Add("first|second").AcceptChanges();
            record.Tables[0].Rows[0]["Notes"] = "first|changed";
            // Only the second segment changed, so the second canonical row is marked Modified.
            DataSet canonical = NotesAndAttachmentsDataSetAdapter.GetCanonicalDataSetFromPervasiveDataSet(record, "Notes");
            Assert.AreEqual(DataRowState.Modified, canonical.Tables[0].Rows[1].RowState);
            // A deleted record gives deleted notes.
            record.Tables[0].AcceptChanges();
            record.Tables[0].Rows[0].Delete();
            // Deleting the record marks the canonical note rows as Deleted, checked on the second.
            canonical = NotesAndAttachmentsDataSetAdapter.GetCanonicalDataSetFromPervasiveDataSet(record, "Notes");
            Assert.AreEqual(DataRowState.Deleted, canonical.Tables[0].Rows[1].RowState);
        }

        [Test]
        public void AttachmentsAreReadWithTheirFileAndAdded()
        {
            string file = Path.Combine(LibraryManager.DataRoot, "scan.pdf");
            File.WriteAllText(file, "pdf");
            Write("EntityData", "VendorAttachments", "AttachmentId,VendorId,Name,Description,Location,Owner,FileModifiedTime",
                1, "V1", "", "old", file, "me", DateTime.MinValue);
            DataRow vendor = Vendor();
            // The session is placed at AppDomain scope because this service is built without one.
            new WorkingSet().SetValue(Constants.Session, new Session(), WorkingSetScope.AppDomain);
            AttachmentsService service = new AttachmentsService("VendorAttachments");
            DataSet attachments = service.GetAttachments(vendor);
            Assert.AreEqual("scan.pdf", attachments.Tables[0].Rows[0]["Name"]);

            AttachmentsService.AddNewAttachment(false, vendor, attachments.Tables[0], "scan.pdf", "new", file, DateTime.Now, "me");
            service.UpdateAttachments(vendor, attachments);
            Assert.AreEqual(2, AttachmentsService.GetNumberOfAttachments(service.GetAttachments(vendor)));
            // The added row takes AttachmentId 2 from the table's auto-increment.
            Assert.AreEqual(2, attachments.Tables[0].Rows[1]["AttachmentId"]);
        }

        [Test]
        public void ListProvidersAreFoundByEntityAndMadeByTheirFactory()
        {
            Guid entity = Guid.NewGuid();
            // Links a random entity to the Provider component through the list category.
            Write("MetaData", "EntityExtension", "EntityId,EntityExtensionCategoryId,ComponentId",
                entity, ListCategory, new Guid("d0b7c2a4-9d3e-4c8e-8a51-0f1f3c1e2b77"));
            Session session = new Session();
            Assert.IsTrue(ListProviderService.HasListProvider(session, entity));
            Assert.IsFalse(ListProviderService.HasListProvider(session, Guid.NewGuid()));
            // The factory receives the view name and section number from the field and the call.
            Provider provider = (Provider)ListProviderService.CreateListProvider(session, new DataField { EntityId = entity, SectionNumber = 2 }, "Open");
            Assert.AreEqual("Open", provider.View);
            Assert.AreEqual(2, provider.Section);
        }
    }
}
