// Stand-in for the document server's maintenance command-line programs (the DocuVault behind the
// Windows service "Cypress": clean, repair, repack, status, scan and validate, offline backup,
// super role, storage report) that DocuVaultMaintain.exe runs through its command list
// DocuVaultMaintain.exe.config. No document vault exists here, so nothing is changed: it reads its
// command line as the window builds it ("-option value ..." groups, or leading plain values) and
// prints what it was asked to do, one line per option, for the window to show.
using System;
using System.Collections.Generic;

namespace DocuVaultTools
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("DocuVault maintenance stand-in (no DocuVault here, nothing changed). Asked to:");
            string option = null;
            var values = new List<string>();
            foreach (string arg in args)
            {
                if (arg.StartsWith("-"))
                {
                    Print(option, values);
                    option = arg;
                    values.Clear();
                }
                else
                {
                    values.Add(arg);
                }
            }
            Print(option, values);
            return args.Length == 0 ? 1 : 0;
        }

        static void Print(string option, List<string> values)
        {
            if (option == null && values.Count == 0)
                return;
            Console.WriteLine("  {0} {1}", option ?? "run with", values.Count == 0 ? "" : string.Join(" ", values));
        }
    }
}
