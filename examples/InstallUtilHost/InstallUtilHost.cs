// Stands in for the host InstallUtil: Mono's installutil takes no /name=value parameters, never sets
// Installer.Context and runs Install on /u. This does the host's part and no more:
//   mono InstallUtilHost.exe [/u] /name=value ... path/to/Installer.dll
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

internal static class InstallUtilHost
{
    private static int Main(string[] args)
    {
        InstallContext context = new InstallContext();
        bool uninstall = false;
        string path = null;
        // Each "/name=value" argument is split at its first '=', so "/dir=a=b" stores parameter
        // "dir" with value "a=b"; a repeated name keeps the last value, and every other argument
        // becomes the path, the last one winning.
        foreach (string arg in args)
        {
            if (arg == "/u" || arg == "/uninstall") uninstall = true;
            else if (arg.StartsWith("/") && arg.Contains("="))
                context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
            else path = arg;
        }
        if (path == null)
        {
            Console.Error.WriteLine("usage: InstallUtilHost [/u] /name=value ... assembly.dll");
            return 1;
        }
        foreach (Type type in Assembly.LoadFrom(path).GetTypes())
        {
            RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            // Only types that derive from Installer and carry [RunInstaller(true)] are run.
            if (!typeof(Installer).IsAssignableFrom(type) || run == null || !run.RunInstaller) continue;
            Installer installer = (Installer)Activator.CreateInstance(type);
            // Context is set before Install or Uninstall so the installer can read the /name=value
            // pairs from Context.Parameters.
            installer.Context = context;
            // Each installer gets a fresh empty state; Install and Commit share it, and Uninstall
            // never sees state saved by an Install.
            IDictionary state = new Hashtable();
            if (uninstall) installer.Uninstall(state);
            else { installer.Install(state); installer.Commit(state); }
            Console.WriteLine("{0}: {1} done", type.FullName, uninstall ? "Uninstall" : "Install and Commit");
        }
        // Exit code 0 also when no installer type matched.
        return 0;
    }
}
