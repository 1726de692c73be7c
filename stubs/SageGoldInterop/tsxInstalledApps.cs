// Stand-in for the accounting suite's COM class tsxInstalledApps (Sage.GoldInterop), which lists the
// suite applications installed on the machine. Here an application is installed when the accounting
// install folder (Sage.Configuration.Paths.Accounting.InstallFolder) holds a folder named by its
// abbreviation, e.g. <install>/AP, <install>/JC.
using System.Collections.Generic;
using System.IO;
using Sage.Configuration;

namespace Sage.GoldInterop
{
    /// <summary>One installed suite application.</summary>
    public class tsxApplicationInfo
    {
        public string Abbreviation { get; set; }
    }

    /// <summary>The suite applications installed on this machine.</summary>
    public class tsxInstalledApps
    {
        public tsxApplicationInfo[] GetApplicationInfo()
        {
            List<tsxApplicationInfo> apps = new List<tsxApplicationInfo>();
            string install = Paths.Accounting.InstallFolder;
            if (Directory.Exists(install))
            {
                foreach (string folder in Directory.GetDirectories(install))
                {
                    apps.Add(new tsxApplicationInfo { Abbreviation = Path.GetFileName(folder) });
                }
            }
            return apps.ToArray();
        }
    }
}
