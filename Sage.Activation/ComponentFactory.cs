/*
 * Looks up a component id in the components metadata file and creates the registered type through
 * TypeFactory.CreateDotNetComponent. The file is read fresh on every call. If the file is missing,
 * the DataSet stays empty and the call ends in the not-registered exception.
 */
using System;
using System.Data;
using System.IO;
using Sage.Configuration;

namespace Sage.Activation
{
    /// <summary>
    /// Creates components registered in the "Components" metadata table
    /// (tspath://MetaData/Components.xml: ComponentId, Name, Assembly, Type[, Codebase]).
    /// </summary>
    public static class ComponentFactory
    {
        /// <summary>
        /// Creates the entity extension registered under the component id.
        /// </summary>
        public static object CreateEntityExtension(Guid componentId)
        {
            string file = Path.Combine(PathRegistrar.ResolveUrl("tspath://MetaData"), "Components.xml");
            DataSet components = new DataSet();
            if (File.Exists(file))
            {
                components.ReadXml(file);
            }
            foreach (DataTable table in components.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Ids are compared as text, ignoring case, against the Guid's hyphenated form,
                    // so an upper-case stored id still matches. Tables with no ComponentId column
                    // are skipped, and the first matching row wins.
                    if (table.Columns.Contains("ComponentId") && string.Equals(row["ComponentId"].ToString(), componentId.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Codebase is optional: a missing column, or a null or DBNull value, both
                        // give null.
                        string codebase = table.Columns.Contains("Codebase") ? row["Codebase"] as string : null;
                        return TypeFactory.CreateDotNetComponent((string)row["Assembly"], (string)row["Type"], codebase);
                    }
                }
            }
            throw new TypeFactoryException(string.Format("No component is registered with the id {0}.", componentId));
        }
    }
}
