/*
 * CodingPane is a Windows Forms user control whose fields hold two tab pages: one for classifying
 * a document by type and index values, and one for routing it through a workflow with dates,
 * actions, recipients and comments. This is a partial class. It declares the controls, string
 * keys, pixel sizes and state flags, and exposes events that report button status and save, route
 * and UI-update moments to listeners. The constructor builds the designer controls, hides the
 * read-only routing dates panel and keeps the supplied app shell for later use.
 */
using System;
using System.Data;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using cytenor;
using VelraZo.DMBusiness;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMQuery;
using VelraZo.DMIndex;
using VelraZo.DMUIExtensions;
using VelraZo.DMSecurityManager;
using Sage.Windows.Forms;
using Sage.UI.AppShell;
using Sage.UI.Help;
using VelraZo.DMServiceManager;
using RulesBasedRoutingSupport;
using Sage.Windows.Forms.Controls;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for CodingPane
	/// </summary>
	public partial class CodingPane : UserControl
	{
		#region Private Constants

		/// <summary>
		/// Element and attribute names kept as compile-time constants, so every lookup uses one
		/// spelling and the literal is baked into each use.
		/// </summary>
		private const string _elemIndex = "Indexes";
		private const string _attrIndexName = "Index Name";
		private const string _attrIndexValue = "Value";
		private const string _attrAllowAdd = "AllowAdd";
		private const string _attrIsReal = "IsReal";
		/// <summary>
		/// Type tags that tell plain labels, index controls and custom coding-pane controls apart
		/// when they are compared as strings.
		/// </summary>
		private const string LABEL_TYPE = "Label";
		private const string CONTROL_TYPE = "IndexControl";
		private const string CUSTOM_CONTROL_TYPE = "CustomCodingPaneControl";
		private const string TIMBERLINE_DEV_ID = @"807568A0-5E88-4bfe-B856-C0240513767A";

		#endregion

		#region Private Fields

		/// <summary>
		/// Designer-created controls for the classification tab. They stay null until
		/// InitializeComponent assigns them.
		/// </summary>
		private ClassificationDocTypeListIndexControl cboDocumentTypes;
		private System.Windows.Forms.Panel pnlDivider;
		private PanelThatIgnoresScrollWheel pnlMain;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageClassification;
		private System.Windows.Forms.Panel pnlCustom;
		private System.Windows.Forms.Panel pnlCustomBuffer;
		private System.Windows.Forms.Panel pnlControls;
		private System.Windows.Forms.TabPage tabPageRouting;
		private System.Windows.Forms.Panel pnlDocType;
		private System.Windows.Forms.Label lblReadonlyDocType;
		private System.Windows.Forms.Label lblDocType;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Button cmdHelp;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdRoute;

		/// <summary>
		/// Collaborators and data for building index controls, managing documents, helping with
		/// routing and listing document types. None of them is set in the constructor, so each is
		/// null until assigned elsewhere.
		/// </summary>
		private IndexControlFactory _ctrlGenerator;
		private DocumentManager _docManager;
		private RBRDocumentHelper _rbrDocumentHelper;
		private DocumentTypeList _dtList;		
		/// <summary>
		/// Created with the instance, so it is an empty list rather than null before any dynamic
		/// control is added.
		/// </summary>
		private ArrayList _dynamicControls = new ArrayList();
		private Sage.UI.Help.HelpProvider _helpProvider;
		private bool _disableControl;
		/// <summary>
		/// Four flags start true and the other bools start false, so the pane begins with prompting
		/// on document-type change, the override and both control panels enabled.
		/// </summary>
		private bool _bPromptDocTypeChange = true;
		private bool _enabledOverride = true;
		private bool _pnlControlsEnabled = true;
		private bool _pnlRoutingControlsEnabled = true;
		private IAppShell _appShell;
		/// <summary>
		/// Takes its value from CodingFieldsControl, so both classes always hold the same
		/// identifier.
		/// </summary>
		private const string SOLVINOR_DEV_ID = CodingFieldsControl.SOLVINOR_DEV_ID;
		private string _sCustomAccessibleDescription; //This is used to restore the Custom panel's accessible description when re-enabling the panel

		// Routing
		private List<RoutingSettingListData> _routingSettingList;
		/// <summary>
		/// Routing state for the current document. Dirty, prevent-refresh and prefill-check flags
		/// all start false.
		/// </summary>
		private RoutingSettingData _routingSettingData;
		private RoutingDateOverrideData _routingDateData;
		private DataTable _operatorDataTable;
		private bool _preventRoutingUIRefresh;
		private bool _routingDataDirty;
		private bool _checkForRoutingListPrefillOnIndexChange;
		/// <summary>
		/// Starts at DateTime.MinValue, so any real update time compares as later.
		/// </summary>
		private DateTime _routingLastUpdatedOn = DateTime.MinValue;

		/// <summary>
		/// Layout sizes in pixels, fixed per instance because they are readonly. A combo is 21 high
		/// against 20 for other controls, and a date control is 83 wide against the default 170.
		/// </summary>
		private readonly int _LABEL_WIDTH = 150;
		private readonly int _DEF_CTRL_WIDTH = 170;
		private readonly int _CTRL_HEIGHT = 20;
		private readonly int _LABEL_HEIGHT = 14;
		private readonly int _COMBO_CTRL_HT = 21;
		private readonly int _DEF_DATE_CTRL_WIDTH = 83;
		private readonly int _DROP_DOWN_WIDTH = 15;

		/// <summary>
		/// Y-Offset which should always be applied to the label and the control.
		/// </summary>
		private readonly int _LABEL_Y_OFFSET = 3;
		/// <summary>
		/// Vertical step of 30 pixels, larger than the 14-pixel label height plus its 3-pixel
		/// offset.
		/// </summary>
		private readonly int _Y_OFFSET = 30;

		/// <summary>
		/// X-Offset for the combo control arrows
		/// </summary>
		private readonly int _DROP_DOWN_ARROW_OFFSET = 4;

		/// <summary>
		/// X-Offset that should be applied with control offset
		/// </summary>
		private readonly int _X_CTRL_OFFSET = 12;

		private System.Windows.Forms.Panel pnlSpacer;
		private System.Windows.Forms.ComboBox cboRouteWorkflow;
		private System.Windows.Forms.Panel pnlRoutingButtons;
		private System.Windows.Forms.Button cmdRouteHelp;
		private System.Windows.Forms.Button cmdRouteSubmit;
		private System.Windows.Forms.Panel pnlRouteWorkflowDates;
		private System.Windows.Forms.Label lblRouteWorkflow;
		private System.Windows.Forms.Label lblRouteExpiresAlert;
		private System.Windows.Forms.Label lblRouteExpires;
		private System.Windows.Forms.Label lblRouteDueAlert;
		private System.Windows.Forms.Label lblRouteDue;
		private System.Windows.Forms.Panel pnlRouteEditableDates;
		private System.Windows.Forms.DateTimePicker dateTimePickerRouteDue;
		private System.Windows.Forms.DateTimePicker dateTimePickerRouteExpiresAlert;
		private System.Windows.Forms.DateTimePicker dateTimePickerRouteExpires;
		private System.Windows.Forms.DateTimePicker dateTimePickerRouteDueAlert;
		private System.Windows.Forms.Panel pnlRouteReadOnlyDates;
		private System.Windows.Forms.Label lblRouteExpiresAlertValue;
		private System.Windows.Forms.Label lblRouteExpiresValue;
		private System.Windows.Forms.Label lblRoueDueAlertValue;
		private System.Windows.Forms.Label lblRouteDueValue;
		private System.Windows.Forms.Panel pnlRouteStatus;
		private System.Windows.Forms.Label lblRouteFinalOwner;
		private System.Windows.Forms.Panel pnlRouteActionControls;
		private System.Windows.Forms.Label lblRouteAction;
		private System.Windows.Forms.Label lblRouteSender;
		private System.Windows.Forms.Label lblRouteSenderAlternateFOValue;
		private System.Windows.Forms.CheckBox checkBoxRouteAlternateOwner;
		private System.Windows.Forms.Label lblRouteDocumentStatus;
		private System.Windows.Forms.Label lblRouteWorkflowStatus;
		private System.Windows.Forms.Label lblRouteDocumentStatusValue;
		private System.Windows.Forms.Label lblRouteWorkflowStatusValue;
		private System.Windows.Forms.Label lblRouteFinalOwnerValue;
		private System.Windows.Forms.Panel pnlRouteComments;
		private System.Windows.Forms.ComboBox cboRouteForward;
		private System.Windows.Forms.ComboBox cboRouteAction;
		private System.Windows.Forms.Label lblRouteFowardTo;
		private System.Windows.Forms.TextBox textBoxRouteComments;		
		private System.Windows.Forms.Panel pnlRouteCommentsLbl;
		private System.Windows.Forms.Label lblRouteComments;
		private System.Windows.Forms.Panel panelRouteButtonSpacer;
		private System.Windows.Forms.Label lblRouteWorkflowType;		
		private System.Windows.Forms.Panel pnlRouteGrid;
		private RouteActionDataGridView dataGridViewRouteActions;
		private DataGridView dataGridViewRouteRecipients;
		private DateTimePicker dateTimePickerRouteExpiresAlertTime;
		private DateTimePicker dateTimePickerRouteExpiresTime;
		private DateTimePicker dateTimePickerRouteDueAlertTime;
		private DateTimePicker dateTimePickerRouteDueTime;
		private System.Windows.Forms.Label lblRouteWorkflowValue;
		private ToolStripMenuItem commentsToolStripItem;
		private ContextMenuStrip commentsContextStrip;
		private System.Windows.Forms.Label lblRouteMissingData;
		private System.Windows.Forms.Panel pnlRoutingControls;
		private System.Windows.Forms.Panel pnlRoutingMain;		

		// setting security restrictions on classification/security pane
		private SecurityItemCollection _secSelectedDoc;

		/// <summary>
		/// Holds the row and column indices of a grid cell captured from a DataGridView cell event.
		/// </summary>
		private DataGridViewCellEventArgs mouseLocation;
		#endregion

		#region Private events and related memebers
		/// <summary>
		/// Public events that carry a ButtonStatusEventArgs for the save, cancel and route buttons.
		/// Each is null until a handler subscribes, so raising one needs a null check.
		/// </summary>
		public event EventHandler<ButtonStatusEventArgs> ChangeSaveButtonStatus;
		public event EventHandler<ButtonStatusEventArgs> ChangeCancelButtonStatus;
		public event EventHandler<ButtonStatusEventArgs> ChangeRouteButtonStatus;
		/// <summary>
		/// Internal events share the ClassificationPaneEventHandlers delegate and can be subscribed
		/// to only from within this assembly.
		/// </summary>
		internal event ClassificationPaneEventHandlers RouteClicked;
		internal event ClassificationPaneEventHandlers SaveClicked;
		internal event ClassificationPaneEventHandlers OnBeforeSave;
		internal event ClassificationPaneEventHandlers UIUpdated;
		#endregion

		#region Constructors

		public CodingPane(IAppShell appShell)
		{
			// Must come first, because the control fields used below are null until
			// InitializeComponent assigns them.
			InitializeComponent();
			// The pane starts with the read-only route dates hidden.
			pnlRouteReadOnlyDates.Visible = false;
			// The shell passed in is kept in the field behind the public AppShell property.
			_appShell = appShell;
		}

		#endregion
	}
}
