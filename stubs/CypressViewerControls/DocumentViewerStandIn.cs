// Stands in for the document server's ActiveX viewer controls (the inbox control, CYPRESSINBOXLib,
// the web-UI query control, CYPRESSWEBUILib, and the scan control, CYPRESSSCANLib): what they share. A plain panel
// that lists the documents it holds and shows the current one (its page and index values) as text,
// with no viewer drawing, its stamp types (a double click on one is DoubleClickStamp) and a toolbar
// of the buttons the host shows (a click on one is ClickButton). It keeps in memory what is set through its methods (the current document
// and page, the selection, index values of documents and pages, stamps, metadata, security roles,
// toolbar buttons, property tabs, the document lock) and raises the control's events when its
// methods change the state or when a user action is played on it (ClickButton, DoubleClickStamp,
// ...). Methods return the control's codes (common_retcode_val); event handlers answer with
// event_retcode_val (0 allowed, 1 canceled, 2 error).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CYPRESSWEBUILib;

namespace CypressViewerControls
{
	/// <summary>
	/// An abstract WinForms panel whose subclasses supply the Fire* methods that reach each
	/// control's event sinks, while the base keeps the document list, selection, current page,
	/// stamps and indexes in memory. Every change of the current document goes through
	/// ChangeDocument, where a nonzero BeforeDocumentChange answer keeps the old document; Answer
	/// turns a handler's 0 into Success, 1 or 2 into Canceled and anything else into
	/// InvalidRetCode. ShowState rebuilds the list under the showing flag, so its own
	/// SelectedIndexChanged does not call SetActiveDocument again. Document locks live in one
	/// static dictionary shared by every instance, keyed by the upper-cased database name and the
	/// document id. For documents with a SourceVault, index writes, SetStamp and DeleteDocument
	/// also go to VaultDocuments and return NotFound when that fails.
	/// </summary>
	public abstract class DocumentViewerStandIn : Panel
	{
		protected const int Success = (int)common_retcode_val.cmd_success_v;
		protected const int NotAllowed = (int)common_retcode_val.cmd_not_allowed_v;
		protected const int InvalidParam = (int)common_retcode_val.cmd_invalid_param_v;
		protected const int InvalidRetCode = (int)common_retcode_val.cmd_invalid_ret_code_v;
		protected const int Canceled = (int)common_retcode_val.cmd_canceled_v;
		protected const int NoStamp = (int)common_retcode_val.cmd_no_stamp_found_v;
		protected const int NotFound = (int)common_retcode_val.cmd_rec_not_found_v;
		protected const int InvalidImage = (int)common_retcode_val.cmd_invalid_img_v;
		protected const int Timeout = (int)common_retcode_val.cmd_timeout_v;

		/// <summary>Document locks, held process-wide as the document server holds them.</summary>
		static readonly Dictionary<string, DocumentViewerStandIn> DocLocks = new Dictionary<string, DocumentViewerStandIn>();

		protected readonly List<ViewerDocument> documents = new List<ViewerDocument>();
		protected readonly List<ViewerDocument> selection = new List<ViewerDocument>();
		protected ViewerDocument current;
		protected int currentPage;
		ViewerDocument locked;
		readonly Label header = new Label();
		readonly ListBox list = new ListBox();
		readonly Label details = new Label();
		readonly ListBox stamps = new ListBox();
		readonly ToolStrip toolbar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
		bool showing;

		public readonly Dictionary<int, bool> ButtonsShown = new Dictionary<int, bool>();
		public readonly Dictionary<int, int> ButtonStates = new Dictionary<int, int>();
		/// <summary>"dialog/tab" to display value, as PropertyTabsDisplay set it.</summary>
		public readonly Dictionary<string, int> PropertyTabs = new Dictionary<string, int>();
		/// <summary>Index name to the creator-list column it is shown in.</summary>
		public readonly Dictionary<string, string> CreatorColumns = new Dictionary<string, string>();
		/// <summary>The security roles of the document database (GetSecurityRoles).</summary>
		public readonly List<string> SecurityRoles = new List<string>();
		public int ApplicationIcon { get; private set; }
		public int ApplicationIconSize { get; private set; }

		protected DocumentViewerStandIn(string title)
		{
			header.Text = title;
			header.Dock = DockStyle.Top;
			header.Font = new Font(Font, FontStyle.Bold);
			details.Dock = DockStyle.Bottom;
			details.Height = 60;
			list.Dock = DockStyle.Fill;
			list.IntegralHeight = false;
			list.SelectedIndexChanged += delegate
			{
				if (!showing && list.SelectedIndex >= 0)
					SetActiveDocument(list.SelectedIndex);
			};
			stamps.Dock = DockStyle.Bottom;
			stamps.Height = 45;
			stamps.IntegralHeight = false;
			stamps.DoubleClick += delegate
			{
				if (stamps.SelectedItem != null)
					DoubleClickStamp((int)stamps.SelectedItem);
			};
			BackColor = SystemColors.Window;
			BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(list);
			Controls.Add(stamps);
			Controls.Add(details);
			Controls.Add(toolbar);
			Controls.Add(header);
		}

		#region Properties both controls have
		/// <summary>The vault the control works on, "vault@machine".</summary>
		public string DocuVault
		{
			get { return docuVault; }
			set { docuVault = value; OnDocuVaultChanged(); }
		}
		string docuVault;

		protected virtual void OnDocuVaultChanged() { }

		public int ImageQuality { get; set; }
		public string LogonDomain { get; set; }
		public string LogonDlgTitle { get; set; }
		public string LogoffDlgTitle { get; set; }
		public short LogoffOnLeave { get; set; }
		public string ToolbarButtons { get; set; }
		public short ToolbarPos { get; set; }
		public int ToolbarVisible { get; set; }
		public short FontLoading { get; set; }
		public short EmailClient { get; set; }
		public short ShowStickyNote { get; set; }
		public bool ShowBrowserTree { get; set; }
		public string InitOutputRecipCrit { get; set; }
		public string DocumentTitle { get; set; }
		public int EnableDocLevelMetaData { get; set; }
		#endregion

		#region Feeding and reading the state
		public IList<ViewerDocument> Documents { get { return documents.AsReadOnly(); } }
		public ViewerDocument CurrentDocument { get { return current; } }
		public int CurrentPage { get { return currentPage; } }
		public ViewerDocument LockedDocument { get { return locked; } }

		/// <summary>Lists a document in the control (as the document server would deliver it).</summary>
		public ViewerDocument AddDocument(string dbName, int docId, string title, int pageCount, int documentType)
		{
			ViewerDocument doc = FindDocument(dbName, docId);
			if (doc == null)
			{
				doc = new ViewerDocument(dbName, docId, title, pageCount, documentType);
				documents.Add(doc);
				ShowState();
			}
			return doc;
		}

		public ViewerDocument FindDocument(string dbName, int docId)
		{
			return documents.Find(d => d.Is(dbName, docId));
		}
		#endregion

		#region User actions played on the control
		/// <summary>A click on a toolbar button: raises OnButtonClicked unless the button is hidden or disabled.</summary>
		public bool ClickButton(int buttonId)
		{
			bool hidden = ButtonsShown.ContainsKey(buttonId) && !ButtonsShown[buttonId];
			bool disabled = ButtonStates.ContainsKey(buttonId) && ButtonStates[buttonId] == (int)toolbar_btn_state_val.toolbar_btn_state_disabled_v;
			if (hidden || disabled)
				return false;
			FireOnButtonClicked(buttonId);
			return true;
		}

		/// <summary>
		/// A double click on a stamp of the current document: OnStampActivate for an active stamp,
		/// OnInactiveStampDblClicked for an inactive one. Returns the handler's answer.
		/// </summary>
		public int DoubleClickStamp(int stampType)
		{
			ViewerStamp stamp = CurrentStamp(stampType);
			if (stamp == null)
				return NoStamp;
			return stamp.Active ? FireOnStampActivate(current.DbName, current.DocId, stampType)
				: FireOnInactiveStampDblClicked(stampType);
		}

		/// <summary>A click on an inactive stamp of the current document (OnInactiveStampClicked).</summary>
		public int ClickInactiveStamp(int stampType)
		{
			ViewerStamp stamp = CurrentStamp(stampType);
			if (stamp == null || stamp.Active)
				return NoStamp;
			return FireOnInactiveStampClicked(stampType);
		}

		/// <summary>
		/// The user asks to put a stamp on the current document: RequestActivatingStamp asks the
		/// host, OnStampAllowed tells its answer; the stamp is active only when allowed.
		/// </summary>
		public int RequestStamp(int stampType)
		{
			ViewerStamp stamp = CurrentStamp(stampType);
			if (stamp == null)
				return NoStamp;
			int answer = FireRequestActivatingStamp(stampType);
			FireOnStampAllowed(answer == 0 ? 1 : 0);
			stamp.Active = answer == 0;
			return Answer(answer);
		}

		ViewerStamp CurrentStamp(int stampType)
		{
			ViewerStamp stamp;
			return current != null && current.Stamps.TryGetValue(stampType, out stamp) ? stamp : null;
		}
		#endregion

		#region Events, raised to the advised sinks of each control
		protected abstract int FireBeforeDocumentChange(string dbName, int docId, int canCancel);
		protected abstract void FireAfterDocumentChange(string dbName, int docId);
		protected abstract void FireAfterPageChange(string dbName, int docId, int pageNum);
		protected abstract void FireOnButtonClicked(int buttonId);
		protected abstract int FireOnRoute();
		protected virtual int FireOnEmail() { return 0; }
		protected virtual int FireOnPrint() { return 0; }
		protected virtual int FireOnFax() { return 0; }
		protected abstract int FireOnStampActivate(string dbName, int docId, int stampType);
		protected abstract int FireOnInactiveStampDblClicked(int stampType);
		protected abstract int FireOnInactiveStampClicked(int stampType);
		protected abstract int FireRequestActivatingStamp(int stampType);
		protected abstract void FireOnStampAllowed(int stampAllowed);
		protected virtual void FireOnSelectionChanged(int selectionType, string dbName, int docId) { }

		/// <summary>A handler's answer (event_retcode_val) as an event code: null is allowed.</summary>
		protected static int EventAnswer(object retCode)
		{
			try
			{
				return retCode == null ? 0 : Convert.ToInt32(retCode);
			}
			catch (Exception)
			{
				return -1;
			}
		}

		/// <summary>An event answer as the method's return code.</summary>
		protected static int Answer(int eventAnswer)
		{
			switch (eventAnswer)
			{
				case 0: return Success;
				case 1:
				case 2: return Canceled;
				default: return InvalidRetCode;
			}
		}
		#endregion

		#region Methods both controls have (shapes of the interop interfaces)
		public int ShowButton(int lButtonID, int lShow)
		{
			ButtonsShown[lButtonID] = lShow != 0;
			ShowToolbar();
			return Success;
		}

		public int SetButtonState(int lButtonID, int lState)
		{
			if (lState < 0 || lState > 2)
				return InvalidParam;
			ButtonStates[lButtonID] = lState;
			ShowToolbar();
			return Success;
		}

		/// <summary>One toolbar button, named by the control's button id, for each button shown; disabled ones are greyed.</summary>
		void ShowToolbar()
		{
			toolbar.Items.Clear();
			foreach (KeyValuePair<int, bool> button in ButtonsShown)
			{
				if (!button.Value)
					continue;
				int id = button.Key;
				ToolStripItem item = toolbar.Items.Add(((toolbar_btn_id_val)id).ToString().Replace("_btn_id_v", "").Replace("_btn_v", ""));
				item.Enabled = !ButtonStates.ContainsKey(id) || ButtonStates[id] != (int)toolbar_btn_state_val.toolbar_btn_state_disabled_v;
				item.Click += delegate { ClickButton(id); };
			}
		}

		/// <summary>
		/// The control's route: OnRoute lets the host keep the document first; then the route
		/// dialog sends the current document of a vault to the inbox of a recipient of its address book.
		/// </summary>
		public int InvokeRoute()
		{
			if (current == null)
				return NotAllowed;
			int answer = FireOnRoute();
			if (answer != 0 || current.SourceVault == null)
				return Answer(answer);
			string[] target;
			using (RouteDialog dialog = new RouteDialog(VaultDocuments.Inboxes(current.SourceVault)))
				target = dialog.ShowDialog(this) == DialogResult.OK ? dialog.Target : null;
			if (target == null)
				return Canceled;
			VaultDocuments.Route(current, target[0], target[1]);
			current.RoutedTo = target[0] + "/" + target[1];
			return Success;
		}

		public int InvokeEmail() { return current == null ? NotAllowed : Answer(FireOnEmail()); }
		public int InvokePrint() { return current == null ? NotAllowed : Answer(FireOnPrint()); }
		public int InvokeFax() { return current == null ? NotAllowed : Answer(FireOnFax()); }

		public int GetActiveDocument(out object pvbsDBName, out object pvlDocID)
		{
			pvbsDBName = current == null ? "" : current.DbName;
			pvlDocID = current == null ? 0 : current.DocId;
			return current == null ? NotFound : Success;
		}

		public int SetActiveDocument(int lDocIndex)
		{
			if (lDocIndex < 0 || lDocIndex >= documents.Count)
				return InvalidParam;
			return ChangeDocument(documents[lDocIndex]);
		}

		/// <summary>
		/// Makes doc current: BeforeDocumentChange lets the host keep the document it leaves, then
		/// AfterDocumentChange and the selection change follow.
		/// </summary>
		protected int ChangeDocument(ViewerDocument doc)
		{
			if (current != null && current != doc)
			{
				int answer = FireBeforeDocumentChange(current.DbName, current.DocId, 1);
				if (answer != 0)
				{
					ShowState();
					return Answer(answer);
				}
			}
			current = doc;
			currentPage = doc == null ? 0 : 1;
			selection.Clear();
			if (doc != null)
			{
				selection.Add(doc);
				FireAfterDocumentChange(doc.DbName, doc.DocId);
				FireOnSelectionChanged(0, doc.DbName, doc.DocId);
			}
			ShowState();
			return Success;
		}

		public int NumDocumentsSelected(out object pvlNumDocs)
		{
			pvlNumDocs = selection.Count;
			return Success;
		}

		public int GetSelectedDocument(int lDocIndex, out object pvbsDBName, out object pvlDocID)
		{
			bool valid = lDocIndex >= 0 && lDocIndex < selection.Count;
			pvbsDBName = valid ? selection[lDocIndex].DbName : "";
			pvlDocID = valid ? selection[lDocIndex].DocId : 0;
			return valid ? Success : InvalidParam;
		}

		public int GetCurrPageNum(out object pvlPageNum)
		{
			pvlPageNum = currentPage;
			return current == null ? NotFound : Success;
		}

		public int JumpToPage(int lPageNum)
		{
			if (current == null)
				return NotAllowed;
			if (lPageNum < 1 || lPageNum > current.PageCount)
				return InvalidParam;
			currentPage = lPageNum;
			ShowState();
			FireAfterPageChange(current.DbName, current.DocId, lPageNum);
			return Success;
		}

		public int GetDocumentType()
		{
			return current == null ? 0 : current.DocumentType;
		}

		public int GetDocumentIndexes(string bsDBName, int lDocID, out object pvvaIndexNames, out object pvvaIndexValues)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			bool gone = doc != null && doc.SourceVault != null && !VaultDocuments.ReadIndexes(doc);
			return GetIndexes(doc == null || gone ? null : doc.Indexes, out pvvaIndexNames, out pvvaIndexValues);
		}

		public int SetDocumentIndexes(string bsDBName, int lDocID, object vvaIndexNames, object vvaIndexValues)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			int ret = SetIndexes(doc == null ? null : doc.Indexes, vvaIndexNames, vvaIndexValues);
			if (ret == Success && doc.SourceVault != null && !VaultDocuments.WriteIndexes(doc, (Array)vvaIndexNames, (Array)vvaIndexValues))
				return NotFound;
			return ret;
		}

		public int ClearDocumentIndex(string bsDBName, int lDocID, string bsIndexName, object vIndexValue)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			int ret = ClearIndex(doc == null ? null : doc.Indexes, bsIndexName, vIndexValue);
			if (ret == Success && doc.SourceVault != null && !VaultDocuments.WriteIndexes(doc, new[] { bsIndexName }, null))
				return NotFound;
			return ret;
		}

		public int SetCurrPageIndexes(object vvaIndexNames, object vvaIndexValues)
		{
			return SetIndexes(CurrentPageIndexes(), vvaIndexNames, vvaIndexValues);
		}

		public int GetCurrPageIndexes(out object pvvaIndexNames, out object pvvaIndexValues)
		{
			return GetIndexes(CurrentPageIndexes(), out pvvaIndexNames, out pvvaIndexValues);
		}

		public int ClearCurrPageIndex(string bsIndexName, object vIndexValue)
		{
			return ClearIndex(CurrentPageIndexes(), bsIndexName, vIndexValue);
		}

		/// <summary>
		/// Indexes the current document (PageOption 0) or its current page (any other value) with
		/// one value.
		/// </summary>
		public int DoDataIndex(string IndexKey, string IndexValue, int PageOption)
		{
			if (current == null)
				return NotAllowed;
			OrderedDictionary indexes = PageOption == 0 ? current.Indexes : CurrentPageIndexes();
			return SetIndexes(indexes, new string[] { IndexKey }, new object[] { IndexValue });
		}

		OrderedDictionary CurrentPageIndexes()
		{
			if (current == null)
				return null;
			OrderedDictionary indexes;
			if (!current.PageIndexes.TryGetValue(currentPage, out indexes))
				current.PageIndexes[currentPage] = indexes = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
			return indexes;
		}

		int GetIndexes(OrderedDictionary indexes, out object names, out object values)
		{
			names = values = null;
			if (indexes == null)
				return NotFound;
			string[] n = new string[indexes.Count];
			object[] v = new object[indexes.Count];
			indexes.Keys.CopyTo(n, 0);
			indexes.Values.CopyTo(v, 0);
			names = n;
			values = v;
			return Success;
		}

		int SetIndexes(OrderedDictionary indexes, object names, object values)
		{
			if (indexes == null)
				return NotFound;
			Array n = names as Array, v = values as Array;
			if (n == null || v == null || n.Length != v.Length)
				return InvalidParam;
			for (int i = 0; i < n.Length; i++)
			{
				string name = n.GetValue(i) as string;
				if (string.IsNullOrEmpty(name))
					return InvalidParam;
				indexes[name] = v.GetValue(i);
			}
			ShowState();
			return Success;
		}

		/// <summary>Clears an index; a value given must be the one it holds.</summary>
		int ClearIndex(OrderedDictionary indexes, string name, object value)
		{
			if (indexes == null)
				return NotFound;
			if (name == null || !indexes.Contains(name))
				return InvalidParam;
			if (value != null && !(value is string && ((string)value).Length == 0)
				&& !string.Equals(Convert.ToString(indexes[name]), Convert.ToString(value)))
				return InvalidParam;
			indexes.Remove(name);
			ShowState();
			return Success;
		}

		public int SetStamp(string bsDBName, int lDocID, int lStampType, int lTransparent, object vbaStampBitmap, object vbaStampData)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			if (doc == null)
				return NotFound;
			if (vbaStampBitmap == null)
				return InvalidImage;
			ViewerStamp stamp;
			if (!doc.Stamps.TryGetValue(lStampType, out stamp))
				doc.Stamps[lStampType] = stamp = new ViewerStamp { Active = true };
			stamp.Bitmap = vbaStampBitmap;
			stamp.Data = vbaStampData;
			stamp.Transparent = lTransparent;
			ShowState();
			if (doc.SourceVault != null && !VaultDocuments.WriteStamp(doc, lStampType, stamp))
				return NotFound;
			return Success;
		}

		public int SetStampWithFile(string bsDBName, int lDocID, int lStampType, int lTransparent, string bsFileName, string bsData)
		{
			if (FindDocument(bsDBName, lDocID) == null)
				return NotFound;
			if (string.IsNullOrEmpty(bsFileName) || !File.Exists(bsFileName))
				return InvalidImage;
			return SetStamp(bsDBName, lDocID, lStampType, lTransparent, File.ReadAllBytes(bsFileName), bsData);
		}

		public int GetStamp(string bsDBName, int lDocID, int lStampType, out object pvbaStampBitmap, out object pvbaStampData)
		{
			pvbaStampBitmap = pvbaStampData = null;
			ViewerStamp stamp;
			int ret = FindStamp(bsDBName, lDocID, lStampType, out stamp);
			if (stamp != null)
			{
				pvbaStampBitmap = stamp.Bitmap;
				pvbaStampData = stamp.Data;
			}
			return ret;
		}

		public int GetStampTextData(string bsDBName, int lDocID, int lStampType, ref object pvbsData)
		{
			ViewerStamp stamp;
			int ret = FindStamp(bsDBName, lDocID, lStampType, out stamp);
			if (stamp != null)
				pvbsData = stamp.Data as string ?? (stamp.Data is byte[] ? Encoding.Unicode.GetString((byte[])stamp.Data) : "");
			return ret;
		}

		public int StampExists(string bsDBName, int lDocID, int lStampType, ref object pvlExists)
		{
			ViewerStamp stamp;
			int ret = FindStamp(bsDBName, lDocID, lStampType, out stamp);
			if (ret == NotFound)
				return ret;
			pvlExists = stamp == null ? 0 : 1;
			return Success;
		}

		public int ClearStamp(string bsDBName, int lDocID, int lStampType)
		{
			ViewerStamp stamp;
			int ret = FindStamp(bsDBName, lDocID, lStampType, out stamp);
			if (stamp != null)
				FindDocument(bsDBName, lDocID).Stamps.Remove(lStampType);
			return ret;
		}

		public int SetStampActive(string bsDBName, int lDocID, int lStampType, int lSetActive)
		{
			ViewerStamp stamp;
			int ret = FindStamp(bsDBName, lDocID, lStampType, out stamp);
			if (stamp != null)
				stamp.Active = lSetActive != 0;
			return ret;
		}

		int FindStamp(string dbName, int docId, int stampType, out ViewerStamp stamp)
		{
			stamp = null;
			ViewerDocument doc = FindDocument(dbName, docId);
			if (doc == null)
				return NotFound;
			return doc.Stamps.TryGetValue(stampType, out stamp) ? Success : NoStamp;
		}

		public int GetSecurityRoles(string bsDBName, out object pvlNumOfRoles, out object pvvaRoleNameArray)
		{
			pvlNumOfRoles = SecurityRoles.Count;
			pvvaRoleNameArray = SecurityRoles.ToArray();
			return Success;
		}

		public int SetDocumentSecurityRole(string bsDocDBName, int lDocID, string bsRoleName)
		{
			ViewerDocument doc = FindDocument(bsDocDBName, lDocID);
			if (doc == null)
				return NotFound;
			if (!SecurityRoles.Contains(bsRoleName))
				return InvalidParam;
			if (!doc.SecurityRoles.Contains(bsRoleName))
				doc.SecurityRoles.Add(bsRoleName);
			return Success;
		}

		public int ClearDocumentSecurityRole(string bsDocDBName, int lDocID, string bsRoleName)
		{
			ViewerDocument doc = FindDocument(bsDocDBName, lDocID);
			if (doc == null)
				return NotFound;
			return doc.SecurityRoles.Remove(bsRoleName) ? Success : InvalidParam;
		}

		public int SetMetaData(string bsDBName, int lDocID, string bsMetaData)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			if (doc == null)
				return NotFound;
			doc.MetaData = bsMetaData;
			return Success;
		}

		public int GetMetaData(string bsDBName, int lDocID, ref object pvbsMetaData)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			if (doc == null)
				return NotFound;
			pvbsMetaData = doc.MetaData ?? "";
			return Success;
		}

		public int ClearMetaData(string bsDBName, int lDocID)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			if (doc == null)
				return NotFound;
			doc.MetaData = null;
			return Success;
		}

		/// <summary>
		/// Locks the current document. A lock another control holds is not released while this
		/// one waits on the same thread, so the wait ends in Timeout at once.
		/// </summary>
		public int AcquireDocLock(int lTimeOutSec)
		{
			return current == null ? NotAllowed : Lock(current);
		}

		public int ReleaseDocLock()
		{
			return locked == null ? NotAllowed : Unlock(locked);
		}

		protected int Lock(ViewerDocument doc)
		{
			string key = LockKey(doc);
			DocumentViewerStandIn holder;
			if (DocLocks.TryGetValue(key, out holder) && holder != this)
				return Timeout;
			if (locked != null && locked != doc)
				Unlock(locked);
			DocLocks[key] = this;
			locked = doc;
			return Success;
		}

		protected int Unlock(ViewerDocument doc)
		{
			if (locked != doc)
				return NotAllowed;
			DocLocks.Remove(LockKey(doc));
			locked = null;
			return Success;
		}

		static string LockKey(ViewerDocument doc)
		{
			return doc.DbName.ToUpperInvariant() + "/" + doc.DocId;
		}

		public int DeleteDocument(string bsDBName, int lDocID)
		{
			ViewerDocument doc = FindDocument(bsDBName, lDocID);
			if (doc == null)
				return NotFound;
			DocumentViewerStandIn holder;
			if (DocLocks.TryGetValue(LockKey(doc), out holder) && holder != this)
				return NotAllowed;
			if (doc.SourceVault != null && !VaultDocuments.Delete(doc))
				return NotFound;
			RemoveDocument(doc);
			return Success;
		}

		/// <summary>Takes a document out of the list; when it was current, none is.</summary>
		protected void RemoveDocument(ViewerDocument doc)
		{
			if (locked == doc)
				Unlock(doc);
			documents.Remove(doc);
			selection.Remove(doc);
			if (current == doc)
			{
				current = null;
				currentPage = 0;
			}
			ShowState();
		}

		/// <summary>Routes the current document to a recipient's inbox: it leaves this list.</summary>
		public int RouteToInbox(string recipName, string inboxName)
		{
			if (current == null)
				return NotAllowed;
			if (string.IsNullOrEmpty(recipName) || string.IsNullOrEmpty(inboxName))
				return InvalidParam;
			current.RoutedTo = recipName + "/" + inboxName;
			RemoveDocument(current);
			return Success;
		}

		public int PropertyTabsDisplay(int lDlgID, int lTabID, int lDisplay)
		{
			PropertyTabs[lDlgID + "/" + lTabID] = lDisplay;
			return Success;
		}

		public int ShowIndexInCreatorColumn(string bsIndexName, string bsColumnName)
		{
			if (string.IsNullOrEmpty(bsIndexName))
				return InvalidParam;
			CreatorColumns[bsIndexName] = bsColumnName;
			return Success;
		}

		public int SetApplicationIcon(int hIcon, int lIconSize)
		{
			ApplicationIcon = hIcon;
			ApplicationIconSize = lIconSize;
			return Success;
		}

		public void AboutBox()
		{
			MessageBox.Show(this, header.Text, "About");
		}
		#endregion

		/// <summary>Shows the list and the current document's state.</summary>
		protected void ShowState()
		{
			showing = true;
			try
			{
				list.BeginUpdate();
				list.Items.Clear();
				foreach (ViewerDocument doc in documents)
					list.Items.Add(doc);
				list.SelectedIndex = current == null ? -1 : documents.IndexOf(current);
				list.EndUpdate();
			}
			finally
			{
				showing = false;
			}
			stamps.Items.Clear();
			if (current == null)
			{
				details.Text = "No document";
				return;
			}
			foreach (int stampType in current.Stamps.Keys)
				stamps.Items.Add(stampType);
			StringBuilder text = new StringBuilder();
			text.AppendFormat("{0}  page {1} of {2}", current, currentPage, current.PageCount);
			text.AppendLine();
			foreach (DictionaryEntry index in current.Indexes)
				text.AppendFormat("{0} = {1};  ", index.Key, index.Value);
			details.Text = text.ToString();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ShowState();
		}
	}
}
