using System;
using Sage.Configuration;
using System.Collections;
using System.Reflection;

namespace VelraZo.DMServiceManager
{
	/// <summary>
	/// StoredProcsNameResolver, builds stored procedure names, including their parameter lists,
	/// from the system and accounting stored procedure assemblies.
	/// </summary>
	/// <remarks> 
    /// The sp names are calculated automatically based on the assembly path
    /// and the method names found in the stored procedure classes.
    /// </remarks>
	public static class StoredProcsNameResolver
	{
        /// <summary>
        /// Holds "assemblyPath;class;" so that appending a method name gives the three
        /// semicolon-separated fields ApplyParameters splits on.
        /// </summary>
        private static readonly string _sysFormat =
            String.Format(System.Globalization.CultureInfo.InvariantCulture,
                          "{0};VelraZo.DMData.SystemSP;",
                          Paths.ResolveUrl("tsPath://Shared/DM.StoredProcedures.System.dll") );

        private static readonly string _acctFormat =
            String.Format(System.Globalization.CultureInfo.InvariantCulture,
                          "{0};VelraZo.DMData.AccountingSP;",
                          Paths.ResolveUrl(@"tsPath://Shared/DM.StoredProcedures.Accounting.dll") );

        private static string ApplyParameters(string sp) {
            string result = sp;
            
            // append parameter names to the sp 
            string[] splitted = result.Split(';');
            string assembly = splitted[0];
            string cls = splitted[1];
            string method = splitted[2];

            ArrayList parameters = new ArrayList();
            Assembly a = Assembly.LoadFile(assembly);
            // An instance is created only to reach its type, so the class needs a public
            // parameterless constructor.
            object o = a.CreateInstance(cls);
            MethodInfo mi = o.GetType().GetMethod(method);
            ParameterInfo[] pi = mi.GetParameters();

            foreach (ParameterInfo p in pi) {
                if (p.Name.StartsWith("__param")) {
                    parameters.Add(
                        String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                      "[!{0}:{1}]",
                                      p.ParameterType.Name, 
                                      p.Name.Replace("__param","@")
                                      )
                             );
                }
            }

            // With no matching parameters the result still ends in a trailing space after the sp.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                 "{0} {1}",
                                 sp, 
                                 String.Join(" ", (string[])parameters.ToArray(typeof(string))) 
                                 );
        }

		/// <summary>
		/// Resolves the full name, with parameters, of a system stored procedure.
		/// </summary>
		/// <param name="name">string</param>
		/// <returns>string</returns>
		public static string SystemName(string name) 
		{
            // Each call reloads the assembly and reflects again; nothing is cached.
            string sp = _sysFormat + name;
            return ApplyParameters(sp);
        }

		/// <summary>
		/// Resolves the full name, with parameters, of an accounting stored procedure.
		/// </summary>
		/// <param name="name">string</param>
		/// <returns>string</returns>
		public static string AccountingName(string name) 
		{
			string sp = _acctFormat + name;
            return ApplyParameters(sp);
        }
	}
}
