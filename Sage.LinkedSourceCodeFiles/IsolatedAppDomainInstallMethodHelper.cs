using System;
using System.Collections;
using System.Configuration.Install;
using System.Globalization;
using System.IO;

namespace Sage.LinkedSourceCodeFiles
{
    /// <summary>
    /// Runs an installer step in an AppDomain of its own, so that the assemblies it loads are let go
    /// when it ends: the installer's base method (e.g. base.Commit) runs first, then
    /// implementationType.methodName(TextWriter log, IDictionary parameters, IDictionary savedState)
    /// on an instance (MarshalByRefObject) made in the new domain; what it writes to the log goes to
    /// the install context's log, line by line.
    /// </summary>
    internal static class IsolatedAppDomainInstallMethodHelper
    {
        public delegate void InstallerMethod(IDictionary savedState);

        /// <param name="setup">The new domain's setup; null: its base is the folder of implementationType's assembly.</param>
        public static void ExecuteInstallerMethod(InstallContext context, IDictionary savedState, Type implementationType,
            AppDomainSetup setup, string methodName, InstallerMethod baseMethod)
        {
            if (baseMethod != null)
                baseMethod(savedState);
            if (setup == null)
            {
                setup = new AppDomainSetup();
                setup.ApplicationBase = Path.GetDirectoryName(implementationType.Assembly.Location);
            }
            Hashtable parameters = new Hashtable();
            foreach (DictionaryEntry parameter in context.Parameters)
                parameters[parameter.Key] = parameter.Value;
            StringWriter log = new StringWriter(CultureInfo.InvariantCulture);
            AppDomain domain = AppDomain.CreateDomain(implementationType.FullName, null, setup);
            try
            {
                object implementation = domain.CreateInstanceAndUnwrap(implementationType.Assembly.FullName, implementationType.FullName);
                implementationType.GetMethod(methodName).Invoke(implementation, new object[] { log, parameters, savedState });
            }
            finally
            {
                AppDomain.Unload(domain);
                foreach (string line in log.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    context.LogMessage(line);
            }
        }
    }
}
