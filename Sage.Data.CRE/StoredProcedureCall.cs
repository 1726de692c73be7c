/*
 * Runs an external procedure named by a raw command. The text is parsed into an assembly path, a
 * class and a method, the assembly is loaded from that path, and the method is invoked with the
 * bridge first and then one argument for each [!Type:@name] placeholder, each value read from the
 * working set under its @name. Commands from any group other than the raw commands group, and text
 * that is not in the call form, are refused with StoredProcedureException. The procedure's DataSet
 * is returned to the caller.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Sage.Data.CRE
{
    /// <summary>
    /// Runs a stored procedure named by a raw call, "Call &lt;assembly path&gt;;&lt;class&gt;;&lt;method&gt;
    /// [!Type:@name] ...": a public static method (IDataBridge, __paramname..., out int) returning a DataSet.
    /// </summary>
    internal static class StoredProcedureCall
    {
        private static readonly Regex s_call = new Regex(@"^\s*call\s+(?<dll>[^;]+);(?<cls>[^;]+);(?<method>\S+)(?<params>.*)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// The captured name keeps its "@" because it is the working-set key; conversion uses the
        /// method's declared parameter type, not the type word between "!" and ":".
        /// </summary>
        private static readonly Regex s_param = new Regex(@"\[!\w+:(?<name>@\w+)\]");

        internal static DataSet Run(IDataBridge bridge, string commandGroup, string commandText, Sage.AOF.WorkingSet ws)
        {
            Match call = s_call.Match(commandText ?? string.Empty);
            if (commandGroup != DataAccessor.RawCommandsGroup || !call.Success)
            {
                throw new StoredProcedureException("Not a stored procedure call: " + commandText);
            }
            // The path is trimmed before loading, and GetType is called with throwOnError true, so
            // an unknown class throws instead of returning null.
            Type type = Assembly.LoadFile(call.Groups["dll"].Value.Trim()).GetType(call.Groups["cls"].Value, true);
            // Unlike FormatProcedures.Execute, this lookup is case-sensitive.
            MethodInfo method = type.GetMethod(call.Groups["method"].Value, BindingFlags.Public | BindingFlags.Static);
            if (method == null)
            {
                throw new StoredProcedureException("Stored procedure " + call.Groups["method"].Value + " not found in " + type.FullName);
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            args[0] = bridge;
            MatchCollection names = s_param.Matches(call.Groups["params"].Value);
            // Placeholders bind by position: the i-th placeholder fills parameter i + 1, and
            // parameters after the last placeholder are left null.
            for (int i = 0; i < names.Count; i++)
            {
                // With no working set, or when the stored value is null, the argument is null and
                // no conversion is tried.
                object value = ws == null ? null : ws.GetValue(names[i].Groups["name"].Value);
                args[i + 1] = value == null ? null : Convert.ChangeType(value, parameters[i + 1].ParameterType);
            }
            try
            {
                // The "as" cast yields null when the method returns anything other than a DataSet.
                return method.Invoke(null, args) as DataSet;
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping lets callers catch the procedure's own exception type instead of the
                // reflection wrapper.
                throw e.InnerException;
            }
        }
    }
}
