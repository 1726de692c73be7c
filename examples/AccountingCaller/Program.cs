// The accounting application's part as COM client of 031: for the open record of a data file it
// asks DMQueryLauncher whether a document query exists and launches it (the query window is
// modeless, so the caller keeps its message loop running until the window closes); for a file it
// asks SendFileToDV to file it in the vault with the index values given as XML. A COM client gets
// both by their ProgIds (EVNONOR.DM.Services.DMQueryLauncher, TMBS.DM.Services.SendFileToDV); Mono
// has no COM activation, so here they are created as the classes behind those ProgIds.
//
//   AccountingCaller query <dataFolder> <fileNum> <recordNum> [<user> <password>]
//   AccountingCaller send <file> <indexesXml>
using System;
using System.Threading;
using System.Windows.Forms;
using Sage.DocumentManagement.Services;
using VelraZo.DMServiceExtensions;

namespace AccountingCaller
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "query")
            {
                IQueryLauncher launcher = new DMQueryLauncher();
                launcher.Initialize(args[1], short.Parse(args[2]), short.Parse(args[3]), args.Length > 4 ? args[4] : "", args.Length > 5 ? args[5] : "");
                try
                {
                    bool allowed = launcher.AllowQuery();
                    Console.WriteLine("AllowQuery: " + allowed);
                    if (!allowed)
                        return 1;
                    launcher.LaunchQuery();
                    while (Application.OpenForms.Count > 0)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    return 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine("LaunchQuery: " + e.Message);
                    return 1;
                }
                finally
                {
                    launcher.Uninitialize();
                }
            }
            if (args.Length == 3 && args[0] == "send")
            {
                ISendFileToDV sender = new SendFileToDV();
                string error = sender.SendFileToDocuVault(args[1], args[2]);
                Console.WriteLine(error.Length == 0 ? "Filed: " + args[1] : "SendFileToDocuVault: " + error);
                return error.Length == 0 ? 0 : 1;
            }
            Console.WriteLine("AccountingCaller query <dataFolder> <fileNum> <recordNum> [<user> <password>] | send <file> <indexesXml>");
            return 2;
        }
    }
}
