using System;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressUIAdapters
{
	public class CypressAdapter
	{
		#region CypressAdapter State Variables

        /// <summary>
        /// Inbox translation table: the key is the int value of a ToolbarButtonVals member and the
        /// value is the inbox control's own button number. InitToolbarButtonMappings fills it,
        /// GetMappedButtonID reads it from key to value, and GetUnifiedButtonID searches it from
        /// value back to key. The ListDictionary indexer returns null for a key that was never
        /// added, and GetMappedButtonID turns that null into -1.
        /// </summary>
        ListDictionary _inboxButtonMappings = new ListDictionary();
        /// <summary>
        /// Query translation table, shaped like the inbox one but with ToHitPage and DeleteDocument
        /// added. Because ToHitPage takes number 7, every positional button after it sits one
        /// higher than on the inbox control.
        /// </summary>
        ListDictionary _queryButtonMappings = new ListDictionary();
        /// <summary>
        /// Scan translation table, with its own set of buttons (batch, page-moving and release
        /// actions) and no first, previous, next or last page buttons. Only ZoomIn, ZoomOut,
        /// SendTo, CodingPane, Help and Security also appear in the other tables.
        /// </summary>
        ListDictionary _scanButtonMappings = new ListDictionary();
        /// <summary>
        /// Holds at most one subscriber per public event, keyed by the event's name string. The add
        /// accessors store the caller's delegate here and the relay handlers cast it back to the
        /// matching EventHandler&lt;T&gt; type. ListDictionary.Add rejects a key that is already
        /// present, so a second subscription to the same event throws ArgumentException instead of
        /// combining delegates.
        /// </summary>
        ListDictionary _delegates = new ListDictionary();

        /// <summary>
        /// Only one of these three fields is non-null once the public constructor returns, and that
        /// field decides every branch below. Members test the fields in different orders (inbox
        /// first in most, query first in ShowBrowserTree, inbox then scan in DocuVault), and this
        /// gives the same result only because a single field is ever set.
        /// </summary>
        private AxCYPRESSWEBUILib.AxCypressWebUI _queryOcx = null;
        private AxCYPRESSINBOXLib.AxCypressInbox _inboxOcx = null;
        private AxCYPRESSSCANLib.AxCypressScan _scanOcx = null;

        /// <summary>
        /// Expression most recently passed to DoQuery while a query control is present, readable
        /// through LastQuery. It stays empty on inbox and scan adapters, where DoQuery returns
        /// before recording anything.
        /// </summary>
        private string _lastQry = "";
        /// <summary>
        /// Connection string taken from ClientLocator at construction and replaced by the DocuVault
        /// setter. DoQuery writes it back onto the query control before every query, so this field,
        /// not the control's property, is the value that counts for queries.
        /// </summary>
        private string _docuVault = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Keeps outside code from making an adapter with no control; the only public route is the
        /// AxHost constructor, which either binds a control or throws.
        /// </summary>
        private CypressAdapter(){}

		/// <summary>
		/// Tries the argument as the query control, then as the inbox, then as the scan control,
		/// and throws InvalidCastException if none of the casts succeeds. Each branch points its
		/// control at the connection string and sets start-up options before the button tables are
		/// built, so a new adapter is ready for toolbar and event use.
		/// </summary>
		public CypressAdapter(AxHost ocx)
		{
			ArgumentValidator.ValidateNonNullReference( ocx, "ocx", "CypressAdapter.CypressAdapter" );

			// The connection string comes from a static locator rather than from the caller, so
			// each adapter starts from whatever value the locator returns at this moment; callers
			// can change it afterwards through DocuVault.
			string docuvault = VelraZo.DMCommon.ClientLocator.CypressConnectionString;
			_docuVault = docuvault;
			_queryOcx = ocx as AxCYPRESSWEBUILib.AxCypressWebUI;
			if (_queryOcx != null)
			{
				_queryOcx.DocuVault = docuvault;
				_queryOcx.LogoffOnLeave = 1;
				_queryOcx.AllowCancelQuery = false;                
				// The enum value is converted with Convert.ToInt16 because the control takes a
				// short; MediumQuality is 2, so the query control starts with quality 2.
				_queryOcx.ImageQuality = Convert.ToInt16(CypressAdapter.ImageQualityType.MediumQuality);                
			}
			else
			{
				_inboxOcx = ocx as AxCYPRESSINBOXLib.AxCypressInbox;
				if (_inboxOcx != null)
				{
					_inboxOcx.DocuVault = docuvault;
					_inboxOcx.LogoffOnLeave = 1;
					// Only the inbox gets a refresh interval here; a scan control keeps its own
					// default until a caller sets RefreshInterval.
					_inboxOcx.RefreshInterval = 2;
					_inboxOcx.ImageQuality = Convert.ToInt16(CypressAdapter.ImageQualityType.MediumQuality);
				}
				else
				{
					_scanOcx = ocx as AxCYPRESSSCANLib.AxCypressScan;
					// None of the three casts matched, so the adapter would have no control to
					// forward to, and construction stops here.
					if (_scanOcx == null) throw new InvalidCastException();
					_scanOcx.DocuVault = docuvault;
					_scanOcx.LogoffOnLeave = 1;
					// Scan-only defaults: batch-level stamps are enabled and batch renaming starts
					// disabled, which the EnableBatchRename property can later switch on.
					_scanOcx.EnableBatchLevelStamp = true;
					_scanOcx.EnableBatchRename = false;
					// The scan control starts at NoQuality (0), unlike the viewers, which start at
					// MediumQuality (2).
					_scanOcx.ImageQuality = Convert.ToInt16(CypressAdapter.ImageQualityType.NoQuality);
				}
			}
			// Application.DoEvents processes the pending window messages once the properties are
			// set and before the tables are filled; the DocuVault setter and DoQuery make the same
			// call right after assigning DocuVault.
			Application.DoEvents();
            // The tables must exist before any toolbar event can be relayed, since the button
            // relay handlers search them to translate ids.
            this.InitToolbarButtonMappings();
        }

        #endregion

        #region State Properties

		#region Properties used in all Adapters

		/// <summary>
		/// Shared by all three controls. The inbox is checked first, then the query control, and
		/// the scan control is used when neither is set, so neither accessor has a default value.
		/// </summary>
		public virtual int ImageQuality
		{
			get
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ImageQuality;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ImageQuality;
				}
				return _scanOcx.ImageQuality;
			}
			set
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ImageQuality = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ImageQuality = value;
				}
				else
				{
					_scanOcx.ImageQuality = value;
				}
			}
		}

	    /// <summary>
	    /// Same three-way dispatch as ImageQuality; the title text passes to and from the control
	    /// unchanged.
	    /// </summary>
	    public virtual string LogoffDlgTitle
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogoffDlgTitle;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogoffDlgTitle;
				}
				return _scanOcx.LogoffDlgTitle;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogoffDlgTitle = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogoffDlgTitle = value;
				}
				else
				{
					_scanOcx.LogoffDlgTitle = value;
				}
			}
		}

		/// <summary>
		/// The constructor sets this to 1 on every control; this property lets callers read it back
		/// or change it later, using the same inbox, query, scan order.
		/// </summary>
		public virtual short LogoffOnLeave
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogoffOnLeave;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogoffOnLeave;
				}
				return _scanOcx.LogoffOnLeave;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogoffOnLeave = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogoffOnLeave = value;
				}
				else
				{
					_scanOcx.LogoffOnLeave = value;
				}
			}
		}

	    /// <summary>
	    /// Same three-way dispatch as LogoffDlgTitle, for the logon dialog's title.
	    /// </summary>
	    public virtual string LogonDlgTitle
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogonDlgTitle;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogonDlgTitle;
				}
				return _scanOcx.LogonDlgTitle;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogonDlgTitle = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogonDlgTitle = value;
				}
				else
				{
					_scanOcx.LogonDlgTitle = value;
				}
			}
		}

	    /// <summary>
	    /// Same three-way dispatch; the domain string is passed through without checks or trimming.
	    /// </summary>
	    public virtual string LogonDomain
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.LogonDomain;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.LogonDomain;
				}
				return _scanOcx.LogonDomain;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.LogonDomain = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.LogonDomain = value;
				}
				else
				{
					_scanOcx.LogonDomain = value;
				}
			}
		}

		#endregion

		#region Properties used in the Inbox and Scan Adapters

	    /// <summary>
	    /// Only the inbox and scan controls carry this value. On a query adapter the getter returns
	    /// 0 and the setter does nothing, so callers can set it without checking the control type.
	    /// </summary>
	    public virtual int RefreshInterval
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.RefreshInterval;
				}
				else if (_scanOcx != null)
				{
					return _scanOcx.RefreshInterval;
				}
				return 0;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.RefreshInterval = value;
				}
				else if (_scanOcx != null)
				{
					_scanOcx.RefreshInterval = value;
				}
			}
		}

		#endregion
		
		#region Properties used in the Query and Inbox Adapters

		/// <summary>
		/// Valid only on a query adapter: the query field is read with no null check, so the caller
		/// must know the adapter wraps the query control.
		/// </summary>
		public virtual short BrowserTreePos
		{
			get 
			{
				return _queryOcx.BrowserTreePos;
			}
			set 
			{
				_queryOcx.BrowserTreePos = value;
			}
		}
		
	    /// <summary>
	    /// Inbox-only column header text; the inbox field is used with no null check, so this and
	    /// the other ColHdr properties require an inbox adapter.
	    /// </summary>
	    public virtual string ColHdrCreated
        {
            get
            {
                return _inboxOcx.ColHdrCreated;
            }
            set
            {
                _inboxOcx.ColHdrCreated = value;
            }
        }

        /// <summary>
        /// Inbox-only, like ColHdrCreated; the string goes to the control as given.
        /// </summary>
        public virtual string ColHdrCreator
        {
            get
            {
                return _inboxOcx.ColHdrCreator;
            }
            set
            {
                _inboxOcx.ColHdrCreator = value;
            }
        }

	    /// <summary>
	    /// Inbox-only header for the subject column; same precondition as the other ColHdr
	    /// properties.
	    /// </summary>
	    public virtual string ColHdrSubject
        {
            get
            {
                return _inboxOcx.ColHdrSubject;
            }
            set
            {
                _inboxOcx.ColHdrSubject = value;
            }
        }

	    /// <summary>
	    /// Inbox-only header for the title column; same precondition as the other ColHdr
	    /// properties.
	    /// </summary>
	    public virtual string ColHdrTitle
        {
            get
            {
                return _inboxOcx.ColHdrTitle;
            }
            set
            {
                _inboxOcx.ColHdrTitle = value;
            }
        }

		/// <summary>
		/// Query-only, read and written with no null check; pairs with DdocId to name one record.
		/// </summary>
		public virtual string DdocDbase
		{
			get 
			{
				return _queryOcx.DdocDbase;
			}
			set 
			{
				_queryOcx.DdocDbase = value;
			}
		}

		/// <summary>
		/// Query-only companion of DdocDbase; the control keeps the id as an int.
		/// </summary>
		public virtual int DdocId
		{
			get 
			{
				return _queryOcx.DdocId;
			}
			set 
			{
				_queryOcx.DdocId = value;
			}
		}
		
	    /// <summary>
	    /// Inbox-only color string, passed to the control unchanged; nothing here checks its
	    /// format.
	    /// </summary>
	    public virtual string DocBGColor
        {
            get
            {
                return _inboxOcx.DocBGColor;
            }
            set
            {
                _inboxOcx.DocBGColor = value;
            }
        }

		/// <summary>
		/// Query-only sort selector; the short is forwarded as is, with no range check here.
		/// </summary>
		public virtual short DocSortingType
		{
			get
			{
				return _queryOcx.DocSortingType;
			}
			set
			{
				_queryOcx.DocSortingType = value;
			}
		}

	    /// <summary>
	    /// Unlike the other shared properties, this one checks the inbox, then the scan control,
	    /// and uses the query control last. The setter also keeps _docuVault in step and then pumps
	    /// messages with Application.DoEvents. The getter reads the control itself, not the cached
	    /// field.
	    /// </summary>
	    public virtual string DocuVault
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.DocuVault;
				}
				else if (_scanOcx != null)
				{
					return _scanOcx.DocuVault;
				}
				return _queryOcx.DocuVault;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.DocuVault = value;
				}
				else if (_scanOcx != null)
				{
					_scanOcx.DocuVault = value;
				}
				else
				{
					_queryOcx.DocuVault = value;
				}
				// Updating the cache means the next DoQuery pushes this value onto the query
				// control rather than the one read at construction.
				_docuVault = value;
				Application.DoEvents();
			}
		}

	    /// <summary>
	    /// Inbox-only; the control's member is DticID and holds a double, so the value keeps its
	    /// fractional form.
	    /// </summary>
	    public virtual double DticId
        {
            get
            {
                return _inboxOcx.DticID;
            }
            set
            {
                _inboxOcx.DticID = value;
            }
        }

		/// <summary>
		/// Inbox-only link string, forwarded with no null check on the inbox field.
		/// </summary>
		public virtual string DticLink
		{
			get 
			{
				return _inboxOcx.DticLink;
			}
			set 
			{
				_inboxOcx.DticLink = value;
			}
		}

		/// <summary>
		/// Query and inbox only. A scan adapter reads 0 and ignores writes, so a 0 cannot tell
		/// "scan adapter" apart from a stored 0.
		/// </summary>
		public virtual short EmailClient
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.EmailClient;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.EmailClient;
				}
				return 0;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.EmailClient = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.EmailClient = value;
				}
			}
		}

	    /// <summary>
	    /// Inbox-only; forwards to the control's FolderID, a double like DticId.
	    /// </summary>
	    public virtual double FolderId
        {
            get
            {
                return _inboxOcx.FolderID;
            }
            set
            {
                _inboxOcx.FolderID = value;
            }
        }

	    /// <summary>
	    /// Same pattern as EmailClient: 0 and no-op on a scan adapter.
	    /// </summary>
	    public virtual short FontLoading
        {
            get
            {
                if (_inboxOcx != null)
                {
                    return _inboxOcx.FontLoading;
                }
                else if (_queryOcx != null)
                {
                    return _queryOcx.FontLoading;
                }
                return 0;
            }
            set
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.FontLoading = value;
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.FontLoading = value;
                }
            }
        }

	    /// <summary>
	    /// Query-only initial query string, stored on the control; DoQuery does not read it.
	    /// </summary>
	    public virtual string InitQuery
		{
			get 
			{
				return _queryOcx.InitQuery;
			}
			set 
			{
				_queryOcx.InitQuery = value;
			}
		}
		
	    /// <summary>
	    /// Inbox-only color string, like DocBGColor.
	    /// </summary>
	    public virtual string ListBGColor
        {
            get
            {
                return _inboxOcx.ListBGColor;
            }
            set
            {
                _inboxOcx.ListBGColor = value;
            }
        }

		/// <summary>
		/// Query-only limit, forwarded with no range check here; QueryPageLimit is the page
		/// counterpart.
		/// </summary>
		public virtual int QueryDocLimit
		{
			get 
			{
				return _queryOcx.QueryDocLimit;
			}
			set 
			{
				_queryOcx.QueryDocLimit = value;
			}
		}

		/// <summary>
		/// Query-only short setting, forwarded unchanged.
		/// </summary>
		public virtual short QueryLevel
		{
			get 
			{
				return _queryOcx.QueryLevel;
			}
			set 
			{
				_queryOcx.QueryLevel = value;
			}
		}

		/// <summary>
		/// Query-only limit, counterpart of QueryDocLimit.
		/// </summary>
		public virtual int QueryPageLimit
		{
			get 
			{
				return _queryOcx.QueryPageLimit;
			}
			set 
			{
				_queryOcx.QueryPageLimit = value;
			}
		}

	    /// <summary>
	    /// Read-only and query-only; there is no setter because the value comes from the control.
	    /// </summary>
	    public virtual int ReadyState
		{
			get 
			{
				return _queryOcx.ReadyState;
			}
		}

		/// <summary>
		/// Inbox-only, paired with RecipId; the inbox field is used with no null check.
		/// </summary>
		public virtual string RecipDbase
		{
			get 
			{
				return _inboxOcx.RecipDbase;
			}
			set 
			{
				_inboxOcx.RecipDbase = value;
			}
		}

		/// <summary>
		/// Inbox-only; forwards to the control's RecipID.
		/// </summary>
		public virtual int RecipId
		{
			get 
			{
				return _inboxOcx.RecipID;
			}
			set 
			{
				_inboxOcx.RecipID = value;
			}
		}

		/// <summary>
		/// Inbox-only short flag, forwarded unchanged.
		/// </summary>
		public virtual short ShowAllRecip
		{
			get 
			{
				return _inboxOcx.ShowAllRecip;
			}
			set 
			{
				_inboxOcx.ShowAllRecip = value;
			}
		}

	    /// <summary>
	    /// The query control is checked before the inbox here; a scan adapter reads false and
	    /// ignores writes.
	    /// </summary>
	    public virtual bool ShowBrowserTree
		{
			get 
			{
				if (_queryOcx != null)
				{
					return _queryOcx.ShowBrowserTree;
				}
				else if (_inboxOcx != null)
				{
					return _inboxOcx.ShowBrowserTree;
				}
				return false;
			}
			set 
			{
				if (_queryOcx != null)
				{
					_queryOcx.ShowBrowserTree = value;
				}
				else if (_inboxOcx != null)
				{
					_inboxOcx.ShowBrowserTree = value;
				}
			}
		}

		/// <summary>
		/// Inbox-only; forwards to the control's ShowRecentDTIC.
		/// </summary>
		public virtual short ShowRecentDtic
        {
            get
            {
                return _inboxOcx.ShowRecentDTIC;
            }
            set
            {
                _inboxOcx.ShowRecentDTIC = value;
            }
        }

		/// <summary>
		/// Same pattern as EmailClient: query and inbox, 0 and no-op on a scan adapter.
		/// </summary>
		public virtual short ShowStickyNote
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ShowStickyNote;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ShowStickyNote;
				}
				return 0;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ShowStickyNote = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ShowStickyNote = value;
				}
			}
		}

		/// <summary>
		/// Query-only int setting, forwarded unchanged.
		/// </summary>
		public virtual int TitleGen
		{
			get 
			{
				return _queryOcx.TitleGen;
			}
			set 
			{
				_queryOcx.TitleGen = value;
			}
		}

	    /// <summary>
	    /// All three controls, scan used when neither viewer is set; the string goes straight to
	    /// the control.
	    /// </summary>
	    public virtual string ToolbarButtons
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarButtons;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarButtons;
				}
				return _scanOcx.ToolbarButtons;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarButtons = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarButtons = value;
				}
				else
				{
					_scanOcx.ToolbarButtons = value;
				}
			}
		}

	    /// <summary>
	    /// All three controls, same dispatch order as ToolbarButtons.
	    /// </summary>
	    public virtual short ToolbarPos
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarPos;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarPos;
				}
				return _scanOcx.ToolbarPos;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarPos = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarPos = value;
				}
				else
				{
					_scanOcx.ToolbarPos = value;
				}
			}
		}

	    /// <summary>
	    /// All three controls; the value is an int, unlike the short ToolbarPos.
	    /// </summary>
	    public virtual int ToolbarVisible
		{
			get 
			{
				if (_inboxOcx != null)
				{
					return _inboxOcx.ToolbarVisible;
				}
				else if (_queryOcx != null)
				{
					return _queryOcx.ToolbarVisible;
				}
				return _scanOcx.ToolbarVisible;
			}
			set 
			{
				if (_inboxOcx != null)
				{
					_inboxOcx.ToolbarVisible = value;
				}
				else if (_queryOcx != null)
				{
					_queryOcx.ToolbarVisible = value;
				}
				else
				{
					_scanOcx.ToolbarVisible = value;
				}
			}
		}

	    /// <summary>
	    /// Inbox-only color string, like DocBGColor and ListBGColor.
	    /// </summary>
	    public virtual string TreeBGColor
        {
            get
            {
                return _inboxOcx.TreeBGColor;
            }
            set
            {
                _inboxOcx.TreeBGColor = value;
            }
        }
        #endregion

        #region Properties used in the Scan Adapter 

	    /// <summary>
	    /// Scan-only flag, read and written with no null check; the three properties after it share
	    /// that precondition.
	    /// </summary>
	    public virtual bool HideProperty
		{
			get
			{
				return _scanOcx.HideProperty;
			}
			set
			{
				_scanOcx.HideProperty = value;
			}
		}

		/// <summary>
		/// Scan-only, same precondition as HideProperty.
		/// </summary>
		public virtual bool HideSecTabs
		{
			get
			{
				return _scanOcx.HideSecTabs;
			}
			set
			{
				_scanOcx.HideSecTabs = value;
			}
		}

		/// <summary>
		/// Scan-only; the constructor starts it at false.
		/// </summary>
		public virtual bool EnableBatchRename
		{
			get
			{
				return _scanOcx.EnableBatchRename;
			}
			set
			{
				_scanOcx.EnableBatchRename = value;
			}
		}

		/// <summary>
		/// The control exposes this button's visibility by number; 101 is the same number
		/// InitToolbarButtonMappings gives CodingPane in all three tables.
		/// </summary>
		public virtual bool ShowCodingPaneToolbarButton
		{
			get
			{
				return _scanOcx.ShowToolbarButton101;
			}
			set
			{
				_scanOcx.ShowToolbarButton101 = value;
			}
		}
		#endregion

		#region Properties used in both the Inbox and Query Adapters

	    /// <summary>
	    /// Inbox and query only; a scan adapter reads an empty string and ignores writes.
	    /// </summary>
	    public virtual string InitOutputRecipCrit
        {
            get
            {
                if (_inboxOcx != null)
                {
                    return _inboxOcx.InitOutputRecipCrit;
                }
                else if (_queryOcx != null)
                {
                    return _queryOcx.InitOutputRecipCrit;
                }
                return "";
            }
            set
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.InitOutputRecipCrit = value;
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.InitOutputRecipCrit = value;
                }
            }
        }

	    /// <summary>
	    /// Same pattern as InitOutputRecipCrit: empty string and no-op on a scan adapter.
	    /// </summary>
	    public virtual string DocumentTitle
        {
            get
            {
                if (_inboxOcx != null)
                {
                    return _inboxOcx.DocumentTitle;
                }
                else if (_queryOcx != null)
                {
                    return _queryOcx.DocumentTitle;
                }
                return "";
            }
            set
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.DocumentTitle = value;
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.DocumentTitle = value;
                }
            }
        }

	    /// <summary>
	    /// Only the inbox holds this value: query and scan adapters both read an empty string, and
	    /// the setter reaches the control only on an inbox adapter.
	    /// </summary>
	    public virtual string DocumentTicketTitle
        {
            get
            {
                if (_inboxOcx != null)
                {
                    return _inboxOcx.DocumentTicketTitle;
                }
                else if (_queryOcx != null)
                {
                    return "";
                }
                return "";
            }
            set
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.DocumentTicketTitle = value;
                }
            }
        }

	    /// <summary>
	    /// The getter reads the inbox or the query control and returns -1 on a scan adapter. The
	    /// setter writes only to the inbox, so on a query adapter an assignment does not change
	    /// what the getter returns.
	    /// </summary>
	    public virtual int EnableDocLevelMetaData
        {
            get
            {
                if (_inboxOcx != null)
                {
                    return _inboxOcx.EnableDocLevelMetaData;
                }
                else if (_queryOcx != null)
                {
                    return _queryOcx.EnableDocLevelMetaData;
                }
                return -1;
            }
            set
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.EnableDocLevelMetaData = value;
                }
            }
        }
		#endregion

		#region Properties used in the Query Adapter only

		/// <summary>
		/// Converts the control's short flag to bool: any nonzero short reads as true (1 and -1
		/// both give true). Writing true stores 1 and false stores 0. Inbox and scan adapters read
		/// false and ignore writes.
		/// </summary>
		public virtual bool ShowExpiredDocs
		{
			get
			{
				if (_queryOcx != null)
				{
					if (_queryOcx.ShowExpiredDoc != 0)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (_queryOcx != null)
				{
					// Both branches are cast to short because a conditional over two int literals
					// would give an int.
					_queryOcx.ShowExpiredDoc = (value == true) ? (short)1 : (short)0;
				}
			}
		}

		/// <summary>
		/// Query-only; the constructor starts it at false, and other adapters read false and ignore
		/// writes.
		/// </summary>
		public virtual bool AllowCancelQuery
		{
			get
			{
				if (_queryOcx != null)
				{
					return _queryOcx.AllowCancelQuery;
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (_queryOcx != null)
				{
					_queryOcx.AllowCancelQuery = value;
				}
			}
		}
		#endregion

		#endregion

        #region Event Handler Registration Methods

        /// <summary>
        /// Subscribing hooks the private relay on the inbox or query control and stores the
        /// caller's delegate under "DocumentChanged" for that relay to find. On a scan adapter the
        /// accessor returns before storing, so the subscription has no effect. Removing unhooks the
        /// relay and deletes the key whatever delegate is passed.
        /// </summary>
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.AfterDocumentChange += new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEventHandler(this.InboxAfterDocumentChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.AfterDocumentChange += new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEventHandler(this.QueryAfterDocumentChange);
                }
                else
                {
                    return;
                }
                // The key string must match the one the relay handler indexes; if one changes
                // without the other, the relay's lookup returns null.
                _delegates.Add("DocumentChanged", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    // A freshly built delegate can unsubscribe the earlier one because delegate
                    // equality compares the target object and the method, and both are this
                    // adapter and the same handler.
                    _inboxOcx.AfterDocumentChange -= new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEventHandler(this.InboxAfterDocumentChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.AfterDocumentChange -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEventHandler(this.QueryAfterDocumentChange);
                }
                else
                {
                    return;
                }
                // ListDictionary.Remove does nothing when the key is absent, so removing a
                // subscriber that was never added does not throw.
                _delegates.Remove("DocumentChanged");
            }
        }

        /// <summary>
        /// Inbox and query only, like DocumentChanged. A scan control's page changes go to
        /// BatchPageChanged, which hooks the scan control's own AfterPageChange.
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.AfterPageChange += new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEventHandler(this.InboxAfterPageChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.AfterPageChange += new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEventHandler(this.QueryAfterPageChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("PageChanged", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.AfterPageChange -= new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEventHandler(this.InboxAfterPageChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.AfterPageChange -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEventHandler(this.QueryAfterPageChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("PageChanged");
            }
        }

        /// <summary>
        /// The before-change counterpart of DocumentChanged. Its relay copies the subscriber's
        /// ReturnCode back to the control, so this is the event where a subscriber answers the
        /// pending change.
        /// </summary>
        public event EventHandler<DocumentChangingEventArgs> DocumentChanging
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.BeforeDocumentChange += new AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEventHandler(this.InboxBeforeDocumentChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.BeforeDocumentChange += new AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEventHandler(this.QueryBeforeDocumentChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("DocumentChanging", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.BeforeDocumentChange -= new AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEventHandler(this.InboxBeforeDocumentChange);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.BeforeDocumentChange -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEventHandler(this.QueryBeforeDocumentChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("DocumentChanging");
            }
        }

        /// <summary>
        /// All three controls raise button clicks. The final branch assumes the query control when
        /// neither the inbox nor the scan field is set, so this accessor always stores the
        /// delegate.
        /// </summary>
        public event EventHandler<OnButtonClickedEventArgs> OnButtonClicked
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnButtonClicked += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEventHandler(this.InboxOnButtonClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnButtonClicked += new AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEventHandler(this.ScanOnButtonClicked);
                }
                else
                {
                    _queryOcx.OnButtonClicked += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEventHandler(this.QueryOnButtonClicked);
                }
                _delegates.Add("OnButtonClicked", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnButtonClicked -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEventHandler(this.InboxOnButtonClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnButtonClicked -= new AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEventHandler(this.ScanOnButtonClicked);
                }
                else
                {
                    _queryOcx.OnButtonClicked -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEventHandler(this.QueryOnButtonClicked);
                }
                _delegates.Remove("OnButtonClicked");
            }
        }

        /// <summary>
        /// Inbox and query only; on a scan adapter the subscription returns before storing
        /// anything.
        /// </summary>
        public event EventHandler<OnEmailEventArgs> OnEmail
        {
            add
            {
                if (_inboxOcx != null)
            	{
            		_inboxOcx.OnEmail += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEventHandler(this.InboxOnEmail);
            	}
                else if (_queryOcx != null)
            	{
            		_queryOcx.OnEmail += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEventHandler(this.QueryOnEmail);
            	}
                else
                {
                    return;
                }
                _delegates.Add("OnEmail", value);
            }
            remove
            {
                if (_inboxOcx != null)
            	{
            		_inboxOcx.OnEmail -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEventHandler(this.InboxOnEmail);
            	}
                else if (_queryOcx != null)
            	{
            		_queryOcx.OnEmail -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEventHandler(this.QueryOnEmail);
            	}
                else
                {
                    return;
                }
                _delegates.Remove("OnEmail");
            }
        }

        /// <summary>
        /// All three controls are checked explicitly. The delegate is stored after the branches
        /// even if none matched, which cannot happen for an adapter made by the public constructor.
        /// </summary>
        public event EventHandler<OnInactiveStampDblClickedEventArgs> OnInactiveStampDblClicked
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnInactiveStampDblClicked += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(this.InboxOnInactiveStampDblClicked);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnInactiveStampDblClicked += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(this.QueryOnInactiveStampDblClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnInactiveStampDblClicked += new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEventHandler(this.ScanOnInactiveStampDblClicked);
                }
                _delegates.Add("OnInactiveStampDblClicked", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnInactiveStampDblClicked -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(this.InboxOnInactiveStampDblClicked);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnInactiveStampDblClicked -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(this.QueryOnInactiveStampDblClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnInactiveStampDblClicked -= new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEventHandler(this.ScanOnInactiveStampDblClicked);
                }
                _delegates.Remove("OnInactiveStampDblClicked");
            }
        }

        /// <summary>
        /// Single-click counterpart of OnInactiveStampDblClicked, with the same three-way hook.
        /// </summary>
        public event EventHandler<OnInactiveStampClickedEventArgs> OnInactiveStampClicked
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnInactiveStampClicked += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEventHandler(this.InboxOnInactiveStampClicked);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnInactiveStampClicked += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEventHandler(this.QueryOnInactiveStampClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnInactiveStampClicked += new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEventHandler(this.ScanOnInactiveStampClicked);
                }
                _delegates.Add("OnInactiveStampClicked", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnInactiveStampClicked -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEventHandler(this.InboxOnInactiveStampClicked);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnInactiveStampClicked -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEventHandler(this.QueryOnInactiveStampClicked);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnInactiveStampClicked -= new AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEventHandler(this.ScanOnInactiveStampClicked);
                }
                _delegates.Remove("OnInactiveStampClicked");
            }
        }

        /// <summary>
        /// Same three-way hook as the inactive-stamp events; its relay passes the control's allowed
        /// value through one way only.
        /// </summary>
        public event EventHandler<OnStampAllowedEventArgs> OnStampAllowed
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnStampAllowed += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEventHandler(this.InboxOnStampAllowed);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnStampAllowed += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEventHandler(this.QueryOnStampAllowed);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnStampAllowed += new AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEventHandler(this.ScanOnStampAllowed);
                }
                _delegates.Add("OnStampAllowed", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnStampAllowed -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEventHandler(this.InboxOnStampAllowed);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnStampAllowed -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEventHandler(this.QueryOnStampAllowed);
                }
                else if (_scanOcx != null)
                {
                    _scanOcx.OnStampAllowed -= new AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEventHandler(this.ScanOnStampAllowed);
                }
                _delegates.Remove("OnStampAllowed");
            }
        }

        /// <summary>
        /// Inbox and query only; on a scan adapter the subscription has no effect.
        /// </summary>
        public event EventHandler<OnFaxEventArgs> OnFax
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnFax += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEventHandler(this.InboxOnFax);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnFax += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEventHandler(this.QueryOnFax);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnFax", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnFax -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEventHandler(this.InboxOnFax);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnFax -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEventHandler(this.QueryOnFax);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnFax");
            }
        }

        /// <summary>
        /// Inbox and query only, like OnFax.
        /// </summary>
        public event EventHandler<OnPrintEventArgs> OnPrint
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnPrint += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEventHandler(this.InboxOnPrint);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnPrint += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEventHandler(this.QueryOnPrint);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnPrint", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnPrint -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEventHandler(this.InboxOnPrint);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnPrint -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEventHandler(this.QueryOnPrint);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnPrint");
            }
        }

        /// <summary>
        /// All three controls, with the scan control in the final branch as in OnButtonClicked.
        /// </summary>
        public event EventHandler<OnRouteEventArgs> OnRoute
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnRoute += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEventHandler(this.InboxOnRoute);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnRoute += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEventHandler(this.QueryOnRoute);
                }
                else
                {
                    _scanOcx.OnRoute += new AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEventHandler(this.ScanOnRoute);
                }
                _delegates.Add("OnRoute", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnRoute -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEventHandler(this.InboxOnRoute);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnRoute -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEventHandler(this.QueryOnRoute);
                }
                else
                {
                    _scanOcx.OnRoute -= new AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEventHandler(this.ScanOnRoute);
                }
                _delegates.Remove("OnRoute");
            }
        }

        /// <summary>
        /// Inbox only. The scan control's selection changes are published separately through
        /// OnSelChanged with a different argument type.
        /// </summary>
        public event EventHandler<OnSelectionChangedEventArgs> OnSelectionChanged
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnSelectionChanged += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEventHandler(this.InboxOnSelectionChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnSelectionChanged", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnSelectionChanged -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEventHandler(this.InboxOnSelectionChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnSelectionChanged");
            }
        }

        /// <summary>
        /// All three controls; the scan relay places a batch id where the viewers place a document
        /// id.
        /// </summary>
        public event EventHandler<OnStampActivatedEventArgs> OnStampActivate
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnStampActivate += new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEventHandler(this.InboxOnStampActivate);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnStampActivate += new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEventHandler(this.QueryOnStampActivate);
                }
                else
                {
                    _scanOcx.OnStampActivate += new AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEventHandler(this.ScanOnStampActivate);
                }
                _delegates.Add("OnStampActivate", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.OnStampActivate -= new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEventHandler(this.InboxOnStampActivate);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.OnStampActivate -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEventHandler(this.QueryOnStampActivate);
                }
                else
                {
                    _scanOcx.OnStampActivate -= new AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEventHandler(this.ScanOnStampActivate);
                }
                _delegates.Remove("OnStampActivate");
            }
        }

        /// <summary>
        /// Scan-only, like every event from here to OnApply except RequestActivatingStamp and
        /// TicketViewChanged. On an inbox or query adapter the subscription returns before storing
        /// the delegate.
        /// </summary>
        public event EventHandler<BatchChangedEventArgs> BatchChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchChange += new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEventHandler(this.ScanAfterBatchChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("BatchChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchChange -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEventHandler(this.ScanAfterBatchChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("BatchChanged");
            }
        }

        /// <summary>
        /// Hooks the scan control's AfterPageChange, which is a different event type from the
        /// viewers' AfterPageChange behind PageChanged, so scan page changes reach only this event.
        /// </summary>
        public event EventHandler<BatchPageChangedEventArgs> BatchPageChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageChange += new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEventHandler(this.ScanAfterBatchPageChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("BatchPageChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageChange -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEventHandler(this.ScanAfterBatchPageChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("BatchPageChanged");
            }
        }

        /// <summary>
        /// Scan-only before-change event; its relay writes the subscriber's ReturnCode back, as
        /// DocumentChanging does for the viewers.
        /// </summary>
        public event EventHandler<BatchChangingEventArgs> BatchChanging
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.BeforeBatchChange += new AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEventHandler(this.ScanBeforeBatchChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("BatchChanging", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.BeforeBatchChange -= new AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEventHandler(this.ScanBeforeBatchChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("BatchChanging");
            }
        }

        /// <summary>
        /// Scan-only release notification.
        /// </summary>
        public event EventHandler<OnReleasedEventArgs> OnRelease
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnRelease += new AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEventHandler(this.ScanOnRelease);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnRelease", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnRelease -= new AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEventHandler(this.ScanOnRelease);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnRelease");
            }
        }

        /// <summary>
        /// All three controls; its relays write the subscriber's ReturnCode back to the control.
        /// </summary>
        public event EventHandler<RequestActivatingStampEventArgs> RequestActivatingStamp
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.RequestActivatingStamp += new AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEventHandler(this.InboxRequestActivatingStamp);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.RequestActivatingStamp += new AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEventHandler(this.QueryRequestActivatingStamp);
                }
                else
                {
                    _scanOcx.RequestActivatingStamp += new AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEventHandler(this.ScanRequestActivatingStamp);
                }
                _delegates.Add("RequestActivatingStamp", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.RequestActivatingStamp -= new AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEventHandler(this.InboxRequestActivatingStamp);
                }
                else if (_queryOcx != null)
                {
                    _queryOcx.RequestActivatingStamp -= new AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEventHandler(this.QueryRequestActivatingStamp);
                }
                else
                {
                    _scanOcx.RequestActivatingStamp -= new AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEventHandler(this.ScanRequestActivatingStamp);
                }
                _delegates.Remove("RequestActivatingStamp");
            }
        }

        /// <summary>
        /// Republishes the scan control's AfterPageCntChanged under a spelled-out name.
        /// </summary>
        public event EventHandler<PageCountChangedEventArgs> PageCountChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageCntChanged += new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEventHandler(this.ScanAfterPageCountChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("PageCountChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageCntChanged -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEventHandler(this.ScanAfterPageCountChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("PageCountChanged");
            }
        }

        /// <summary>
        /// Scan-only, paired with PageMoved; both carry only a database name and a batch id.
        /// </summary>
        public event EventHandler<PageMovingEventArgs> PageMoving
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.BeforePageMoved += new AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEventHandler(this.ScanBeforePageMoved);
                }
                else
                {
                    return;
                }
                _delegates.Add("PageMoving", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.BeforePageMoved -= new AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEventHandler(this.ScanBeforePageMoved);
                }
                else
                {
                    return;
                }
                _delegates.Remove("PageMoving");
            }
        }

        /// <summary>
        /// After-move counterpart of PageMoving.
        /// </summary>
        public event EventHandler<PageMovedEventArgs> PageMoved
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageMoved += new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEventHandler(this.ScanAfterPageMoved);
                }
                else
                {
                    return;
                }
                _delegates.Add("PageMoved", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageMoved -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEventHandler(this.ScanAfterPageMoved);
                }
                else
                {
                    return;
                }
                _delegates.Remove("PageMoved");
            }
        }

        /// <summary>
        /// Hooks the scan control's AfterBatchStatusChanged: the scan control reports a batch
        /// status, published here under the DocStatus name.
        /// </summary>
        public event EventHandler<DocStatusChangedEventArgs> DocStatusChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchStatusChanged += new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEventHandler(this.ScanAfterDocStatusChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("DocStatusChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchStatusChanged -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEventHandler(this.ScanAfterDocStatusChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("DocStatusChanged");
            }
        }

        /// <summary>
        /// Scan-only; the relay passes the database name and batch id but not the new name, which
        /// GetBatchName can read.
        /// </summary>
        public event EventHandler<BatchNameChangedEventArgs> BatchNameChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchNameChanged += new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEventHandler(this.ScanAfterBatchNameChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("BatchNameChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterBatchNameChanged -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEventHandler(this.ScanAfterBatchNameChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("BatchNameChanged");
            }
        }

        /// <summary>
        /// Inbox only; the relay forwards the control's view type number unchanged.
        /// </summary>
        public event EventHandler<TicketViewChangeEventArgs> TicketViewChanged
        {
            add
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.AfterTicketViewChange += new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEventHandler(this.InboxAfterTicketViewChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("TicketViewChanged", value);
            }
            remove
            {
                if (_inboxOcx != null)
                {
                    _inboxOcx.AfterTicketViewChange -= new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEventHandler(this.InboxAfterTicketViewChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("TicketViewChanged");
            }
        }

        /// <summary>
        /// Scan-only; forwards the scan control's page view number.
        /// </summary>
        public event EventHandler<PageViewChangedEventArgs> PageViewChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageViewChange += new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEventHandler(this.ScanAfterPageViewChange);
                }
                else
                {
                    return;
                }
                _delegates.Add("PageViewChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.AfterPageViewChange -= new AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEventHandler(this.ScanAfterPageViewChange);
                }
                else
                {
                    return;
                }
                _delegates.Remove("PageViewChanged");
            }
        }

        /// <summary>
        /// Scan-only selection event; the relay casts the control's item number to
        /// ScanTreeItemType.
        /// </summary>
        public event EventHandler<OnSelChangedEventArgs> OnSelChanged
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnSelChanged += new AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEventHandler(this.ScanOnSelChanged);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnSelChanged", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnSelChanged -= new AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEventHandler(this.ScanOnSelChanged);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnSelChanged");
            }
        }

        /// <summary>
        /// Scan-only; the handler is a method group, which creates the same delegate type as the
        /// explicit constructions used elsewhere.
        /// </summary>
        public event EventHandler<OnApplyEventArgs> OnApply
        {
            add
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnApply += new AxCYPRESSSCANLib._DCypressScanEvents_OnApplyEventHandler(_scanOcx_OnApply);
                }
                else
                {
                    return;
                }
                _delegates.Add("OnApply", value);
            }
            remove
            {
                if (_scanOcx != null)
                {
                    _scanOcx.OnApply -= new AxCYPRESSSCANLib._DCypressScanEvents_OnApplyEventHandler(_scanOcx_OnApply);
                }
                else
                {
                    return;
                }
                _delegates.Remove("OnApply");
            }
        }

        #endregion

        #region CypressOCX Event Handlers

        /// <summary>
        /// Each relay fetches the stored subscriber by the key its add accessor used, casts it to
        /// the matching EventHandler type and calls it, passing the control as sender. This one
        /// always passes a constant false as the third argument.
        /// </summary>
        private void InboxAfterDocumentChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEvent args)
        {
            EventHandler<DocumentChangedEventArgs> eventHandler = (EventHandler<DocumentChangedEventArgs>)_delegates["DocumentChanged"];
            eventHandler(sender, new DocumentChangedEventArgs(args.bsDBName, args.lDocID, false));
        }

        /// <summary>
        /// Forwards the database name, document id and page number from the inbox control without
        /// conversion.
        /// </summary>
        private void InboxAfterPageChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEvent args)
        {
            EventHandler<PageChangedEventArgs> eventHandler = (EventHandler<PageChangedEventArgs>)_delegates["PageChanged"];
            eventHandler(sender, new PageChangedEventArgs(args.bsDBName, args.lDocID, args.lPageNum));
        }

        /// <summary>
        /// The control's current return code goes into the event args before the call and is read
        /// back afterwards. Whatever the subscriber leaves in ReturnCode therefore replaces
        /// args.pvlRetCode.
        /// </summary>
        private void InboxBeforeDocumentChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEvent args)
        {
            EventHandler<DocumentChangingEventArgs> eventHandler = (EventHandler<DocumentChangingEventArgs>)_delegates["DocumentChanging"];
            DocumentChangingEventArgs e = new DocumentChangingEventArgs(args.bsDBName, args.lDocID, args.lCanCancel, args.pvlRetCode);
            eventHandler(sender, e);
            // The write-back must follow the subscriber's call; it is the only way the
            // subscriber's answer reaches the control.
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// The control reports its own button number, and GetUnifiedButtonID turns it into a
        /// ToolbarButtonVals member by searching the inbox table. Inbox number 12 becomes Print,
        /// and a number with no entry becomes None.
        /// </summary>
        private void InboxOnButtonClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEvent args)
        {
            EventHandler<OnButtonClickedEventArgs> eventHandler = (EventHandler<OnButtonClickedEventArgs>)_delegates["OnButtonClicked"];
            eventHandler(sender, new OnButtonClickedEventArgs(GetUnifiedButtonID(args.lButtonID)));
        }

        /// <summary>
        /// The inbox's email event names its code pvRetCode, not pvlRetCode; the same read, call
        /// and write-back pattern applies.
        /// </summary>
        private void InboxOnEmail(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEvent args)
        {
            EventHandler<OnEmailEventArgs> eventHandler = (EventHandler<OnEmailEventArgs>)_delegates["OnEmail"];
            OnEmailEventArgs e = new OnEmailEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Passes the control's code in as the args' starting value.
        /// </summary>
        private void InboxOnFax(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEvent args)
        {
            EventHandler<OnFaxEventArgs> eventHandler = (EventHandler<OnFaxEventArgs>)_delegates["OnFax"];
            eventHandler(sender, new OnFaxEventArgs(args.pvlRetCode));
        }

        /// <summary>
        /// Same read, call and write-back pattern as InboxOnEmail.
        /// </summary>
        private void InboxOnPrint(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEvent args)
        {
            EventHandler<OnPrintEventArgs> eventHandler = (EventHandler<OnPrintEventArgs>)_delegates["OnPrint"];
            OnPrintEventArgs e = new OnPrintEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same pattern, for routing.
        /// </summary>
        private void InboxOnRoute(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEvent args)
        {
            EventHandler<OnRouteEventArgs> eventHandler = (EventHandler<OnRouteEventArgs>)_delegates["OnRoute"];
            OnRouteEventArgs e = new OnRouteEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Carries database name, document id and stamp type along with the return code, which is
        /// written back after the call.
        /// </summary>
        private void InboxOnStampActivate(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEvent args)
        {
            EventHandler<OnStampActivatedEventArgs> eventHandler = (EventHandler<OnStampActivatedEventArgs>)_delegates["OnStampActivate"];
            OnStampActivatedEventArgs e = new OnStampActivatedEventArgs(args.bsDBName, args.lDocID, args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// The constructor takes the return code first and the stamp type second, the reverse of
        /// RequestActivatingStampEventArgs.
        /// </summary>
        private void InboxOnInactiveStampDblClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEvent args)
        {
            EventHandler<OnInactiveStampDblClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampDblClickedEventArgs>)_delegates["OnInactiveStampDblClicked"];
            OnInactiveStampDblClickedEventArgs e = new OnInactiveStampDblClickedEventArgs(args.pvRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same argument order as the double-click relay, but the inbox names this code pvlRetCode.
        /// </summary>
        private void InboxOnInactiveStampClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEvent args)
        {
            EventHandler<OnInactiveStampClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampClickedEventArgs>)_delegates["OnInactiveStampClicked"];
            OnInactiveStampClickedEventArgs e = new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Forwards the control's allowed value; nothing is written back.
        /// </summary>
        private void InboxOnStampAllowed(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEvent args)
        {
            EventHandler<OnStampAllowedEventArgs> eventHandler = (EventHandler<OnStampAllowedEventArgs>)_delegates["OnStampAllowed"];
            eventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
        }

        /// <summary>
        /// Passes the selection kind first, then database name and document id, as the control
        /// supplies them.
        /// </summary>
        private void InboxOnSelectionChanged(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEvent args)
        {
            EventHandler<OnSelectionChangedEventArgs> eventHandler = (EventHandler<OnSelectionChangedEventArgs>)_delegates["OnSelectionChanged"];
            eventHandler(sender, new OnSelectionChangedEventArgs(args.lCurrSelType, args.bsDBName, args.lDocID));
        }

        /// <summary>
        /// Stamp type first, then the return code, which is written back after the call.
        /// </summary>
        private void InboxRequestActivatingStamp(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEvent args)
        {
            EventHandler<RequestActivatingStampEventArgs> eventHandler = (EventHandler<RequestActivatingStampEventArgs>)_delegates["RequestActivatingStamp"];
            RequestActivatingStampEventArgs e = new RequestActivatingStampEventArgs(args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Forwards the view type number unchanged.
        /// </summary>
        private void InboxAfterTicketViewChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEvent args)
        {
            EventHandler<TicketViewChangeEventArgs> eventHandler = (EventHandler<TicketViewChangeEventArgs>)_delegates["TicketViewChanged"];
            eventHandler(sender, new TicketViewChangeEventArgs(args.lViewType));
        }

        /// <summary>
        /// Query relays mirror the inbox ones using the query control's event argument types. Both
        /// sets feed the same stored subscriber, since only one control is present.
        /// </summary>
        private void QueryAfterDocumentChange(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterDocumentChangeEvent args)
        {
            EventHandler<DocumentChangedEventArgs> eventHandler = (EventHandler<DocumentChangedEventArgs>)_delegates["DocumentChanged"];
            eventHandler(sender, new DocumentChangedEventArgs(args.bsDBName, args.lDocID, false));
        }

        /// <summary>
        /// Same fields as the inbox page relay.
        /// </summary>
        private void QueryAfterPageChange(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_AfterPageChangeEvent args)
        {
            EventHandler<PageChangedEventArgs> eventHandler = (EventHandler<PageChangedEventArgs>)_delegates["PageChanged"];
            eventHandler(sender, new PageChangedEventArgs(args.bsDBName, args.lDocID, args.lPageNum));
        }

        /// <summary>
        /// Same read, call and write-back pattern as InboxBeforeDocumentChange.
        /// </summary>
        private void QueryBeforeDocumentChange(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_BeforeDocumentChangeEvent args)
        {
            EventHandler<DocumentChangingEventArgs> eventHandler = (EventHandler<DocumentChangingEventArgs>)_delegates["DocumentChanging"];
            DocumentChangingEventArgs e = new DocumentChangingEventArgs(args.bsDBName, args.lDocID, args.lCanCancel, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Uses the query table, so the same number can mean a different button: query 13 becomes
        /// Print, while inbox 13 is Email.
        /// </summary>
        private void QueryOnButtonClicked(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnButtonClickedEvent args)
        {
            EventHandler<OnButtonClickedEventArgs> eventHandler = (EventHandler<OnButtonClickedEventArgs>)_delegates["OnButtonClicked"];
            eventHandler(sender, new OnButtonClickedEventArgs(GetUnifiedButtonID(args.lButtonID)));
        }

        /// <summary>
        /// Same pattern as InboxOnEmail; the query event also names its code pvRetCode.
        /// </summary>
        private void QueryOnEmail(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnEmailEvent args)
        {
            EventHandler<OnEmailEventArgs> eventHandler = (EventHandler<OnEmailEventArgs>)_delegates["OnEmail"];
            OnEmailEventArgs e = new OnEmailEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same as InboxOnFax.
        /// </summary>
        private void QueryOnFax(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnFaxEvent args)
        {
            EventHandler<OnFaxEventArgs> eventHandler = (EventHandler<OnFaxEventArgs>)_delegates["OnFax"];
            eventHandler(sender, new OnFaxEventArgs(args.pvlRetCode));
        }

        /// <summary>
        /// Same read, call and write-back pattern as the inbox print relay.
        /// </summary>
        private void QueryOnPrint(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnPrintEvent args)
        {
            EventHandler<OnPrintEventArgs> eventHandler = (EventHandler<OnPrintEventArgs>)_delegates["OnPrint"];
            OnPrintEventArgs e = new OnPrintEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same pattern as InboxOnRoute.
        /// </summary>
        private void QueryOnRoute(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnRouteEvent args)
        {
            EventHandler<OnRouteEventArgs> eventHandler = (EventHandler<OnRouteEventArgs>)_delegates["OnRoute"];
            OnRouteEventArgs e = new OnRouteEventArgs(args.pvRetCode);
            eventHandler(sender, e);
            args.pvRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same fields and write-back as the inbox stamp relay.
        /// </summary>
        private void QueryOnStampActivate(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampActivateEvent args)
        {
            EventHandler<OnStampActivatedEventArgs> eventHandler = (EventHandler<OnStampActivatedEventArgs>)_delegates["OnStampActivate"];
            OnStampActivatedEventArgs e = new OnStampActivatedEventArgs(args.bsDBName, args.lDocID, args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// The query event names this code pvlRetCode, whereas the inbox double-click event uses
        /// pvRetCode.
        /// </summary>
        private void QueryOnInactiveStampDblClicked(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampDblClickedEvent args)
        {
            EventHandler<OnInactiveStampDblClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampDblClickedEventArgs>)_delegates["OnInactiveStampDblClicked"];
            OnInactiveStampDblClickedEventArgs e = new OnInactiveStampDblClickedEventArgs(args.pvlRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same as the inbox single-click relay.
        /// </summary>
        private void QueryOnInactiveStampClicked(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnInactiveStampClickedEvent args)
        {
            EventHandler<OnInactiveStampClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampClickedEventArgs>)_delegates["OnInactiveStampClicked"];
            OnInactiveStampClickedEventArgs e = new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// One-way forward of the allowed value, like the inbox relay.
        /// </summary>
        private void QueryOnStampAllowed(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_OnStampAllowedEvent args)
        {
            EventHandler<OnStampAllowedEventArgs> eventHandler = (EventHandler<OnStampAllowedEventArgs>)_delegates["OnStampAllowed"];
            eventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
        }

        /// <summary>
        /// Same argument order and write-back as the inbox relay.
        /// </summary>
        private void QueryRequestActivatingStamp(object sender, AxCYPRESSWEBUILib._DCypressWebUIEvents_RequestActivatingStampEvent args)
        {
            EventHandler<RequestActivatingStampEventArgs> eventHandler = (EventHandler<RequestActivatingStampEventArgs>)_delegates["RequestActivatingStamp"];
            RequestActivatingStampEventArgs e = new RequestActivatingStampEventArgs(args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Uses the scan table, where ZoomIn is 14 and ZoomOut 13, so scan 13 arrives as ZoomOut.
        /// </summary>
        private void ScanOnButtonClicked(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnButtonClickedEvent args)
        {
            EventHandler<OnButtonClickedEventArgs> eventHandler = (EventHandler<OnButtonClickedEventArgs>)_delegates["OnButtonClicked"];
            eventHandler(sender, new OnButtonClickedEventArgs(GetUnifiedButtonID(args.lButtonID)));
        }

        /// <summary>
        /// Adds the queue name, which the document relays do not carry.
        /// </summary>
        private void ScanAfterBatchChanged(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchChangeEvent args)
        {
            EventHandler<BatchChangedEventArgs> eventHandler = (EventHandler<BatchChangedEventArgs>)_delegates["BatchChanged"];
            eventHandler(sender, new BatchChangedEventArgs(args.bsDBName, args.lBatchID, args.bsQueueName));
        }

        /// <summary>
        /// Passes both the displayed page number and the logical page number; JumpToLogicalPage and
        /// GetCurrLogicalPageNum work with the logical one.
        /// </summary>
        private void ScanAfterBatchPageChange(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterPageChangeEvent args)
        {
            EventHandler<BatchPageChangedEventArgs> eventHandler = (EventHandler<BatchPageChangedEventArgs>)_delegates["BatchPageChanged"];
            eventHandler(sender, new BatchPageChangedEventArgs(args.bsDBName, args.lBatchID, args.lDispPageNum, args.lLogPageNum));
        }

        /// <summary>
        /// Same read, call and write-back pattern as DocumentChanging; the cancel flag is the scan
        /// control's lCancelable.
        /// </summary>
        private void ScanBeforeBatchChange(object sender, AxCYPRESSSCANLib._DCypressScanEvents_BeforeBatchChangeEvent args)
        {
            EventHandler<BatchChangingEventArgs> eventHandler = (EventHandler<BatchChangingEventArgs>)_delegates["BatchChanging"];
            BatchChangingEventArgs e = new BatchChangingEventArgs(args.bsDBName, args.lBatchID, args.lCancelable, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Builds the args from the control's return code and calls the subscriber.
        /// </summary>
        private void ScanOnRelease(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnReleaseEvent args)
        {
            EventHandler<OnReleasedEventArgs> eventHandler = (EventHandler<OnReleasedEventArgs>)_delegates["OnRelease"];
            OnReleasedEventArgs e = new OnReleasedEventArgs(args.pvlRetCode);
            eventHandler(sender, e);
        }

        /// <summary>
        /// Same argument order and write-back as the viewer relays.
        /// </summary>
        private void ScanOnInactiveStampDblClicked(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampDblClickedEvent args)
        {
            EventHandler<OnInactiveStampDblClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampDblClickedEventArgs>)_delegates["OnInactiveStampDblClicked"];
            OnInactiveStampDblClickedEventArgs e = new OnInactiveStampDblClickedEventArgs(args.pvlRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same as the scan double-click relay.
        /// </summary>
        private void ScanOnInactiveStampClicked(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnInactiveStampClickedEvent args)
        {
            EventHandler<OnInactiveStampClickedEventArgs> eventHandler = (EventHandler<OnInactiveStampClickedEventArgs>)_delegates["OnInactiveStampClicked"];
            OnInactiveStampClickedEventArgs e = new OnInactiveStampClickedEventArgs(args.pvlRetCode, args.lStampType);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// The scan event names its code pvlRetCode, where the viewers' route events use pvRetCode.
        /// </summary>
        private void ScanOnRoute(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnRouteEvent args)
        {
            EventHandler<OnRouteEventArgs> eventHandler = (EventHandler<OnRouteEventArgs>)_delegates["OnRoute"];
            OnRouteEventArgs e = new OnRouteEventArgs(args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// One-way forward, like the viewer relays.
        /// </summary>
        private void ScanOnStampAllowed(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnStampAllowedEvent args)
        {
            EventHandler<OnStampAllowedEventArgs> eventHandler = (EventHandler<OnStampAllowedEventArgs>)_delegates["OnStampAllowed"];
            eventHandler(sender, new OnStampAllowedEventArgs(args.lStampAllowed));
        }

        /// <summary>
        /// The scan control supplies a batch id, which goes into the argument slot the viewer
        /// relays fill with a document id, so subscribers see batch ids there on a scan adapter.
        /// </summary>
        private void ScanOnStampActivate(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnStampActivateEvent args)
        {
            EventHandler<OnStampActivatedEventArgs> eventHandler = (EventHandler<OnStampActivatedEventArgs>)_delegates["OnStampActivate"];
            OnStampActivatedEventArgs e = new OnStampActivatedEventArgs(args.bsDBName, args.lBatchID, args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Same pattern as the viewer relays.
        /// </summary>
        private void ScanRequestActivatingStamp(object sender, AxCYPRESSSCANLib._DCypressScanEvents_RequestActivatingStampEvent args)
        {
            EventHandler<RequestActivatingStampEventArgs> eventHandler = (EventHandler<RequestActivatingStampEventArgs>)_delegates["RequestActivatingStamp"];
            RequestActivatingStampEventArgs e = new RequestActivatingStampEventArgs(args.lStampType, args.pvlRetCode);
            eventHandler(sender, e);
            args.pvlRetCode = e.ReturnCode;
        }

        /// <summary>
        /// Forwards database name, batch id and the new page count.
        /// </summary>
        private void ScanAfterPageCountChanged(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterPageCntChangedEvent args)
        {
            EventHandler<PageCountChangedEventArgs> eventHandler = (EventHandler<PageCountChangedEventArgs>)_delegates["PageCountChanged"];
            eventHandler(sender, new PageCountChangedEventArgs(args.bsDBName, args.lBatchID, args.lPageCount));
        }

        /// <summary>
        /// Carries only the database name and batch id, with no page numbers.
        /// </summary>
        private void ScanBeforePageMoved(object sender, AxCYPRESSSCANLib._DCypressScanEvents_BeforePageMovedEvent args)
        {
            EventHandler<PageMovingEventArgs> eventHandler = (EventHandler<PageMovingEventArgs>)_delegates["PageMoving"];
            eventHandler(sender, new PageMovingEventArgs(args.bsDBName, args.lBatchID));
        }

        /// <summary>
        /// Same fields as PageMoving.
        /// </summary>
        private void ScanAfterPageMoved(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterPageMovedEvent args)
        {
            EventHandler<PageMovedEventArgs> eventHandler = (EventHandler<PageMovedEventArgs>)_delegates["PageMoved"];
            eventHandler(sender, new PageMovedEventArgs(args.bsDBName, args.lBatchID));
        }

        /// <summary>
        /// The scan control's batch status number is passed through unchanged.
        /// </summary>
        private void ScanAfterDocStatusChanged(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchStatusChangedEvent args)
        {
            EventHandler<DocStatusChangedEventArgs> eventHandler = (EventHandler<DocStatusChangedEventArgs>)_delegates["DocStatusChanged"];
            eventHandler(sender, new DocStatusChangedEventArgs(args.bsDBName, args.lBatchID, args.lBatchStatus));
        }

        /// <summary>
        /// Passes the database name and batch id only.
        /// </summary>
        private void ScanAfterBatchNameChanged(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterBatchNameChangedEvent args)
        {
            EventHandler<BatchNameChangedEventArgs> eventHandler = (EventHandler<BatchNameChangedEventArgs>)_delegates["BatchNameChanged"];
            eventHandler(sender, new BatchNameChangedEventArgs(args.bsDBName, args.lBatchID));
        }

        /// <summary>
        /// Forwards the page view number unchanged.
        /// </summary>
        private void ScanAfterPageViewChange(object sender, AxCYPRESSSCANLib._DCypressScanEvents_AfterPageViewChangeEvent args)
        {
            EventHandler<PageViewChangedEventArgs> eventHandler = (EventHandler<PageViewChangedEventArgs>)_delegates["PageViewChanged"];
            eventHandler(sender, new PageViewChangedEventArgs(args.lPageView));
        }

        /// <summary>
        /// C# enum casts are not range-checked, so an item number outside -1 to 4 still becomes a
        /// ScanTreeItemType value without error.
        /// </summary>
        private void ScanOnSelChanged(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnSelChangedEvent args)
        {
            EventHandler<OnSelChangedEventArgs> eventHandler = (EventHandler<OnSelChangedEventArgs>)_delegates["OnSelChanged"];
            eventHandler(sender, new OnSelChangedEventArgs((ScanTreeItemType)args.lItem));
        }

        /// <summary>
        /// Item type is cast the same unchecked way as in ScanOnSelChanged.
        /// </summary>
        private void _scanOcx_OnApply(object sender, AxCYPRESSSCANLib._DCypressScanEvents_OnApplyEvent e)
        {
            EventHandler<OnApplyEventArgs> eventHandler = (EventHandler<OnApplyEventArgs>)_delegates["OnApply"];
            eventHandler(sender, new OnApplyEventArgs(e.bsItemName, (ScanTreeItemType)e.lItemType));
        }

        #endregion

        #region CypressOCX Facade Methods

		/// <summary>
		/// Fills the three tables, each keyed by the int value of a ToolbarButtonVals member and
		/// holding that control's button number. The numbers are positional, so one action can have
		/// different numbers: Rotate is 7 on the inbox but 8 on the query control, whose ToHitPage
		/// takes 7. A button a control lacks is absent and looks up as null. A second call would
		/// throw, since ListDictionary.Add rejects existing keys.
		/// </summary>
		private void InitToolbarButtonMappings()    
		{
			// Convert.ToInt32 turns the enum into its int; PageFirst is 0, so this entry maps key
			// 0 to inbox button 0.
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageFirst), 0);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PagePrevious), 1);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageNext), 2);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageLast), 3);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomIn), 4);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomOut), 5);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Zoom), 6);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Rotate), 7);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.StickyNote), 8);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.FindText), 9);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.LaunchApp), 10);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Monarch), 11);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Print), 12);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Email), 13);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Fax), 14);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SendTo), 15);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Logon), 16);
			// CodingPane, Security and, on the query control, DeleteDocument use numbers from 101
			// upward rather than the next position; 101 matches the ShowToolbarButton101 property
			// behind ShowCodingPaneToolbarButton.
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.CodingPane), 101);
			// Positional numbering resumes after Logon (16) with Help at 17.
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Help), 17);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomToRegion), 18);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Security), 103);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.DisplayInExcel), 19);
			_inboxButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SaveAsExcel), 20);

			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageFirst), 0);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PagePrevious), 1);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageNext), 2);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageLast), 3);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomIn), 4);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomOut), 5);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Zoom), 6);
			// Only the query control has ToHitPage; giving it 7 moves Rotate through Logon one
			// number higher than on the inbox.
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ToHitPage), 7);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Rotate), 8);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.StickyNote), 9);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.FindText), 10);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.LaunchApp), 11);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Monarch), 12);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Print), 13);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Email), 14);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Fax), 15);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SendTo), 16);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Logon), 17);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.CodingPane), 101);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Help), 18);
			// DeleteDocument exists only in the query table, so on an inbox or scan adapter it
			// maps to -1.
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.DeleteDocument), 102);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomToRegion), 19);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Security), 103);
			// DisplayInExcel and SaveAsExcel are the control's 20 and 21 (22 is e-mail attach). The
			// reverse lookup depends on these exact numbers.
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.DisplayInExcel), 20);
			_queryButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SaveAsExcel), 21);

			// The scan numbers skip 2, 7, 12, 15, 17, 20, 25 and 27; clicks on those numbers have
			// no entry and arrive as None.
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.NewBatch), 0);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.AddPage), 1);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.MoveLeft), 3);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.MoveRight), 4);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.DeletePage), 5);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.MovePage), 6);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.RotateLeft), 8);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.RotateRight), 9);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.InvertPage), 10);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SavePage), 11);
			// ZoomIn is 14 and ZoomOut 13 here, the reverse of their order on the other two
			// controls.
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomIn), 14);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomOut), 13);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ZoomBox), 16);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.PageView), 18);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.TreeView), 19);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.ReleaseBatch), 21);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SendTo), 22);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.CodingPane), 101);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.MoveToBatch), 23);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.SendToDV), 24);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Logoff), 26);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Help), 28);
			_scanButtonMappings.Add(Convert.ToInt32(ToolbarButtonVals.Security), 103);
		}

		/// <summary>
		/// Looks the shared id up in the current control's table; a missing key gives null, which
		/// becomes -1. DeleteDocument (37) gives 102 on a query adapter and -1 on an inbox adapter.
		/// </summary>
		private int GetMappedButtonID(CypressAdapter.ToolbarButtonVals btnId)
		{
            object ocxButtonId;
			if (_inboxOcx != null)
			{
				ocxButtonId = _inboxButtonMappings[Convert.ToInt32(btnId)];
			}
			else if (_queryOcx != null)
			{
				ocxButtonId = _queryButtonMappings[Convert.ToInt32(btnId)];
			}
			else
			{
				ocxButtonId = _scanButtonMappings[Convert.ToInt32(btnId)];
			}
			// The stored values are boxed ints, so the unboxing cast is exact; -1 is the marker
			// ShowButton checks before calling the control.
			return (ocxButtonId != null) ? (int)ocxButtonId : -1;
		}

		/// <summary>
		/// Reverse lookup by linear search of the current control's table, returning the first key
		/// whose value equals the control's number. The values within each table are distinct, so
		/// at most one entry matches, and each table has only 23 to 25 entries to scan.
		/// </summary>
		private CypressAdapter.ToolbarButtonVals GetUnifiedButtonID(int cypressBtnId)
		{
            ListDictionary buttonIdMappings = null;
			if (_inboxOcx != null)
			{
				buttonIdMappings = _inboxButtonMappings;
			}
			else if (_queryOcx != null)
			{
				buttonIdMappings = _queryButtonMappings;
			}
			else
			{
				buttonIdMappings = _scanButtonMappings;
			}

			CypressAdapter.ToolbarButtonVals keyId;
			foreach (DictionaryEntry entry in buttonIdMappings)
			{
				// The values are boxed ints, so this conversion is a plain unbox; the culture
				// argument would only matter for strings.
				int val = Convert.ToInt32(entry.Value, CultureInfo.InvariantCulture);
                if (val == cypressBtnId)
				{
					// The key is a boxed int, and unboxing it as the enum works because the enum's
					// underlying type is int.
					keyId = (CypressAdapter.ToolbarButtonVals)entry.Key;
					return keyId;
				}
			}
			// No entry holds this number, so the click is reported as None (-1).
			return CypressAdapter.ToolbarButtonVals.None;
		}

		#region Methods used in the Inbox, Query and Scan Adapters

        /// <summary>
        /// Forwards to the inbox or query control; a scan adapter does nothing.
        /// </summary>
        virtual public void AboutBox()
        {
            if (_inboxOcx != null)
            {
                _inboxOcx.AboutBox();
            }
            else
            {
                if (_queryOcx != null)
                {
                    _queryOcx.AboutBox();
                }
            }
        }

	    /// <summary>
	    /// Query only; passes an empty title and returns the control's own bool, or false on other
	    /// adapters.
	    /// </summary>
	    virtual public bool AddDocument(String dbName, Int32 docId)
        {
            if (_queryOcx != null)
            {
                return _queryOcx.AddDocument(dbName, docId, string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Same as the two-argument overload, with the caller's title passed through.
        /// </summary>
        virtual public bool AddDocument(String dbName, Int32 docId, String title)
        {
            if (_queryOcx != null)
            {
                return _queryOcx.AddDocument(dbName, docId, title);
            }
            return false;
        }

		/// <summary>
		/// A NotAllowed answer is not turned into an exception here, so a refused clear returns
		/// quietly; every other code ThrowExceptionForCypressError lists still throws. The stamp
		/// type reaches the control as the enum's int value.
		/// </summary>
		virtual public void ClearStamp(String dbName, Int32 docId, StampTypes stampType)
		{
			CypressReturnCodes retval;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.ClearStamp(dbName, docId, (int)stampType);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.ClearStamp(dbName, docId, (int)stampType);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.ClearStamp(dbName, docId, (int)stampType);
			}
			if (retval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(retval);
			}
		}

	    /// <summary>
	    /// retval starts at Success, so on inbox and query adapters the final check passes and the
	    /// method returns without doing anything.
	    /// </summary>
	    virtual public void ReleaseBatchToDV()
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;

			if ( _scanOcx != null )
            {
                retval = (CypressReturnCodes) _scanOcx.ReleaseBatchToDV();
            }

            ThrowExceptionForCypressError(retval);
        }

	    /// <summary>
	    /// Canceled is returned to the caller instead of thrown, so callers can test for it; other
	    /// listed failures throw, and non-scan adapters get Success.
	    /// </summary>
	    virtual public CypressReturnCodes ReleaseToInbox(String recipName, String inboxName)
	    {
		    CypressReturnCodes retval = CypressReturnCodes.Success;

		    if ( _scanOcx != null )
		    {
			    retval = (CypressReturnCodes) _scanOcx.ReleaseToInbox( recipName, inboxName );
		    }

		    if(CypressReturnCodes.Canceled != retval)
		    {
			    ThrowExceptionForCypressError( retval );
		    }

		    return retval;
	    }

	    /// <summary>
	    /// Inbox and query only; on a scan adapter retval stays Success and nothing is thrown.
	    /// </summary>
	    virtual public void DoDataIndex(String indexKey, String indexValue, Int32 pageOption)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.DoDataIndex(indexKey, indexValue, pageOption);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.DoDataIndex(indexKey, indexValue, pageOption);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// This method is strictly a helper method for common functionality.  It does not make a call
		/// into the ocx layer.
		/// </summary>
		/// <param name="dbName"></param>
		/// <param name="docId"></param>
		/// <param name="idxs"></param>
		public void ClearAllIndexes(String dbName, Int32 docId, DMIndexesCollection idxs)
		{
			// Walks every index name and every value under it, clearing each value on its own:
			// document indexes on inbox and query adapters, batch indexes on a scan adapter, where
			// docId is passed as the batch id. The codes returned by each clear are not checked,
			// so a failed clear neither throws nor stops the loop. A null collection does nothing.
			if( idxs != null )
			{
				bool isDoc = (_inboxOcx != null || _queryOcx != null);
                foreach (String indexName in idxs.Keys)
                {
                    // Casting through object lets the compiler accept a conversion it cannot check
                    // statically; at run time it is a reference cast that throws
                    // InvalidCastException if the value is another type.
                    DMIndexValuesCollection vals = (DMIndexValuesCollection)(object)(idxs[indexName]);
                    foreach (object idxVal in vals)
                    {
                        if (isDoc)
                        {
                            ClearDocumentIndex(dbName, docId, indexName, idxVal);
                        }
                        else
                        {
                            ClearBatchIndex(dbName, docId, indexName, idxVal);
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Returns the control's code instead of throwing, which is why ClearAllIndexes can loop
		/// without handling exceptions; a scan adapter gets Success with no call.
		/// </summary>
		virtual public CypressAdapter.CypressReturnCodes ClearDocumentIndex(String dbName, Int32 docId, String idxName, Object idxVal)
        {
            CypressAdapter.CypressReturnCodes retval = CypressAdapter.CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressAdapter.CypressReturnCodes)_inboxOcx.ClearDocumentIndex(dbName, docId, idxName, idxVal);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressAdapter.CypressReturnCodes)_queryOcx.ClearDocumentIndex(dbName, docId, idxName, idxVal);
            }
            return retval;
        }

		/// <summary>
		/// Query only; no-op on other adapters.
		/// </summary>
		virtual public void ViewLatestSrcDocWithSameTitle()
        {
            if (_queryOcx != null)
            {
                _queryOcx.ViewLatestSrcDocWithSameTitle();
            }
        }

		/// <summary>
		/// Query only; no-op on other adapters.
		/// </summary>
		virtual public void RemoveCurrDocFromViewer()
        {
            if (_queryOcx != null)
            {
                _queryOcx.RemoveCurrDocFromViewer();
            }
        }

		virtual public bool DoQuery(String cypQryExpr)
        {
            if (_queryOcx != null)
            {
                // Recorded before the query runs, so LastQuery shows this expression even if the
                // query returns false or throws.
                _lastQry = cypQryExpr;
				// Set the DocuVault in case multiple independent CypressUI controls are in use, as
				// the query control frequently loses this property's value.
				_queryOcx.DocuVault = _docuVault;
				// This next call will ensure the DocuVault property takes.  As an optimization,
				// we may find that we can restrict this call to codepaths that set the DocuVault property.,
				Application.DoEvents();
                // Returns the control's own success flag; a non-query adapter returns false below
                // without recording anything.
                return _queryOcx.DoQuery(cypQryExpr);
            }
            return false;
        }

        /// <summary>
        /// The control returns the database name and document id as boxed values. A scan adapter
        /// returns 0 and an empty name without calling any control. The name is assigned before the
        /// code is checked, and the id is then unboxed, which requires a boxed 32-bit int.
        /// </summary>
        virtual public Int32 GetActiveDocument(out String dbName)
        {
			object objDBName = null;
            object objDocID = null;
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.GetActiveDocument(out objDBName, out objDocID);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.GetActiveDocument(out objDBName, out objDocID);
            }
            else
            {
                dbName = "";
                return 0;
            }
            dbName = (string)objDBName;
            ThrowExceptionForCypressError(retval);
            // Unboxing needs exactly an Int32 inside the object; any other boxed numeric type
            // throws InvalidCastException.
            return (Int32)objDocID;
        }

	    /// <summary>
	    /// Document types 2 and 3, which IsQueryDocNativeFile and IsInboxDocNativeFile treat as
	    /// native files, and scan batch type 1 make the method return 1 without asking the control.
	    /// Otherwise it returns the control's page number, which for the scan control is the
	    /// logical page.
	    /// </summary>
	    virtual public Int32 GetCurrPageNum()
	    {
		    object pageNum = null;
		    CypressReturnCodes retval = CypressReturnCodes.Success;
		    if (_inboxOcx != null)
		    {
			    // GetDocumentType is called on the control in each comparison.
			    if (_inboxOcx.GetDocumentType() != 2 && _inboxOcx.GetDocumentType() != 3)
			    {
				    retval = (CypressReturnCodes) _inboxOcx.GetCurrPageNum( out pageNum );
			    }
			    else
			    {
				    return 1;
			    }
		    }
		    else if (_queryOcx != null)
		    {
			    if (_queryOcx.GetDocumentType() != 2 && _queryOcx.GetDocumentType() != 3)
			    {
				    retval = (CypressReturnCodes) _queryOcx.GetCurrPageNum( out pageNum );
			    }
			    else
			    {
				    return 1;
			    }
		    }
		    else
		    {
			    // Scan batches use the logical page number, the same value GetCurrLogicalPageNum
			    // returns.
			    if (_scanOcx.GetBatchType() != 1)
			    {
				    retval = (CypressReturnCodes) _scanOcx.GetCurrLogicalPageNum( ref pageNum );
			    }
			    else
			    {
				    return 1;
			    }
		    }
		    ThrowExceptionForCypressError( retval );
		    // Reached only after a control call filled pageNum; the unbox requires a boxed Int32.
		    return (Int32) pageNum;
	    }

	    /// <summary>
	    /// Returns null on a scan adapter, which uses GetBatchIndexes instead. For the viewers, the
	    /// helper pairs the returned names with their values.
	    /// </summary>
	    virtual public DMIndexesCollection GetDocumentIndexes(String dbName, Int32 docId)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            object idxNames = null;
            object idxValues = null;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.GetDocumentIndexes(dbName, docId, out idxNames, out idxValues);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.GetDocumentIndexes(dbName, docId, out idxNames, out idxValues);
            }
            else
            {
                return null;
            }

            ThrowExceptionForCypressError(retval);
            return CypressAdapterHelper.GetDMIndexesForObjects(idxNames, idxValues);
        }

		/// <summary>
		/// The collection is converted by the helper before the control check, so the conversion
		/// runs even on a scan adapter, which then returns without a call.
		/// </summary>
		virtual public void SetDocumentIndexes(String dbName, Int32 docId, DMIndexesCollection idxs)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            IndexNameValuePair nameVals = CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs);
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetDocumentIndexes(dbName, docId, nameVals.IndexNames, nameVals.IndexValues);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetDocumentIndexes(dbName, docId, nameVals.IndexNames, nameVals.IndexValues);
            }
            else
            {
                return;
            }

            ThrowExceptionForCypressError(retval);
        }

	    /// <summary>
	    /// Available on all three controls. The returned collection is built from the titles array
	    /// the control fills in.
	    /// </summary>
	    virtual public CypressRoleNameCollection GetSecurityRoles(String dbName)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            object names = null;
            object titles = null;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.GetSecurityRoles(dbName, out names, out titles);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.GetSecurityRoles(dbName, out names, out titles);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.GetSecurityRoles(dbName, out names, out titles);
            }
            ThrowExceptionForCypressError(retval);
            return CypressAdapterHelper.GetRoleNameCollectionForObjectArray(titles);
        }

        /// <summary>
        /// docIdx picks one document out of the current selection, whose size NumDocumentsSelected
        /// reports. A scan adapter returns 0 and an empty name.
        /// </summary>
        virtual public Int32 GetSelectedDocument(Int32 docIdx, out String dbName)
        {
			object objDBName = null;
            object objDocID = null;
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.GetSelectedDocument(docIdx, out objDBName, out objDocID);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.GetSelectedDocument(docIdx, out objDBName, out objDocID);
            }
            else
            {
                dbName = "";
                return 0;
            }
            dbName = (string)objDBName;
            ThrowExceptionForCypressError(retval);
            return (Int32)objDocID;
        }

		/// <summary>
		/// The stamp image and data come back as objects and are cast to byte arrays; a null object
		/// casts to a null array. The code is checked only after both out parameters are set.
		/// </summary>
		virtual public void GetStamp(String dbName, Int32 docId, StampTypes stampType, out byte[] stampBmp, out byte[] stampData)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            object tmpStampBmp = null;
            object tmpStampData = null;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes) _inboxOcx.GetStamp(dbName, docId, (int)stampType, out tmpStampBmp, out tmpStampData);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes) _queryOcx.GetStamp(dbName, docId, (int)stampType, out tmpStampBmp, out tmpStampData);
            }
            else
            {
                retval = (CypressReturnCodes) _scanOcx.GetStamp(dbName, docId, (int)stampType, out tmpStampBmp, out tmpStampData);
            }
            stampBmp = (byte[])tmpStampBmp;
            stampData = (byte[])tmpStampData;

            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// Returns true only when the control reports exactly 1; any other value, or no value,
		/// gives false. On a scan batch of type 1 no call is made, retval stays Success and
		/// stampExists stays null, so the result is false.
		/// </summary>
		virtual public bool StampExists(String dbName, Int32 docId, StampTypes stampType)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            object stampExists = null;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.StampExists(dbName, docId, (int)stampType, ref stampExists);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.StampExists(dbName, docId, (int)stampType, ref stampExists);
            }
            else if (!IsScanDocNativeFile())
            {
                retval = (CypressReturnCodes)_scanOcx.StampExists(dbName, docId, (int)stampType, ref stampExists);
            }

            ThrowExceptionForCypressError(retval);

            if (stampExists == null)
            {
                return false;
            }
            else
            {
                // The unbox requires the control to supply a boxed int.
                if ((int)stampExists != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

	    /// <summary>
	    /// All three controls; the explicit scan check means an adapter with no control returns
	    /// Success.
	    /// </summary>
	    virtual public void InvokeRoute()
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.InvokeRoute();
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.InvokeRoute();
            }
            else if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.InvokeRoute();
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// The viewers jump by page number, while the scan control jumps by logical page, the same
		/// call as JumpToLogicalPage.
		/// </summary>
		virtual public void JumpToPage(Int32 pageNum)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.JumpToPage(pageNum);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.JumpToPage(pageNum);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.JumpToLogicalPage(pageNum);
            }
            ThrowExceptionForCypressError(retval);
        }

	    /// <summary>
	    /// Returns 0 on a scan adapter without calling a control; otherwise the control's count is
	    /// unboxed as an Int32.
	    /// </summary>
	    virtual public Int32 NumDocumentsSelected()
        {
            object numDocs = null;
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.NumDocumentsSelected(out numDocs);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.NumDocumentsSelected(out numDocs);
            }
            else
            {
                return 0;
            }
            ThrowExceptionForCypressError(retval);
            return (Int32)numDocs;
        }

	    /// <summary>
	    /// The inbox accepts every dialog type. The query control is only called for
	    /// DocumentProperties (0) and StickyNoteProperties (3), so InboxProperties (1) on a query
	    /// adapter is skipped with Success. LightIndex shares value 0 and passes the test. A scan
	    /// adapter does nothing.
	    /// </summary>
	    virtual public void PropertyTabsDisplay(DialogTypes dlgId, Int32 tabId, DisplayDialogVals displayType)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.PropertyTabsDisplay((int)dlgId, tabId, (int)displayType);
            }
            else if (_queryOcx != null)
            {
                if (dlgId == DialogTypes.DocumentProperties
                    || dlgId == DialogTypes.StickyNoteProperties)
                {
                    retval = (CypressReturnCodes)_queryOcx.PropertyTabsDisplay((int)dlgId, tabId, (int)displayType);
                }
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// docIdx follows the same indexing as GetSelectedDocument; a scan adapter returns without
		/// a call.
		/// </summary>
		virtual public void SetActiveDocument(Int32 docIdx)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetActiveDocument(docIdx);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetActiveDocument(docIdx);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// The icon handle goes to the control as a 32-bit int; a scan adapter also takes this
		/// call.
		/// </summary>
		virtual public void SetApplicationIcon(Int32 iconHandle, IconSizes iconSize)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetApplicationIcon(iconHandle, (int)iconSize);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetApplicationIcon(iconHandle, (int)iconSize);
            }
            else if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.SetApplicationIcon(iconHandle, (int)iconSize);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// An unmapped button is passed to the control as -1. Any DMCypressAdapterException raised
		/// from the return code is caught and ignored, so this method does not report a failed code
		/// to its caller.
		/// </summary>
		virtual public void SetButtonState(ToolbarButtonVals btnId, ToolbarBtnState btnState)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			int controlButtonId = GetMappedButtonID(btnId);
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetButtonState(controlButtonId, (int)btnState);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetButtonState(controlButtonId, (int)btnState);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.SetButtonState(controlButtonId, (int)btnState);
            }
            try
            {
                ThrowExceptionForCypressError(retval);
            }
            catch (DMCypressAdapterException)
            {
            }
        }

		/// <summary>
		/// Inbox and query only; on a scan adapter, SetBatchSecurityRole does the same for batches.
		/// </summary>
		virtual public void SetDocumentSecurityRole(String dbName, Int32 docId, String roleName)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetDocumentSecurityRole(dbName, docId, roleName);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetDocumentSecurityRole(dbName, docId, roleName);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// Reverse of SetDocumentSecurityRole, with the same control coverage.
		/// </summary>
		virtual public void ClearDocumentSecurityRole(String dbName, Int32 docId, String roleName)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.ClearDocumentSecurityRole(dbName, docId, roleName);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.ClearDocumentSecurityRole(dbName, docId, roleName);
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// A scan batch of type 1 (a native file) is skipped with Success, as in the other
		/// stamp-writing methods.
		/// </summary>
		virtual public void SetStampWithFile(String dbName, Int32 docId, StampTypes stampType,
			TransparencyVals transparency, String fileName, String data)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetStampWithFile(dbName, docId, (int)stampType, (int)transparency, fileName, data);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetStampWithFile(dbName, docId, (int)stampType, (int)transparency, fileName, data);
            }
            else if (!IsScanDocNativeFile())
            {
                retval = (CypressReturnCodes)_scanOcx.SetStampWithFile(dbName, docId, (int)stampType, (int)transparency, fileName, data);
            }
            ThrowExceptionForCypressError(retval);
        }

        /// <summary>
        /// The result is ToString of whatever the control returns, so a null result makes this call
        /// throw NullReferenceException.
        /// </summary>
        virtual public String GetStampTextData(String dbName, Int32 docId, StampTypes stampType)
        {
			CypressReturnCodes retval = CypressReturnCodes.Success;
			object tmpStampData = null;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.GetStampTextData(dbName, docId, (int)stampType, ref tmpStampData);
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.GetStampTextData(dbName, docId, (int)stampType, ref tmpStampData);
			}
			else
			{
				retval = (CypressReturnCodes)_scanOcx.GetStampTextData(dbName, docId, (int)stampType, ref tmpStampData);
			}
			ThrowExceptionForCypressError(retval);
			return tmpStampData.ToString();
        }

		virtual public void SetStamp(String dbName, Int32 docId, StampTypes stampType,
			TransparencyVals transparency, byte[] stampBmp, byte[] stampData)
        {
			// The bitmap is converted with GdiConverter before dispatch, so the conversion runs
			// even when no control call follows; stamp data is passed unchanged.
			byte[] gdiImage = GdiConverter.ConvertBitmapToGdi(stampBmp);
			byte[] gdiStamp = stampData;
			CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
				retval = (CypressReturnCodes)_inboxOcx.SetStamp(dbName, docId, (int)stampType, (int)transparency, gdiImage, gdiStamp);
            }
				else if (_queryOcx != null)
            {
				retval = (CypressReturnCodes)_queryOcx.SetStamp(dbName, docId, (int)stampType, (int)transparency, gdiImage, gdiStamp);
            }
				else if (!IsScanDocNativeFile())
            {
				retval = (CypressReturnCodes)_scanOcx.SetStamp(dbName, docId, (int)stampType, (int)transparency, gdiImage, gdiStamp);
            }
			// As in ClearStamp, a NotAllowed answer returns quietly while other listed failures
			// throw.
			if (retval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(retval);
			}
		}

		/// <summary>
		/// Skips scan native-file batches and tolerates NotAllowed, like SetStamp.
		/// </summary>
		virtual public void SetStampActive(String dbName, Int32 docId, StampTypes stampType, StampActiveVals stampState)
        {
			CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetStampActive(dbName, docId, (int)stampType, (int)stampState);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetStampActive(dbName, docId, (int)stampType, (int)stampState);
            }
            else if (!IsScanDocNativeFile())
            {
                retval = (CypressReturnCodes)_scanOcx.SetStampActive(dbName, docId, (int)stampType, (int)stampState);
            }
			if (retval != CypressReturnCodes.NotAllowed)
			{
				ThrowExceptionForCypressError(retval);
			}
		}

		/// <summary>
		/// The mapping is checked first, and unmapped buttons are skipped with Success, unlike
		/// SetButtonState. ShowButton(DeleteDocument, Show) on an inbox adapter therefore makes no
		/// call and does not throw.
		/// </summary>
		virtual public void ShowButton(ToolbarButtonVals btnId, ShowButtonVals btnDisplay)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			int controlButtonId = GetMappedButtonID(btnId);
			// if the button ids cant be mapped, just move along
			if (controlButtonId >= 0)
			{
				if (_inboxOcx != null)
				{
					retval = (CypressReturnCodes)_inboxOcx.ShowButton(controlButtonId, (int)btnDisplay);
				}
				else if (_queryOcx != null)
				{
					retval = (CypressReturnCodes)_queryOcx.ShowButton(controlButtonId, (int)btnDisplay);
				}
				else
				{
					retval = (CypressReturnCodes)_scanOcx.ShowButton(controlButtonId, (int)btnDisplay);
				}
			}
			ThrowExceptionForCypressError(retval);
		}

		#endregion

		#region Methods used in the Scan Adapter
		
		/// <summary>
		/// Scan-only counterpart of GetActiveDocument. The code is checked before dbName is set,
		/// and the batch id is unboxed as an Int32.
		/// </summary>
		public virtual Int32 GetActiveBatch(out String dbName)
		{
			object objDBName = null;
			object objBatchId = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.GetActiveBatch(out objDBName, out objBatchId);
			}
			else
			{
				dbName = "";
				return 0;
			}
			ThrowExceptionForCypressError(retval);
			dbName = (string)objDBName;
			return (Int32)objBatchId;
		}

		/// <summary>
		/// Returns an empty string on viewer adapters; otherwise the control's queue name cast to
		/// string.
		/// </summary>
		public virtual String GetQueue()
		{
			object queueName = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.GetQueue(out queueName);
			}
			else
			{
				return "";
			}
			ThrowExceptionForCypressError(retval);
			return (string)queueName;
		}

		/// <summary>
		/// Returns the control's short result directly, without ThrowExceptionForCypressError, and
		/// returns 0 on viewer adapters.
		/// </summary>
		public virtual Int16 IndexBatch(String name, String val, Int32 type)
		{
			if (_scanOcx != null)
			{
				return _scanOcx.IndexBatch(name, val, type);
			}
			return 0;
		}


		/// <summary>
		/// Page-level counterpart of IndexBatch, with the same direct return.
		/// </summary>
		public virtual Int16 IndexPage(String name, String val, Int32 type)
		{
			if (_scanOcx != null)
			{
				return _scanOcx.IndexPage(name, val, type);
			}
			return 0;
		}

        /// <summary>
        /// Returns the control's short result as is; compare ReleaseBatchToDV and ReleaseToInbox,
        /// which check their codes.
        /// </summary>
        public virtual Int16 ReleaseBatch()
        {
            if (_scanOcx != null)
            {
                return _scanOcx.ReleaseBatch();
            }
            return 0;
        }

		/// <summary>
		/// The helper converts the collection first; viewer adapters then return without a call.
		/// </summary>
		public virtual void SetBatchIndexes(String dbName, Int32 batchId, DMIndexesCollection idxs)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            IndexNameValuePair nameVals = CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs);
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.SetBatchIndexes(dbName, batchId, nameVals.IndexNames, nameVals.IndexValues);
            }
            else
            {
                return;
            }
            ThrowExceptionForCypressError(retval);
        }

	    /// <summary>
	    /// Makes the same control call as SetBatchIndexes rather than a separate check. Returns
	    /// true when that call returns Success, when the helper returns null so no call is made, or
	    /// on a viewer adapter. Any other code or any exception gives false.
	    /// </summary>
	    public virtual bool IsSetBatchIndexAllowed(String dbName, Int32 batchId, DMIndexesCollection idxs)
	    {
		    CypressReturnCodes retval = CypressReturnCodes.Success;
		    IndexNameValuePair nameVals = CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs);

		    bool success = true;

		    try
		    {
			    if (_scanOcx != null)
			    {
					if (nameVals != null)
					{
						retval = (CypressReturnCodes) _scanOcx.SetBatchIndexes( dbName, batchId, nameVals.IndexNames, nameVals.IndexValues );
					}

				    if (retval != CypressReturnCodes.Success)
				    {
					    success = false;
				    }
			    }
		    }
		    catch (DMCypressAdapterException)
		    {
			    // retval is still Success if the exception came from the call itself, so the
			    // failure is recorded in success and the method returns false.
			    success = false;
			    if (retval != CypressReturnCodes.Success)
			    {
				    return false;
			    }
		    }
		    catch (COMException)
		    {
			    // COM failures from the control call are reported the same way as adapter
			    // exceptions: the result becomes false.
			    success = false;
			    if (retval != CypressReturnCodes.Success)
			    {
				    return false;
			    }
		    }
		    catch (Exception)
		    {
			    // The general handler comes last because C# requires more specific catch clauses
			    // first.
			    success = false;
			    if (retval != CypressReturnCodes.Success)
			    {
				    return false;
			    }
		    }

		    return success;
	    }

	    /// <summary>
	    /// type stays 0 on non-query adapters, so they get false. Only document types 2 and 3 give
	    /// true.
	    /// </summary>
	    public bool IsQueryDocNativeFile()
	    {
		    int type = 0;

		    if (_queryOcx != null)
		    {
			    type = _queryOcx.GetDocumentType();
		    }

		    if ((type != 2) && (type != 3))
		    {
			    return false;
		    }
		    else
		    {
			    return true;
		    }
	    }

	    /// <summary>
	    /// Same test as IsQueryDocNativeFile, against the inbox control.
	    /// </summary>
	    public bool IsInboxDocNativeFile()
	    {
	    	int type = 0;
			
	    	if (_inboxOcx != null)
	    	{
	    		type = _inboxOcx.GetDocumentType();
	    	}
			
	    	if ((type != 2) && (type != 3))
	    	{
	    		return false;
	    	}
	    	else
	    	{
	    		return true;
	    	}
	    }

	    /// <summary>
	    /// Batch type 1 is the only native-file value; non-scan adapters keep type 0 and get false.
	    /// The stamp-writing methods and StampExists use this to skip native-file batches.
	    /// </summary>
	    public bool IsScanDocNativeFile()
	    {
		    int type = 0;

		    if (_scanOcx != null)
		    {
			    type = _scanOcx.GetBatchType();
		    }

		    if (type != 1)
		    {
			    return false;
		    }
		    else
		    {
			    return true;
		    }
	    }

		/// <summary>
		/// Scan-only counterpart of GetDocumentIndexes; viewer adapters get null.
		/// </summary>
		public virtual DMIndexesCollection GetBatchIndexes(String dbName, Int32 batchId)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            object idxNames = null;
            object idxValues = null;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.GetBatchIndexes(dbName, batchId, out idxNames, out idxValues);
            }
            else
            {
                return null;
            }
            ThrowExceptionForCypressError(retval);
            return CypressAdapterHelper.GetDMIndexesForObjects(idxNames, idxValues);
        }

	    /// <summary>
	    /// Returns the code instead of throwing, like ClearDocumentIndex; viewer adapters get
	    /// Success.
	    /// </summary>
	    public virtual CypressReturnCodes ClearBatchIndex(String dbName, Int32 batchId, String idxName, Object idxVal)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.ClearBatchIndex(dbName, batchId, idxName, idxVal);
            }
            return retval;
        }

		/// <summary>
		/// Scan only; viewer adapters return with Success and no call.
		/// </summary>
		public virtual void SetBatchSecurityRole(String dbName, Int32 batchId, String roleName)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.SetBatchSecurityRole(dbName, batchId, roleName);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// Reverse of SetBatchSecurityRole.
		/// </summary>
		public virtual void ClearBatchSecurityRole(String dbName, Int32 batchId, String roleName)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.ClearBatchSecurityRole(dbName, batchId, roleName);
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Scan only; the scan branch of JumpToPage makes the same call.
		/// </summary>
		public virtual void JumpToLogicalPage(Int32 pageNum)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.JumpToLogicalPage(pageNum);
            }
            ThrowExceptionForCypressError(retval);
        }

	    /// <summary>
	    /// Skipped for native-file batches (type 1) as well as on viewer adapters, both with
	    /// Success.
	    /// </summary>
	    public virtual void SetBatchName(String dbName, Int32 batchId, String batchName)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null && _scanOcx.GetBatchType() != 1)
            {
                retval = (CypressReturnCodes)_scanOcx.SetBatchName(dbName, batchId, batchName);
            }
            ThrowExceptionForCypressError(retval);
        }

        /// <summary>
        /// Requires a scan control that fills the name: the result is ToString of an object that
        /// stays null on viewer adapters.
        /// </summary>
        public virtual String GetBatchName()
        {
            object tmpBatchName = null;
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.GetBatchName(ref tmpBatchName);
            }
            ThrowExceptionForCypressError(retval);
            return tmpBatchName.ToString();
        }

		/// <summary>
		/// Unlike GetCurrPageNum, this makes no native-file check, so a type-1 batch still goes to
		/// the control. Viewer adapters return 0.
		/// </summary>
		public virtual Int32 GetCurrLogicalPageNum()
		{
			object pageNum = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.GetCurrLogicalPageNum(ref pageNum);
			}
			else
			{
				return 0;
			}
			ThrowExceptionForCypressError(retval);
			return (Int32)pageNum;
		}

	    /// <summary>
	    /// Inbox and query only; a scan adapter returns with Success.
	    /// </summary>
	    public virtual void DeleteDocument(string dbName, int docId)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.DeleteDocument(dbName, docId);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.DeleteDocument(dbName, docId);
            }
            ThrowExceptionForCypressError(retval);
		}

		// inbox adapter method
        public virtual void ShowIndexInCreatorColumn(string idxName, string columnName)
        {
            // Inbox only; other adapters return with Success.
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.ShowIndexInCreatorColumn(idxName, columnName);
            }
            ThrowExceptionForCypressError(retval);
        }
        



        // scan adapter methods
        public virtual void JumpToBatch(string dbName, int batchId)
        {
            // Scan only; viewer adapters return with Success.
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_scanOcx != null)
            {
                retval = (CypressReturnCodes)_scanOcx.JumpToBatch(dbName, batchId);
            }
            ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// LockTimeout is not in ThrowExceptionForCypressError's list, so it is checked here and
		/// raised with the not-allowed message. The exception carries the LockTimeout code, which
		/// lets callers tell a timeout from a refusal.
		/// </summary>
		public virtual void AcquireBatchLock(string dbName, int batchId, int lockType, int lockTimeout)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.AcquireBatchLock(dbName, batchId, lockType, lockTimeout);
			}
			if (retval == CypressReturnCodes.LockTimeout)
			{
				throw new DMCypressAdapterException(Resources.msgCypressErrorMethodNotAllowed, retval);
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Release counterpart of AcquireBatchLock; a lock timeout is not checked here.
		/// </summary>
		public virtual void ReleaseBatchLock(string dbName, int batchId)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.ReleaseBatchLock(dbName, batchId);
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// A native-file batch (type 1) counts as one page without asking the control. Viewer
		/// adapters return 0, and otherwise the control's count is unboxed as an Int32.
		/// </summary>
		public virtual Int32 GetCurrBatchPageCnt()
		{
			object pageCount = null;
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_scanOcx != null)
			{
				if (_scanOcx.GetBatchType() != 1)
				{
					retval = (CypressReturnCodes)_scanOcx.GetCurrBatchPageCnt(ref pageCount);
				}
				else
				{
					return 1;
				}
			}
			else
			{
				return 0;
			}
			ThrowExceptionForCypressError(retval);
			return (Int32)pageCount;
		}

        /// <summary>
        /// All three controls, with scan used when neither viewer is set; for the scan control
        /// docId is passed straight through.
        /// </summary>
        public virtual void SetMetaData(string dbName, int docId, string metaData)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.SetMetaData(dbName, docId, metaData);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.SetMetaData(dbName, docId, metaData);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.SetMetaData(dbName, docId, metaData);
            }
            ThrowExceptionForCypressError(retval);
        }

        /// <summary>
        /// Same dispatch as SetMetaData; the result is ToString of the returned object, so a null
        /// result throws.
        /// </summary>
        public virtual string GetMetaData(string dbName, int docId)
        {
            object metaData = null;
            CypressReturnCodes retval = CypressReturnCodes.Success;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.GetMetaData(dbName, docId, ref metaData);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.GetMetaData(dbName, docId, ref metaData);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.GetMetaData(dbName, docId, ref metaData);
            }
            ThrowExceptionForCypressError(retval);
            return metaData.ToString();
        }

        /// <summary>
        /// Same dispatch as SetMetaData.
        /// </summary>
        public virtual void ClearMetaData(string dbName, int docId)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.ClearMetaData(dbName, docId);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.ClearMetaData(dbName, docId);
            }
            else
            {
                retval = (CypressReturnCodes)_scanOcx.ClearMetaData(dbName, docId);
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// Document counterpart of AcquireBatchLock, with the same explicit LockTimeout check. Scan
		/// adapters return with Success.
		/// </summary>
		public virtual void AcquireDocLock(int timeoutSec)
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.AcquireDocLock(timeoutSec);
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.AcquireDocLock(timeoutSec);
            }
            if (retval == CypressReturnCodes.LockTimeout)
            {
                throw new DMCypressAdapterException(Resources.msgCypressErrorMethodNotAllowed, retval);
            }
            ThrowExceptionForCypressError(retval);
        }

        /// <summary>
        /// Inbox and query only; scan adapters return with Success.
        /// </summary>
        public virtual void ReleaseDocLock()
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;

            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.ReleaseDocLock();
            }
            else if (_queryOcx != null)
            {
                retval = (CypressReturnCodes)_queryOcx.ReleaseDocLock();
            }
            ThrowExceptionForCypressError(retval);
        }

        /// <summary>
        /// Inbox only; forwards to the control's DeleteSelectedDTIC.
        /// </summary>
        public virtual void DeleteSelectedDtic()
        {
            CypressReturnCodes retval = CypressReturnCodes.Success;
            if (_inboxOcx != null)
            {
                retval = (CypressReturnCodes)_inboxOcx.DeleteSelectedDTIC();
            }
            ThrowExceptionForCypressError(retval);
        }

		/// <summary>
		/// Inbox and query only; scan adapters return with Success.
		/// </summary>
		virtual public void InvokePrint()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokePrint();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokePrint();
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Same dispatch as InvokePrint.
		/// </summary>
		virtual public void InvokeFax()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokeFax();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokeFax();
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Same dispatch as InvokePrint.
		/// </summary>
		virtual public void InvokeEmail()
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			if (_inboxOcx != null)
			{
				retval = (CypressReturnCodes)_inboxOcx.InvokeEmail();
			}
			else if (_queryOcx != null)
			{
				retval = (CypressReturnCodes)_queryOcx.InvokeEmail();
			}
			ThrowExceptionForCypressError(retval);
		}

		/// <summary>
		/// Applies indexes to batches by queue name through the control's SetBatchesIndexesByQueue;
		/// viewer adapters return after the conversion without a call.
		/// </summary>
		public virtual void SetBatchIndexesByQueue(String dbName, String queueName, DMIndexesCollection idxs)
		{
			CypressReturnCodes retval = CypressReturnCodes.Success;
			IndexNameValuePair nameVals = CypressAdapterHelper.GetIndexObjectsForDMIndexes(idxs);
			if (_scanOcx != null)
			{
				retval = (CypressReturnCodes)_scanOcx.SetBatchesIndexesByQueue(dbName, queueName, nameVals.IndexNames, nameVals.IndexValues);
			}
			else
			{
				return;
			}
			ThrowExceptionForCypressError(retval);
		}

		#endregion

		#endregion

        #region Methods exported by our facade

	    /// <summary>
	    /// Maps ten failure codes to DMCypressAdapterException, each with its own resource message
	    /// and the code. Success, SaveCanceled (-1), LockTimeout (11), ReturnDuplicate (12) and any
	    /// undefined number fall through without throwing. A raw 7 casts to DatabaseError and
	    /// throws; aliases share values, so ReturnError throws exactly as NotAllowed does.
	    /// </summary>
	    public static void ThrowExceptionForCypressError(CypressReturnCodes retval)
        {
            switch (retval)
            {
                case CypressReturnCodes.AccessDenied:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorAccessDeniedDbRecord, retval);
                case CypressReturnCodes.Canceled:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorMethodCanceled, retval);
                case CypressReturnCodes.DatabaseError:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorDuringDbTran, retval);
                case CypressReturnCodes.InvalidParam:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorInvalidParam, retval);
                case CypressReturnCodes.InvalidRetCode:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorInvalidReturnCode, retval);
                case CypressReturnCodes.StampNotFound:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorStampNotFound, retval);
                case CypressReturnCodes.NotAllowed:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorMethodNotAllowed, retval);
                case CypressReturnCodes.RecordNotFound:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorRecordNotFound, retval);
                case CypressReturnCodes.VariantConversionFailed:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorVariantConversionFailed, retval);
                case CypressReturnCodes.InvalidImage:
                    throw new DMCypressAdapterException(Resources.msgCypressErrorInvalidImage, retval);
            }
        }

		/// <summary>
		/// Read-only view of _lastQry; empty until DoQuery runs on a query adapter.
		/// </summary>
		public string LastQuery
		{
			get
			{
				return this._lastQry;
			}
		}

	    /// <summary>
	    /// Returns None only when no control field is set, which the public constructor does not
	    /// allow.
	    /// </summary>
	    virtual public CypressControlTypes GetControlType()
		{
			if(this._inboxOcx != null)
			{
				return CypressControlTypes.Inbox;
			}
			else if(this._queryOcx != null)
			{
				return CypressControlTypes.Query;
			}
			else if(this._scanOcx != null)
			{
				return CypressControlTypes.Scan;
			}
			else
			{
				return CypressControlTypes.None;
			}
		}
		
		#endregion

        #region Constants

        #region Toolbar Button Constants

        /// <summary>
        /// Sent to the controls as its int value (0, 1 or 2); the aliases share those values.
        /// </summary>
        public enum ToolbarBtnState
        {
            Normal = 0,
            Active = 1,
            Disabled = 2,
            ButtonUntoggled = Normal, ButtonToggled = Active, ButtonDisabled = Disabled
        }

        // UI Button Ids
        public enum ToolbarButtonVals
        {
            /// <summary>
            /// Shared button ids, each PageFirst plus an offset (SaveAsExcel is 41). They reach a
            /// control only after GetMappedButtonID translates them, and come back through
            /// GetUnifiedButtonID.
            /// </summary>
            None = -1,
            PageFirst = 0,
            NewBatch = ToolbarButtonVals.PageFirst + 1,
            AddPage = ToolbarButtonVals.PageFirst + 2,
            ReleaseBatch = ToolbarButtonVals.PageFirst + 3,
            MoveLeft = ToolbarButtonVals.PageFirst + 4,
            MoveRight = ToolbarButtonVals.PageFirst + 5,
            DeletePage = ToolbarButtonVals.PageFirst + 6,
            MovePage = ToolbarButtonVals.PageFirst + 7,
            RotateLeft = ToolbarButtonVals.PageFirst + 8,
            RotateRight = ToolbarButtonVals.PageFirst + 9,
            InvertPage = ToolbarButtonVals.PageFirst + 10,
            SavePage = ToolbarButtonVals.PageFirst + 11,
            PagePrevious = ToolbarButtonVals.PageFirst + 12,
            PageNext = ToolbarButtonVals.PageFirst + 13,
            PageLast = ToolbarButtonVals.PageFirst + 14,
            ZoomIn = ToolbarButtonVals.PageFirst + 15,
            ZoomOut = ToolbarButtonVals.PageFirst + 16,
            Zoom = ToolbarButtonVals.PageFirst + 17,
            ZoomBox = ToolbarButtonVals.PageFirst + 18,
            PageView = ToolbarButtonVals.PageFirst + 19,
            ToHitPage = ToolbarButtonVals.PageFirst + 20,
            Rotate = ToolbarButtonVals.PageFirst + 21,
            StickyNote = ToolbarButtonVals.PageFirst + 22,
            FindText = ToolbarButtonVals.PageFirst + 23,
            LaunchApp = ToolbarButtonVals.PageFirst + 24,
            Monarch = ToolbarButtonVals.PageFirst + 25,
            Print = ToolbarButtonVals.PageFirst + 26,
            Email = ToolbarButtonVals.PageFirst + 27,
            Fax = ToolbarButtonVals.PageFirst + 28,
            SendTo = ToolbarButtonVals.PageFirst + 29,
            Logon = ToolbarButtonVals.PageFirst + 30,
            CodingPane = ToolbarButtonVals.PageFirst + 31,
            TreeView = ToolbarButtonVals.PageFirst + 32,
            MoveToBatch = ToolbarButtonVals.PageFirst + 33,
            SendToDV = ToolbarButtonVals.PageFirst + 34,
            Logoff = ToolbarButtonVals.PageFirst + 35,
            Help = ToolbarButtonVals.PageFirst + 36,
            DeleteDocument = ToolbarButtonVals.PageFirst + 37,
            ZoomToRegion = ToolbarButtonVals.PageFirst + 38,
            Security = ToolbarButtonVals.PageFirst + 39,
            DisplayInExcel = ToolbarButtonVals.PageFirst + 40,
            SaveAsExcel = ToolbarButtonVals.PageFirst + 41,
            // names of the DM screens (049); the last group has no button on these controls
            ButtonClassification = CodingPane, ButtonDestroy = DeleteDocument, ButtonSecurity = Security, TBV_BTN_HELP = Help,
            /// <summary>
            /// ButtonObjectProperties is 100 and each later name counts up from it, so
            /// ButtonActivateStamp is 101 and tbbScanMax is 112. None of them is a key in the
            /// tables, so GetMappedButtonID returns -1 for all of them.
            /// </summary>
            ButtonObjectProperties = 100, ButtonActivateStamp, ButtonPrintActivateStamp, ButtonLiveBrowser, ButtonIndex, ButtonQueryBlank,
            ButtonReconnect, ButtonVersion, TBV_BTN_ROUTE, TBV_BTN_SAVE, TBV_BTN_CANCEL_CLASSIFY, TBV_BTN_CLASSIFY, tbbScanMax
        }

        #endregion
        
		/// <summary>
		/// These are the numbers written to the controls' ImageQuality; the constructor converts
		/// them to short.
		/// </summary>
		public enum ImageQualityType
		{
			None = -1,
			NoQuality = 0,
			PoorQuality = 1,
			MediumQuality = 2,
			HighestQuality = 3
		}

		public enum EventRetCodes
		{
			Allowed = 0,
			Cancelled = 1,
			Error = 2
		}

		/// <summary>
		/// PropertyTabsDisplay sends these as ints; on a query adapter only 0 and 3 reach the
		/// control, including LightIndex, which equals 0.
		/// </summary>
		public enum DialogTypes
		{
			DocumentProperties = 0,
			InboxProperties = 1,
			DticProperties = 2,
			StickyNoteProperties = 3,
			LightIndex = DocumentProperties, HeavyIndex = DticProperties, Queue = InboxProperties
		}

		/// <summary>Tab ids of the index property dialogs (tabId of PropertyTabsDisplay).</summary>
		public static class IndexTabs
		{
			public const int Indexing = 0, Security = 1, Routing = 2, Customize = 3;
		}

		/// <summary>
		/// Cast to int for PropertyTabsDisplay; InvisibleTab is the same value as Hide.
		/// </summary>
		public enum DisplayDialogVals
		{
			Hide = 0,
			Show = 1,
			InvisibleTab = Hide
		}

		public enum StickyNoteDlgTabs
		{
			Note = 0,
			Properties = 1,
			Security = 2
		}

		public enum DocPropsDlgTabs
		{
			General = 0,
			Time = 1,
			Resource = 2,
			ExtVol = 3,
			Security = 4
		}

		public enum InboxPropsDlgTabs
		{
			General = 0,
			Subscription = 1,
			Security = 2
		}

		public enum DocumentStatus
		{
			Ready = 0,
			Pending = 1,
			Released = 2,
			Error = 3
		}

		public enum BatchView
		{
			Property = 0,
			Page = 1
		}

		public enum InboxTicketViewType
		{
			Document = 0,
			Note = 1
		}

		public enum InboxCtrlSelectionType
		{
			None = -1,
			Document = 0,
			Documents = 1,
			Inbox = 3,
			Recipient = 4,
			Root = 5
		}
		
		/// <summary>
		/// Target of the unchecked casts in the scan selection and apply relays; a control number
		/// outside -1 to 4 still produces a value of this type.
		/// </summary>
		public enum ScanTreeItemType
		{
			None = -1,
			DVImg = 0,
			QueueImg = 1,
			BatchImg = 2,
			FormatImg = 3,
			NativeFile = 4
		}

		/// <summary>
		/// Cast to int for ShowButton; each alias equals Hide or Show.
		/// </summary>
		public enum ShowButtonVals
		{
			Hide = 0,
			Show = 1,
			HIDE = Hide, SHOW = Show, ecHIDE = Hide
		}

	    /// <summary>
	    /// Values are Inbox 0, Query 1, Scan 2 and None 3. Because CT_INBOX_ITEM_DISPLAY is set to
	    /// Inbox (0), the members after it count on from there: Clientless is 1, ERMAQuery 2,
	    /// UNIVERSALQUEUE 3 and UnregisteredEmail 4. A test against Clientless is therefore true
	    /// for a Query result from GetControlType.
	    /// </summary>
	    public enum CypressControlTypes
		{
			Inbox,
			Query,
			Scan,
			None,
			// names of the DM screens (049): the inbox is the task control; the others are never reported here
			CctTask = Inbox, CT_INBOX_ITEM_DISPLAY = Inbox, Clientless, ERMAQuery, UNIVERSALQUEUE, UnregisteredEmail
		}

	    // These are errors that Cypress provides access to
	    public enum CypressReturnCodes
		{
			/// <summary>
			/// Raw integer results from the controls are cast straight to this enum, so each
			/// member's position fixes which control code it stands for: NotAllowed is 1 and
			/// LockTimeout 11. Adding a member above LockTimeout would shift every later value.
			/// </summary>
			SaveCanceled = -1,
			Success,
			NotAllowed,
			InvalidParam,
			InvalidRetCode,
			Canceled,
			VariantConversionFailed,
			StampNotFound,
			DatabaseError,
			AccessDenied,
			RecordNotFound,
			InvalidImage,
			LockTimeout,
			// names of the DM screens (049): ReturnError refuses the pending action
			ReturnSuccess = Success, ReturnNone = Success, ReturnError = NotAllowed, FAILURE = NotAllowed, Failure = NotAllowed,
			/// <summary>
			/// ReturnDuplicate is set to 12, one past LockTimeout, and
			/// ThrowExceptionForCypressError does not list it.
			/// </summary>
			ReturnCancel = Canceled, ReturnDuplicate = 12
		}

        #endregion
    }
}
