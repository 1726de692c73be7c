/*
 * Shows a DataTable in a read-only bound grid whose columns come from a list of GridColumnInfo,
 * either passed in or parsed from an XML string of Column elements. Initialize adds one bound
 * column per definition, binds the data, formats double columns, places the controls and extender
 * in the task session, and then activates the initialization agent and the selection grid
 * component. While the columns are built, it records which mapping names to hide and which to
 * total. The handler for the selection grid component's agent-info request reads those records to
 * hide columns and to add a copy-only clipboard agent and a totals row agent.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using Sage.AOF;
using Sage.Configuration;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.AOF.STO;
using Sage.Windows.Forms.CompositeControls;

using Syncfusion.Windows.Forms.Grid;

namespace VelraZo.DMUIExtensions
{
  /// <summary>
  /// Dialog that shows distribution details in a grid.
  /// </summary>
  public partial class DistributionDetailDialog : Form
  {
    private const string Header_Text_Attrib = "HeaderText";
    private const string Mapping_Name_Attrib = "MappingName";
    private const string Is_Default_Attrib = "IsDefault";
    private const string Add_Total_Attrib = "AddTotal";

    /// <summary>
    /// Mapping names of columns whose IsDefault is false; they are still added to the grid and only
    /// hidden later, in OnRequestedInformationForAgents.
    /// </summary>
    private StringCollection _hideColumns = new StringCollection();
    /// <summary>
    /// Mapping names of columns with AddTotal set; each one gets a summation entry in the totals
    /// row agent.
    /// </summary>
    private StringCollection _totalColumns = new StringCollection();
    
    #region Constructors
    /// <summary>
    /// Default-private constructor so this cannot be created without column definitions.
    /// </summary>
    private DistributionDetailDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor that creates the dialog from column definitions given as XML
    /// </summary>
    /// <param name="data"></param>
    /// <param name="xml"></param>
    public DistributionDetailDialog(DataTable data, string xml)
      : this()
    {
      // The XML is turned into the same list form, so both public constructors share Initialize.
      List<GridColumnInfo> list = CreateGridColumnInfoFromXML(xml);
      Initialize(data,list);
    }

    /// <summary>
    /// Constructor that creates the dialog from a list of column definitions
    /// </summary>
    /// <param name="data"></param>
    /// <param name="columnList"></param>
    public DistributionDetailDialog(DataTable data, List<GridColumnInfo> columnList) : this()
    {
      Initialize(data, columnList);
    }

    
    #endregion Constructors
    #region Init Code
    #region Initialize Logic
    private void Initialize(DataTable data, List<GridColumnInfo> columnList)
    {
      SetDMApplicationIcon();
      
      PopulateGridColumnsByColumnInfo(columnList);
      DistDetails.DataSource = data;

      // Runs after the columns and the data source are set, because it decides each column's
      // format from its CellValueType.
      SetColumnFormatting();

      // These keys match the ControlContainer and ControlExtender names given to
      // controlInitializationAgent1 in the designer, so they must be in the session before that
      // agent is activated.
      taskSession.AddValue("ControlContainer", this.Controls);
      taskSession.AddValue("ControlExtender", agentControlExtender1);
      ((Agent)this.controlInitializationAgent1).Activate((WorkingSet)this.taskSession);

      //Prepares buckets and sets up to add the agents to controls
      ((Sage.Windows.Forms.CompositeControls.SelectionGridComponent)this.selectionGridComponent).Activate();

      //fixes F2 issue when cell blue outline is discontinuous
      DistDetails.WantEscapeKey = false;
    }

    private void AddColumnsforTotalAgent(GridTotalsRowAgent totalsAgent)
    {
      foreach (string columnName in _totalColumns)
      {
        // Each listed column gets its own new GridColumnSummation.
        totalsAgent.ColumnWiseTotalsInfo.Add(columnName, new GridColumnSummation());
      }
    }

    private void PopulateGridColumnsByColumnInfo(List<GridColumnInfo> list)
    {
      List<GridBoundColumn> gridList = new List<GridBoundColumn>();
      GridBoundColumn column;

      foreach (GridColumnInfo info in list)
      {
        column = new GridBoundColumn();
        column.HeaderText = info.HeaderText;
        column.MappingName = info.MappingName;
        gridList.Add(column);

        if (!info.IsDefault)
        {
          _hideColumns.Add(info.MappingName);
        }

        if (info.AddTotal)
        {
          _totalColumns.Add(info.MappingName);
        }
      }

      DistDetails.GridBoundColumns.AddRange(gridList.ToArray()); 
    }

    private void SetColumnFormatting()
    {
      GridBoundColumnsCollection collection = DistDetails.GridBoundColumns;

      foreach (GridBoundColumn column in collection)
      {
        // Only double-typed columns get the "F2" format and left alignment, so 3.14159 shows as
        // 3.14. Other column types keep the grid defaults.
        if (column.StyleInfo.CellValueType == typeof(double))
        {
          column.StyleInfo.Format = "F2";
          column.StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
        }
      }
    }

    private void SetDMApplicationIcon()
    {
      string strPath = Paths.ResolveUrl("tsPath://Accounting.System/DM.ico");
      System.Drawing.Icon icon = new System.Drawing.Icon(strPath);
      this.Icon = icon;
    }

    private static List<GridColumnInfo> CreateGridColumnInfoFromXML(string xml)
    {
      XmlReaderSettings settings = new XmlReaderSettings();
      // DTD content is ignored and no resolver is set, so the column XML is read without loading
      // any external entities.
      settings.DtdProcessing = DtdProcessing.Ignore;
      settings.XmlResolver = null;
      XPathDocument xpathdoc = new XPathDocument(XmlReader.Create(new StringReader(xml), settings));
      XPathNavigator nav = xpathdoc.CreateNavigator();
      
      // Selects Column elements under a ColumnDefinitions element at any depth, in document order.
      // That order becomes the grid's column order.
      XPathNodeIterator it = nav.Select("//ColumnDefinitions/Column");
      List<GridColumnInfo> list = new List<GridColumnInfo>();

      while (it.MoveNext())
      {
        // GetAttribute returns an empty string when the attribute is absent, so a Column without
        // HeaderText or MappingName yields empty values rather than null.
        string header = it.Current.GetAttribute(Header_Text_Attrib, "");
        string mapping = it.Current.GetAttribute(Mapping_Name_Attrib, "");
        string s = it.Current.GetAttribute(Is_Default_Attrib, "").ToString();
        // A missing or empty attribute means false. Otherwise XmlConvert.ToBoolean accepts "true",
        // "false", "1" or "0", so IsDefault="1" gives true, and any other text throws a
        // FormatException out of the constructor.
        bool isDefault = string.IsNullOrEmpty(s) ? false : XmlConvert.ToBoolean(s.ToString());
        
        s = it.Current.GetAttribute(Add_Total_Attrib, "").ToString();
        bool addTotal = string.IsNullOrEmpty(s) ? false : XmlConvert.ToBoolean(s.ToString());

        list.Add(new GridColumnInfo(header, mapping, isDefault, addTotal));
      }

      return list;
    }

    #endregion Initialize Logic

    #region Event Handlers
    private void OnRequestedInformationForAgents(object sender, Sage.Windows.Forms.CompositeControls.SelectionGridAgentInfoEventArgs e)
    {
      // Only one row can be selected at a time in this grid.
      e.RowSelectionMode = Sage.Windows.Forms.AOF.RowSelectionModes.SingleSelect;
      e.BucketName = Constants.DMDDGridBucketName;
      e.SettingsCoordinatorName = Constants.DMDDGridSettingsCoordinator;

      //Hide columns that need to hidden by default
      GridUtility.HideControlColumns(this.DistDetails, _hideColumns);

      // Cut and paste are disabled and hidden, which leaves copy as the only clipboard action on
      // the read-only grid.
      GridCutCopyPasteAgent agent = new GridCutCopyPasteAgent();
      agent.CutOptions.EnabledOption = ClipboardEnabledOptions.Disabled;
      agent.CutOptions.Show = false;
      agent.PasteOptions.EnabledOption = ClipboardEnabledOptions.Disabled;
      agent.PasteOptions.Show = false;
      e.GridAgentCollection.Add(agent);

      GridTotalsRowAgent totalsAgent = new GridTotalsRowAgent();
      AddColumnsforTotalAgent(totalsAgent);
      e.GridAgentCollection.Add(totalsAgent);
 
    }

    private void OnClosing(object sender, FormClosingEventArgs e)
    {
      this.closeButton.Focus();
    }
    #endregion Event Handlers
    #endregion Init Code
  }
}
