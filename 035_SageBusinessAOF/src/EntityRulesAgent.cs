using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Reflection;

using Sage.AOF;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Base of the entity rule units: they work on the entity table that the working set holds
    /// under <see cref="EntityTable"/>, and take their settings from the "AgentParameters" metadata
    /// table (AgentName, Name, Value): the rows whose AgentName is the unit's InstanceName.
    /// </summary>
    [AgentInput(EntityRulesAgent.EntityTable, "System.Data.DataTable")]
    public abstract class EntityRulesAgent : Agent
    {
        /// <summary>
        /// Working-set key of the table the rules apply to.
        /// </summary>
        public const string EntityTable = "EntityTable";

        /// <summary>
        /// The entity table of the working set.
        /// </summary>
        protected DataTable dataTable
        {
            get { return workingSet.GetValue(EntityTable) as DataTable; }
        }

        /// <summary>
        /// Sets the public properties of target from this unit's parameter rows. A Collection&lt;string&gt;
        /// property takes one item per row; other properties take the value converted to their type.
        /// </summary>
        protected void SetParameters(object target)
        {
            Dictionary<PropertyInfo, Collection<string>> lists = new Dictionary<PropertyInfo, Collection<string>>();
            foreach (DataRow row in MetaDataTables.Read("AgentParameters").Rows)
            {
                if (row["AgentName"].ToString() != InstanceName)
                {
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(row["Name"].ToString());
                if (property == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0} has no parameter '{1}'.", InstanceName, row["Name"]));
                }
                if (property.PropertyType == typeof(Collection<string>))
                {
                    if (!lists.ContainsKey(property))
                    {
                        lists.Add(property, new Collection<string>());
                    }
                    lists[property].Add(row["Value"].ToString());
                }
                else
                {
                    property.SetValue(target, Convert.ChangeType(row["Value"].ToString(), property.PropertyType, CultureInfo.InvariantCulture), null);
                }
            }
            foreach (KeyValuePair<PropertyInfo, Collection<string>> list in lists)
            {
                list.Key.SetValue(target, list.Value, null);
            }
        }
    }
}
