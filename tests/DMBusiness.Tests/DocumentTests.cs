/*
 * Tests DMDocumentsCollection and DMDocument on a query screen, and the bridges between the
 * vault's role permissions and DM security items. FillVault writes client settings and a server
 * DocumentManagement.xml with one index definition and one document type under a temporary data
 * root, then captures two invoices with Vendor indexes. OpenQueryScreen builds a DocumentManager
 * from those settings with two operators, plus a shown query form whose adapter has found both
 * invoices. Tests edit indexes, save or cancel, and compare the result with what CypressDVAClass
 * reads from the vault. Vault values a test changes are put back afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AxCYPRESSWEBUILib;
using Cypress.DVA;
using NUnit.Framework;
using Sage.Configuration;
using VelraZo.CypressDVAAdapters;
using VelraZo.CypressUIAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;
using VelraZo.DMItems;

namespace DMBusiness.Tests
{
	/// <summary>
	/// The documents of a query screen (DMDocumentsCollection over CypressAdapter on the web-UI
	/// control stand-in, which reads and writes the vault of the document-server stand-in) and the
	/// security bridges, with the server's settings read by ConfigurationMediatorLight.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class DocumentTests
	{
		/// <summary>
		/// Type and VendorName are index names the document writes to the vault; Type takes a
		/// document type's description.
		/// </summary>
		const string Vault = "DocVault", Type = "CP_DM_TYPE", VendorName = "TS_AP_VendorName";
		string root;
		int acme, globex;
		CypressDVAClass dva;
		Form form;

		[OneTimeSetUp]
		public void FillVault()
		{
			root = Path.Combine(Path.GetTempPath(), "dmbusiness-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, root);
			string version = new VersionLocator().FolderPath, client = Path.Combine(version, "DMClient");
			Directory.CreateDirectory(client);
			Directory.CreateDirectory(Path.Combine(version, "DMServer", "Temp"));
			// ConfigurationMediatorLight reads the server settings from DMServer/Settings under
			// the version folder.
			Directory.CreateDirectory(Path.Combine(version, "DMServer", "Settings"));
			File.WriteAllText(Path.Combine(client, "DMServerName.xml"), "<DMServer ServerName='127.0.0.1' Docuvault='" + Vault + "' />");
			File.WriteAllText(Path.Combine(client, "DMClientCatalog.xml"), "<RoutingCatalog ServerName='' />");
			// Document type APInvoice is described as "AP invoice", uses the vendor-name index,
			// and names "Received" as its received stamp.
			File.WriteAllText(Path.Combine(version, "DMServer", "Settings", "DocumentManagement.xml"),
				"<DocumentManagementConfiguration SchemaVersion='1.5'><Settings SetupMode='false' PanelID='1' LastSettingsSaveTime='0' DocuVaultConfigured='true' SageSecurityUpgraded='false' />"
				+ "<IndexDefinitions><Index IndexID='TS_AP_VendorName'><DisplaySpecification Type='TextBox'><Description Value='Vendor name' /></DisplaySpecification></Index></IndexDefinitions>"
				+ "<DocumentTypes><Document DocumentID='APInvoice' Description='AP invoice' Active='true' Delete='false' ReceivedStampID='Received' CodingStampID='' ReviewedStampID='' ApprovedStampID=''>"
				+ "<Index IndexID='TS_AP_VendorName' InUse='true' /></Document></DocumentTypes><Operators /><OperatorGroups /><DocumentGroups /><SecurableObjects />"
				+ "<EmailSetup Server='' Port='25' SenderEmail='' SMTPServer='' SMTPAccountName='' SMTPAccountPassword='' /></DocumentManagementConfiguration>");

			dva = new CypressDVAClass();
			dva.ConnectDB(Vault + "@127.0.0.1");
			string file = Path.Combine(root, "scan.pdf");
			File.WriteAllText(file, "%PDF");
			// acme is captured first, so the query lists it at position 0 and globex at position
			// 1.
			acme = dva.CaptureFile(file, "tester", "Invoice", -1, 1);
			globex = dva.CaptureFile(file, "tester", "Invoice", -1, 1);
			dva.SetDocumentIndexes(acme, new object[] { "Vendor" }, new object[] { "ACME" });
			dva.SetDocumentIndexes(globex, new object[] { "Vendor" }, new object[] { "Globex" });
		}

		[OneTimeTearDown]
		public void DropVault()
		{
			Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
			Directory.Delete(root, true);
		}

		[TearDown]
		public void CloseForm()
		{
			if (form != null) form.Dispose();
		}

		/// <summary>The settings with the test's user as operator 7 (not privileged) and operator 8, and the query screen's documents.</summary>
		DocumentManager OpenQueryScreen(out CypressAdapter adapter)
		{
			DocumentManager dm = DocumentManager.Make();
			dm.Settings = ConfigurationMediatorLight.Instance();
			// Operator 7 is the account running the tests and starts with no permissions. Operator
			// 8, on another account, is used for role membership in the security test.
			dm.Settings.OperatorList.Add(new DMOperator(Environment.UserName, "DOM", "7", "Clerk"));
			dm.Settings.OperatorList.Add(new DMOperator("boss", "DOM", "8", "Boss"));
			AxCypressWebUI query = new AxCypressWebUI();
			form = new Form { ClientSize = new Size(400, 300) };
			((ISupportInitialize)query).BeginInit();
			form.Controls.Add(query);
			((ISupportInitialize)query).EndInit();
			form.Show();
			adapter = new CypressAdapter(query);
			adapter.DocuVault = Vault + "@127.0.0.1"; // ClientLocator keeps the first data root of the process
			// Both invoices must be found before the collection is built over the adapter, since
			// it loads the active one.
			Assert.That(adapter.DoQuery("[Vendor] = \"ACME\" OR [Vendor] = \"Globex\""), Is.True);
			dm.Documents = new DMDocumentsCollection(adapter, dm.Settings);
			return dm;
		}

		/// <summary>
		/// Reads one index from the vault, bypassing the adapter. Names and values come back as
		/// parallel arrays, and a missing name gives null. Values are cast to string, so only text
		/// indexes can be read this way.
		/// </summary>
		static string VaultValue(CypressDVAClass dva, int docId, string name)
		{
			object names, values;
			dva.GetDocumentIndexes(docId, out names, out values);
			int i = Array.IndexOf((object[])names, name);
			return i < 0 ? null : (string)((object[])values)[i];
		}

		[Test]
		public void ActiveDocumentIsClassifiedSavedToTheVaultAndCancelLeavesIt()
		{
			CypressAdapter adapter;
			DocumentManager dm = OpenQueryScreen(out adapter);
			adapter.SetActiveDocument(1);
			DMDocument doc = dm.ActiveDocument;
			// Before a document type is set, globex is not classified.
			Assert.That(new object[] { doc.CypressId, doc.GetIndexValue("Vendor"), doc.IsClassified }, Is.EqualTo(new object[] { globex, "Globex", false }));
			OnDocumentDirtyChangeEventArgs dirty = null;
			dm.Documents.OnDirtyChangeEvent += (s, e) => dirty = e;
			// Setting Type to the description "AP invoice" resolves DocType to APInvoice, marks
			// the document dirty and raises OnDirtyChangeEvent.
			doc.SetIndexValue(Type, "AP invoice", true);
			doc.SetIndexValue(VendorName, "Globex Inc", true);
			Assert.That(dirty.IsDirty && doc.IsDirty && doc.DocType.DocumentTypeId == "APInvoice");

			// Save writes the new indexes and keeps the existing Vendor. The document then counts
			// as classified and clean, and a second dirty event reports false.
			Assert.That(doc.Save(true), Is.EqualTo(DMDocument.SaveReturnVals.Success));
			Assert.That(new[] { VaultValue(dva, globex, Type), VaultValue(dva, globex, VendorName), VaultValue(dva, globex, "Vendor") },
				Is.EqualTo(new[] { "AP invoice", "Globex Inc", "Globex" }));
			Assert.That(doc.IsClassified && !doc.IsDirty && !dirty.IsDirty);

			doc.SetIndexValue(VendorName, "Other", true);
			doc.SetIndexValue(Type, null, true);
			// Cancel returns to the last saved values: vendor name and Type come back, the dirty
			// flag clears, and the vault keeps the saved name.
			doc.Cancel();
			Assert.That(new object[] { doc.GetIndexValue(VendorName), doc.GetIndexValue(Type), doc.IsDirty }, Is.EqualTo(new object[] { "Globex Inc", "AP invoice", false }));
			Assert.That(VaultValue(dva, globex, VendorName), Is.EqualTo("Globex Inc"));

			// Moving to position 0 loads acme in place of globex, so the collection still holds a
			// single document.
			adapter.SetActiveDocument(0);
			Assert.That(new object[] { dm.ActiveDocument.CypressId, dm.ActiveDocument.GetIndexValue("Vendor"), dm.Documents.Count }, Is.EqualTo(new object[] { acme, "ACME", 1 }));
		}

		[Test]
		public void SaveOverValuesChangedInTheVaultAsksFirstAndNoTakesTheVaultsValues()
		{
			CypressAdapter adapter;
			DocumentManager dm = OpenQueryScreen(out adapter);
			DMDocument doc = dm.ActiveDocument;
			// The local edit comes first, and then the vault's value is replaced behind it, so at
			// Save the vault differs from what the document read.
			doc.SetIndexValue("Vendor", "ACME Corp", true);
			dva.ClearDocumentIndex(acme, "Vendor", "ACME");
			dva.SetDocumentIndexes(acme, new object[] { "Vendor" }, new object[] { "ACME Ltd" });
			OnDataHasChangedBeforeSaveEventArgs asked = null;
			// Answering No makes Save return DontContinue and take the vault's value, which drops
			// the local edit and the dirty flag.
			dm.Documents.OnDataHasChangedBeforeSaveEvent += (s, e) => { asked = e; e.UserResponse = DialogResult.No; };

			Assert.That(doc.Save(true), Is.EqualTo(DMDocument.SaveReturnVals.DontContinue));
			Assert.That(asked.Document, Is.SameAs(doc));
			Assert.That(new object[] { VaultValue(dva, acme, "Vendor"), doc.GetIndexValue("Vendor"), doc.IsDirty }, Is.EqualTo(new object[] { "ACME Ltd", "ACME Ltd", false }));
			// Puts acme's original vendor back for the other tests.
			dva.ClearDocumentIndex(acme, "Vendor", "ACME Ltd");
			dva.SetDocumentIndexes(acme, new object[] { "Vendor" }, new object[] { "ACME" });
		}

		[Test]
		public void ClassifyingAndRoutingFollowTheOperatorsPermissionsAndAStampIsPut()
		{
			CypressAdapter adapter;
			DocumentManager dm = OpenQueryScreen(out adapter);
			DMDocument doc = dm.ActiveDocument;
			// Operator 7 has no permissions yet, so neither action is allowed.
			Assert.That(new[] { dm.Documents.CanClassify(), dm.Documents.CanRoute() }, Is.EqualTo(new[] { false, false }));
			PermissionItemCollection perms = new PermissionItemCollection();
			perms.Add("Classification", new PermissionItem(DmSecurityPermissionTypes.Classification, true, false));
			// Granting Classification to operator 7 enables classifying only; routing needs its
			// own permission.
			dm.Settings.Security.OperatorLevelSecurity.DocSecurity.Security.SecuredOperators.Add(new OperatorSecurityItem("Clerk", "7", perms));
			Assert.That(new[] { dm.Documents.CanClassify(), dm.Documents.CanRoute() }, Is.EqualTo(new[] { true, false }));

			// The client draws stamps through CypressAdapter.SetStamp, whose GDI conversion is Windows-only:
			// the stamp goes to the vault the server's way (SendFileToDV), with the id the document type names.
			doc.SetIndexValue(Type, "AP invoice", true);
			// The stamp id comes from the document type now set, which is "Received" in the
			// settings.
			string stampId = doc.GetStampId(StampTypes.Received);
			doc.SetIndexValue(DMDocumentHelper.GetIndexNameForStampType(StampTypes.Received), stampId, true);
			CypressDvaAdapterDocuments server = new CypressDvaAdapterDocuments();
			server.Connect(Vault, "127.0.0.1");
			// The stamp image is generated and sent through the server adapter; Save then writes
			// the stamp's index.
			server.SetStamp(acme, StampTypes.Received, TransparencyVals.Transparent, 0, 0,
				new StampGenerator(dm).GenerateStamp(stampId, true, DateTime.Today.ToOADate(), "ACME"), new byte[0]);
			Assert.That(doc.Save(true), Is.EqualTo(DMDocument.SaveReturnVals.Success));
			Assert.That(VaultValue(dva, acme, DMIndexNames.IndexDMReceivedStamp), Is.EqualTo("Received"));
			XmlDocument vault = new XmlDocument();
			// The vault keeps each stamp as base64 text under the document's element. Decoding it
			// into a bitmap wider than 40 pixels shows that a real image was written.
			vault.Load(Path.Combine(root, "Cypress", Vault, "documents.xml"));
			string image = vault.SelectSingleNode("//*[@id='" + acme + "']/stamp[@type='0']").InnerText;
			using (Bitmap stamp = new Bitmap(new MemoryStream(Convert.FromBase64String(image))))
				Assert.That(stamp.Width, Is.GreaterThan(40));
			// perms is the same collection already attached to operator 7, so adding Route here
			// takes effect at once.
			perms.Add("Route", new PermissionItem(DmSecurityPermissionTypes.Route, true, false));
			Assert.That(dm.Documents.CanRoute(), Is.True);
			doc.RouteTrackingId = Guid.NewGuid();
			// Once the document has a route tracking id, CanRoute returns false even with the
			// permission.
			Assert.That(dm.Documents.CanRoute(), Is.False, "already routed");
		}

		[Test]
		public void DocumentSecurityBecomesDmSecurityAndGoesBack()
		{
			CypressAdapter adapter;
			DocumentManager dm = OpenQueryScreen(out adapter);
			CypressDvaAdapterRoles roles = new CypressDvaAdapterRoles();
			roles.Connect(Vault, "127.0.0.1");
			CypressUserCollection members = new CypressUserCollection();
			members.Add("DOM\\boss", new CypressUser("DOM", "boss", CypressPermissions.Read));
			// The Managers role contains the account of operator 8 with Read; a second role named
			// after the current user stands for operator 7.
			roles.AddRoleToDV(new CypressRole("Managers", CypressRoleType.DM_ONLY, members, new CypressUserCollection()));
			roles.AddRoleToDV(new CypressRole(Environment.UserName, CypressRoleType.DM_ONLY, new CypressUserCollection(), new CypressUserCollection()));
			CypressDvaAdapterSecurity vaultSecurity = new CypressDvaAdapterSecurity(roles.Dva, "127.0.0.1", Vault);
			CypressDocId docId = new CypressDocId(globex, CypressDocType.Document);
			// The current user's role gets Read only on globex; Managers gets Read, Modify and
			// OwnerSecurity.
			dva.SetDocumentSecurityRole(globex, Environment.UserName, (int)CypressPermissions.Read);
			dva.SetDocumentSecurityRole(globex, "Managers", (int)(CypressPermissions.Read | CypressPermissions.Modify | CypressPermissions.OwnerSecurity));
			CypressSecurity cypSecurity = new CypressSecurity { Roles = vaultSecurity.GetSecurityRoles(docId), Users = vaultSecurity.GetSecurityUsers(docId) };

			// In the union the current user may Query but not Classify, while operator 8, through
			// Managers, gets Route and TransferOwnership.
			SecurityItemCollection union = CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity(SecurableObjectType.SecurableDocument,
				dm.Settings.OperatorList, cypSecurity, dm.Settings.GetRolesInDV(Vault, "127.0.0.1"));
			Assert.That(new[] { dm.Settings.DoesCurrentUserHavePermission(union, DmSecurityPermissionTypes.Query),
				dm.Settings.DoesCurrentUserHavePermission(union, DmSecurityPermissionTypes.Classification),
				union["8"].Permissions[DmSecurityPermissionTypes.Route].HasPermission,
				union["8"].Permissions[DmSecurityPermissionTypes.TransferOwnership].HasPermission }, Is.EqualTo(new[] { true, false, true, true }));

			SecurityItem security = CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity(new SecurableDmObjectDocOrBatch(), SecurableObjectType.SecurableDocument,
				dm.Settings.OperatorList, dm.Settings.DocumentTypeList.DocTypeCollection, cypSecurity, Vault, "127.0.0.1");
			Assert.That(((RoleSecurityItem)security.SecuredRoles["Managers"]).RoleMembers.Contains("8"));
			// Granting Route to operator 7 and writing the security back turns that role's Read
			// into Read plus Modify, and leaves Managers as it was.
			security.SecuredOperators["7"].Permissions[DmSecurityPermissionTypes.Route].HasPermission = true;
			vaultSecurity.SetSecurityRoles(docId, DmSecurityToCypressBridge.GetCypressSecurityForDmSecurity(SecurableObjectType.SecurableDocument,
				security, dm.Settings.OperatorList, Vault).Roles);
			CypressReferenceCollection written = vaultSecurity.GetSecurityRoles(docId);
			Assert.That(new[] { written[Environment.UserName].CypressPermissions, written["Managers"].CypressPermissions }, Is.EqualTo(new[] {
				CypressPermissions.Read | CypressPermissions.Modify, CypressPermissions.Read | CypressPermissions.Modify | CypressPermissions.OwnerSecurity }));
		}
	}
}
