/*
 * Checks the adapters' model classes with no connection. It covers DMOperatorDetails read from a
 * DocumentManagement XML file and XML round trips of queues, security, indexes, notifications and
 * email lists, including values with an ampersand or angle brackets. It also covers the order
 * ConfigureResult gives its import entries.
 */
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Cypress.DVA;
using NUnit.Framework;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using Sage.Xml;

namespace CypressDVAAdapters.Tests
{
    /// <summary>The adapters' model classes: DM settings readers, XML round trips, ordered import lists.</summary>
    [TestFixture]
    public class ModelReaderTests
    {
        [Test]
        public void ReadsAnOperatorAndAGroupFromDocumentManagementXml()
        {
            XPathNavigator nav = new XPathDocument(Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", "DocumentManagement.xml")).CreateNavigator();
            DMOperatorDetails ann = new DMOperatorDetails(nav, "ANN");
            Assert.AreEqual("Ann Archer", ann.Name);
            Assert.AreEqual("DOM\\ann", ann.FullName);
            // FullNameOld holds a second identity read for the same operator.
            Assert.AreEqual("DOM\\annA", ann.FullNameOld);
            Assert.IsTrue(ann.Privileged);
            Assert.AreEqual("ann", ann.RoleName);
            // An operator that is not in the file gives an object with IsValid false, not an
            // exception.
            Assert.IsFalse(new DMOperatorDetails(nav, "nobody").IsValid);

            XPathNodeIterator groups = nav.Select("//DocumentManagementConfiguration/OperatorGroups/Group");
            // The iterator must be moved onto the first Group before the group constructor reads
            // it.
            groups.MoveNext();
            DMOperatorDetails group = new DMOperatorDetails(groups);
            Assert.AreEqual("Approvers", group.RoleName);
            Assert.AreEqual(2, group.Identities.Count);
            Assert.AreEqual("DOM\\bob", group.Identities[1].FullName);
            // The second identity of the group carries the Delete flag.
            Assert.IsTrue(group.Identities[1].Delete);
        }

        [Test]
        public void ModelObjectsSurviveTheirXmlRoundTrip()
        {
            XmlDocument doc = new XmlDocument();
            XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);
            // Builds a queue element whose security grants DMUser Add and Read for DocuVault. Its
            // inner XML then feeds CypressSecurity.
            RoleSecurityHelper.SetSecurityRole(builder, RoleSecurityHelper.CreateSecurityElem(builder, builder.CreateElement(null, "queue")),
                "DocuVault", "DMUser", CypressPermissionsHelper.GetPermissions(CypressPermissions.Add | CypressPermissions.Read));
            CypressSecurity security = new CypressSecurity(doc.DocumentElement.InnerXml);
            // Each object is rebuilt from its own ToXml, so the name with an ampersand must
            // survive escaping and parsing.
            CypressQueue queue = new CypressQueue(new CypressQueue("Scan & Route", security).ToXml());
            Assert.AreEqual("Scan & Route", queue.Name);
            Assert.AreEqual(CypressPermissions.Add | CypressPermissions.Read, queue.Security.Roles["DMUser"].CypressPermissions);

            CypressIndex index = new CypressIndex(new CypressIndex("TS_AP_Vendor", DVIndexType.Numeric, "Vendor").ToXml());
            Assert.AreEqual(DVIndexType.Numeric, index.Type);
            Assert.AreEqual("Vendor", index.Description);
            // No length is passed to the constructor, yet a Numeric index comes back with 239.
            Assert.AreEqual(239, index.Length);

            CypressNotification notification = new CypressNotification();
            notification.NotifyAddress = "ann@example.com";
            notification.SenderNotification = SenderNotification.Email;
            // The two flags map to JobFailed true and JobCompleted false, as checked after the
            // round trip.
            notification.SenderConditions = new CypressEmailSettingSenderCondition(true, false);
            CypressNotification read = new CypressNotification(notification.ToXml());
            Assert.AreEqual(SenderNotification.Email, read.SenderNotification);
            Assert.AreEqual("ann@example.com", read.NotifyAddress);
            Assert.IsTrue(read.SenderConditions.JobFailed);
            Assert.IsFalse(read.SenderConditions.JobCompleted);

            CypressEmailListCollection emails = new CypressEmailListCollection();
            emails.Add("a@example.com");
            emails.Add("b@example.com");
            // The rebuilt list must hold the same addresses in the same order.
            CollectionAssert.AreEqual(emails, new CypressEmailListCollection(emails.ToXml()));
        }

        [Test]
        public void IndexDescriptionWithAnAmpersandSurvivesItsXmlRoundTrip()
        {
            CypressIndex index = new CypressIndex(new CypressIndex("TS_JC_Job", DVIndexType.Numeric, "Job & Phase").ToXml());
            Assert.AreEqual("Job & Phase", index.Description);
        }

        [Test]
        public void NotifyAddressWithADisplayNameSurvivesItsXmlRoundTrip()
        {
            CypressNotification notification = new CypressNotification();
            notification.NotifyAddress = "Ann Archer <ann@example.com>";
            Assert.AreEqual("Ann Archer <ann@example.com>", new CypressNotification(notification.ToXml()).NotifyAddress);
        }

        [Test]
        public void ConfigureResultListsImportsInImportTypeOrder()
        {
            ConfigureResult result = new ConfigureResult();
            result.Add(new ResourceImportInfo(new CypressDvaImportTypeInfo(DvaImportTypes.Delete), "remove.xml"));
            // A manual import entry added second, between the Delete and Leave entries.
            result.Add(new ResourceImportInfo(true));
            result.Add(new ResourceImportInfo(new CypressDvaImportTypeInfo(DvaImportTypes.Leave), "add.xml"));

            // The manual entry is listed first with import type Replace, even though it was added
            // second.
            Assert.IsTrue(result[0].ManualImport);
            Assert.AreEqual(DvaImportTypes.Replace, result[0].ImportTypeInfo.ImportType);
            Assert.AreEqual("add.xml", result[1].ImportFileFullPath);
            // An object key, here the int value of Delete, looks an entry up by import type rather
            // than by position.
            Assert.AreEqual("remove.xml", result[(object)(int)DvaImportTypes.Delete].ImportFileFullPath);
        }
    }
}
