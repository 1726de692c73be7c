/*
 * Tests the AxCypressInbox wrapper on a shown form. Each test gets a fresh form with the wrapper
 * docked and two documents added to its StandIn. It calls wrapper methods and checks both the
 * StandIn's state and the event arguments that reach handlers. Handlers can answer the control by
 * writing the return-code fields of those arguments, which the last two tests check.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AxCYPRESSINBOXLib;
using NUnit.Framework;

namespace CypressViewerControls.Tests
{
	/// <summary>
	/// The inbox control wrapper (002) on a form, as a screen holds it: under Mono no ActiveX
	/// control can be created, so the wrapper hosts the stand-in control, and its calls and events
	/// pass through the wrapper's own proxies, multicaster and event classes.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class InboxControlTests
	{
		Form form;
		AxCypressInbox inbox;

		[SetUp]
		public void OpenForm()
		{
			form = new Form { ClientSize = new Size(500, 300) };
			inbox = new AxCypressInbox();
			((ISupportInitialize)inbox).BeginInit();
			inbox.Dock = DockStyle.Fill;
			form.Controls.Add(inbox);
			((ISupportInitialize)inbox).EndInit();
			form.Show();
			Application.DoEvents();
			// Two documents in database "AP": position 0 holds id 11 and position 1 holds id 12.
			inbox.StandIn.AddDocument("AP", 11, "Invoice 11", 3, 0);
			inbox.StandIn.AddDocument("AP", 12, "Invoice 12", 1, 0);
		}

		[TearDown]
		public void CloseForm()
		{
			form.Dispose();
		}

		[Test]
		public void FormWithTheInboxControlOpens()
		{
			Assert.That(form.Visible && inbox.IsHandleCreated && inbox.Visible);
			Assert.That(inbox.StandIn.Parent, Is.SameAs(inbox));
			// Docking with Fill makes the hosted control take the form's client size.
			Assert.That(inbox.StandIn.Size, Is.EqualTo(form.ClientSize));
		}

		[Test]
		public void CallsReachTheControlAndItsEventsTheSubscriber()
		{
			_DCypressInboxEvents_AfterDocumentChangeEvent changed = null;
			_DCypressInboxEvents_AfterPageChangeEvent paged = null;
			_DCypressInboxEvents_OnButtonClickedEvent clicked = null;
			inbox.AfterDocumentChange += (s, e) => changed = e;
			inbox.AfterPageChange += (s, e) => paged = e;
			inbox.OnButtonClicked += (s, e) => clicked = e;

			inbox.DocuVault = "DV1";
			// Wrapper calls return 0 on success. Selecting position 1 activates id 12 and raises
			// AfterDocumentChange.
			Assert.That(inbox.SetActiveDocument(1), Is.EqualTo(0));
			Assert.That(inbox.SetDocumentIndexes("AP", 12, new[] { "Vendor", "Amount" }, new object[] { "ACME", 42.5 }), Is.EqualTo(0));
			// AfterPageChange reports page 1 of the active document, id 12.
			Assert.That(inbox.JumpToPage(1), Is.EqualTo(0));
			// Button 12 gets state 2 and is later refused a click, while button 13 is clicked and
			// reaches the handler.
			Assert.That(inbox.SetButtonState(12, 2), Is.EqualTo(0));
			inbox.StandIn.ClickButton(13);

			object db, id, names, values;
			Assert.That(inbox.GetActiveDocument(out db, out id), Is.EqualTo(0));
			Assert.That(new[] { db, id }, Is.EqualTo(new object[] { "AP", 12 }));
			inbox.GetDocumentIndexes("AP", 12, out names, out values);
			Assert.That(names, Is.EqualTo(new[] { "Vendor", "Amount" }));
			Assert.That(values, Is.EqualTo(new object[] { "ACME", 42.5 }));
			Assert.That(inbox.StandIn.DocuVault, Is.EqualTo("DV1"));
			Assert.That(inbox.StandIn.ButtonStates[12], Is.EqualTo(2));
			Assert.That(new object[] { changed.bsDBName, changed.lDocID }, Is.EqualTo(new object[] { "AP", 12 }));
			Assert.That(new object[] { paged.bsDBName, paged.lDocID, paged.lPageNum }, Is.EqualTo(new object[] { "AP", 12, 1 }));
			Assert.That(clicked.lButtonID, Is.EqualTo(13));
			Assert.That(inbox.StandIn.ClickButton(12), Is.False, "a disabled button raises no click");
		}

		[Test]
		public void DocumentChangeRefusedByTheSubscriberKeepsTheDocument()
		{
			inbox.SetActiveDocument(0);
			_DCypressInboxEvents_BeforeDocumentChangeEvent changing = null;
			// The handler writes 2 into pvlRetCode, so the control refuses the change:
			// SetActiveDocument returns 4 and id 11 stays active.
			inbox.BeforeDocumentChange += (s, e) => { changing = e; e.pvlRetCode = 2; };

			Assert.That(inbox.SetActiveDocument(1), Is.EqualTo(4), "canceled");
			object db, id;
			inbox.GetActiveDocument(out db, out id);
			Assert.That(id, Is.EqualTo(11));
			// The event describes the document still active (11), and lCanCancel is 1.
			Assert.That(new object[] { changing.bsDBName, changing.lDocID, changing.lCanCancel }, Is.EqualTo(new object[] { "AP", 11, 1 }));
		}

		[Test]
		public void AnswersOfTheSubscriberReachTheControl()
		{
			inbox.SetActiveDocument(0);
			// Stamp 1 is put on document 11 so that RequestStamp(1) has a stamp to ask about.
			inbox.SetStamp("AP", 11, 1, 0, new byte[] { 1 }, "Approved");
			object seen = null;
			inbox.OnRoute += (s, e) => e.pvRetCode = 1;
			// The ref field first carries the control's value, 0, to the handler; writing 1
			// refuses the stamp, which then stays inactive.
			inbox.RequestActivatingStamp += (s, e) => { seen = e.pvlRetCode; e.pvlRetCode = 1; };

			// The OnRoute answer of 1 cancels the route, and InvokeRoute returns 4.
			Assert.That(inbox.InvokeRoute(), Is.EqualTo(4), "route canceled by the OnRoute answer");
			Assert.That(inbox.StandIn.RequestStamp(1), Is.EqualTo(4), "stamp refused through the ref answer");
			Assert.That(seen, Is.EqualTo(0), "the control's value reaches the handler");
			Assert.That(inbox.StandIn.CurrentDocument.Stamps[1].Active, Is.False);
		}
	}
}
