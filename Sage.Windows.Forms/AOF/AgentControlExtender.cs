/*
 * Extender component that keeps four names per control in a single string array, each property's
 * get and set addressing its own slot by a fixed index. A control's array is created on its first
 * set, and values are stored as soon as they are set, with no batching between BeginInit and
 * EndInit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sage.Windows.Forms.AOF
{
    /// <summary>
    /// Gives each control the data-binding names the AOF agents read: ColumnName, MappingName, SourceTableName, TableName.
    /// </summary>
    [ProvideProperty("ColumnName", typeof(Control))]
    [ProvideProperty("MappingName", typeof(Control))]
    [ProvideProperty("SourceTableName", typeof(Control))]
    [ProvideProperty("TableName", typeof(Control))]
    public class AgentControlExtender : Component, IExtenderProvider, ISupportInitialize
    {
        /// <summary>
        /// Every array has length 4 and is indexed by the constants below.
        /// </summary>
        private readonly Dictionary<Control, string[]> _names = new Dictionary<Control, string[]>();
        /// <summary>
        /// Slot indexes into each control's array; they must stay below the array length of 4.
        /// </summary>
        private const int Column = 0, Mapping = 1, SourceTable = 2, Table = 3;

        public AgentControlExtender() { }
        public AgentControlExtender(IContainer container) { if (container != null) container.Add(this); }

        public bool CanExtend(object extendee) { return extendee is Control; }

        /// <summary>
        /// A null control, or one never set, reads as null, and so does any slot not yet set on a
        /// control that has an array.
        /// </summary>
        private string Get(Control c, int i) { string[] v; return c != null && _names.TryGetValue(c, out v) ? v[i] : null; }
        private void Set(Control c, int i, string value)
        {
            string[] v;
            // The first set for a control creates an array with all four names null; a null
            // control makes the dictionary throw ArgumentNullException.
            if (!_names.TryGetValue(c, out v)) _names[c] = v = new string[4];
            v[i] = value;
        }

        public string GetColumnName(Control control) { return Get(control, Column); }
        public void SetColumnName(Control control, string value) { Set(control, Column, value); }
        public string GetMappingName(Control control) { return Get(control, Mapping); }
        public void SetMappingName(Control control, string value) { Set(control, Mapping, value); }
        public string GetSourceTableName(Control control) { return Get(control, SourceTable); }
        public void SetSourceTableName(Control control, string value) { Set(control, SourceTable, value); }
        public string GetTableName(Control control) { return Get(control, Table); }
        public void SetTableName(Control control, string value) { Set(control, Table, value); }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
