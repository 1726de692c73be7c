using System.Collections.Generic;
using System.Data;
using System.Xml;
using VelraZo.DMServiceManager;

namespace VelraZo.DMIndex
{
  /// <summary>
  /// The columns of a data list index, in order: &lt;ColumnMap&gt;&lt;Column Name=".." [Descriptor=".."]/&gt;..&lt;/ColumnMap&gt;.
  /// Each configured column name maps to the name the data source gives that column (e.g. "expr1001").
  /// </summary>
  public class ColumnMap
  {
    private readonly List<string> _names = new List<string>();
    private readonly Dictionary<string, string> _descriptors = new Dictionary<string, string>();

    /// <summary>
    /// The descriptor of a configured column, or null when it has none.
    /// </summary>
    public string this[string name]
    {
      get
      {
        string descriptor;
        return name != null && _descriptors.TryGetValue(name, out descriptor) ? descriptor : null;
      }
    }

    /// <summary>
    /// Reads the Column elements; as for list items, a configured service (ContextXml = the
    /// column's XML) may answer the descriptor.
    /// </summary>
    public void LoadFrom(XmlNode columnMapNode, ServiceManager serviceManager)
    {
      _names.Clear();
      _descriptors.Clear();
      foreach (XmlElement column in columnMapNode.SelectNodes("Column"))
      {
        string name = column.GetAttribute("Name");
        string descriptor = column.GetAttribute("Descriptor");
        serviceManager.ServiceState["ContextXml"] = column.OuterXml;
        if (serviceManager.HasServiceId)
        {
          string answer = serviceManager.GetStringResponse();
          if (!string.IsNullOrEmpty(answer))
            descriptor = answer;
        }
        _names.Add(name);
        _descriptors[name] = descriptor.Length == 0 ? null : descriptor;
      }
    }

    /// <summary>
    /// Takes the descriptors from the columns of the data the source returned, position by position.
    /// </summary>
    public void UpdateColumns(DataTable data)
    {
      for (int i = 0; i < _names.Count && i < data.Columns.Count; i++)
        _descriptors[_names[i]] = data.Columns[i].ColumnName;
    }
  }
}
