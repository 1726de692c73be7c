using System;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;

/// <summary>
/// Runs once per test assembly: the manifest (DM_DATA_ROOT), the logs (TEMP) and, under Mono, the
/// file-backed registry (MONO_REGISTRY_PATH) go to a fresh temporary folder; the General key names
/// the output folder's Shared/ (MiscProducts.xml) and the output folder itself as the accounting
/// folder (WinInst/AccActivation.xml and the version files).
/// </summary>
[SetUpFixture]
public class TestEnvironment
{
    public static string Dir { get { return TestContext.CurrentContext.TestDirectory; } }

    [OneTimeSetUp]
    public void SetUp()
    {
        string root = Path.Combine(Path.GetTempPath(), "dmtests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "appdata"));
        Directory.CreateDirectory(Path.Combine(root, "logs"));
        Environment.SetEnvironmentVariable("DM_DATA_ROOT", Path.Combine(root, "data"));
        // 059 names its log "<TEMP>\<stamp>..." (a "logs\..." file inside root here)
        Environment.SetEnvironmentVariable("TEMP", Path.Combine(root, "logs"));
        if (Type.GetType("Mono.Runtime") != null)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry")); // before the first registry use
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Solvinor\General"))
        {
            key.SetValue("Shared Directory", Path.Combine(Dir, "Shared"));
            key.SetValue("System Directory", Dir);
            key.SetValue("Application Data Directory", Path.Combine(root, "appdata"));
        }
    }

    public static void ClearManifest()
    {
        File.Delete(Sage.Services.ProductManifest.GetFileName());
    }
}
