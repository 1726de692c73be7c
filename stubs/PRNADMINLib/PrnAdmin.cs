// Stand-in for the printer-admin COM library prnadmin.dll (PRNADMINLib: PrintMaster, Port, Driver,
// Printer), which cannot be had here: printers are a function of the host, not rebuilt. It keeps
// the local machine's ports, drivers and printers as the library would find them, in
// <data root>/PrnAdmin/prnadmin.xml (data root = env DM_DATA_ROOT, else ~/.dmdata), and fails as
// the library does: COMException 0x800700B7 for a port that exists, 0x80070709 for a printer that
// does not, 0x80070002 for a driver INF that is not there. Remote servers are not served.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace PRNADMINLib
{
    /// <summary>
    /// Records ports and drivers in an XML file, and removes printers from it, rather than changing
    /// the print spooler as prnadmin.dll does. Each PrintMasterClass call first rejects any server
    /// name other than the local machine's. Change then, under one lock, loads the file or starts
    /// an empty root, applies the edit and saves. An exception thrown inside the edit therefore
    /// leaves the file unchanged. Names match case-insensitively, and DriverAdd overwrites a driver
    /// that already exists.
    /// </summary>
    public interface Printer
    {
        string PrinterName { get; set; }
        string ServerName { get; set; }
    }

    public class PrinterClass : Printer
    {
        public virtual string PrinterName { get; set; }
        public virtual string ServerName { get; set; }
    }

    public class PortClass
    {
        public virtual string ServerName { get; set; }
        public virtual string PortName { get; set; }
        /// <summary>1 = raw TCP, 2 = LPR, 3 = local.</summary>
        public virtual int PortType { get; set; }
        public virtual int SNMP { get; set; }
    }

    public class DriverClass
    {
        public virtual string ServerName { get; set; }
        public virtual string ModelName { get; set; }
        public virtual string DriverArchitecture { get; set; }
        public virtual string DriverVersion { get; set; }
        public virtual string Path { get; set; }
        public virtual string InfFile { get; set; }
    }

    public class PrintMasterClass
    {
        private const int ErrAlreadyExists = unchecked((int)0x800700B7);
        private const int ErrInvalidPrinterName = unchecked((int)0x80070709);
        private const int ErrFileNotFound = unchecked((int)0x80070002);
        private const int ErrInvalidParameter = unchecked((int)0x80070057);
        private static readonly object Gate = new object();

        public virtual void PortAdd(PortClass port)
        {
            Local(port.ServerName);
            if (string.IsNullOrEmpty(port.PortName)) throw new COMException("The port name is empty.", ErrInvalidParameter);
            Change(store =>
            {
                if (Find(store, "port", port.PortName) != null)
                    throw new COMException("The port '" + port.PortName + "' already exists.", ErrAlreadyExists);
                XmlElement e = Add(store, "port", port.PortName);
                e.SetAttribute("type", port.PortType.ToString());
                e.SetAttribute("snmp", port.SNMP.ToString());
            });
        }

        public virtual void DriverAdd(DriverClass driver)
        {
            Local(driver.ServerName);
            if (string.IsNullOrEmpty(driver.ModelName)) throw new COMException("The driver model name is empty.", ErrInvalidParameter);
            string inf = driver.InfFile ?? "";
            if (!File.Exists(Path.DirectorySeparatorChar == '\\' ? inf : inf.Replace('\\', Path.DirectorySeparatorChar)))
                throw new COMException("The driver file '" + inf + "' cannot be found.", ErrFileNotFound);
            Change(store =>
            {
                XmlElement e = Find(store, "driver", driver.ModelName) ?? Add(store, "driver", driver.ModelName);
                e.SetAttribute("architecture", driver.DriverArchitecture ?? "");
                e.SetAttribute("version", driver.DriverVersion ?? "");
                e.SetAttribute("path", driver.Path ?? "");
                e.SetAttribute("inf", inf);
            });
        }

        public virtual void PrinterDel(Printer printer)
        {
            Local(printer.ServerName);
            Change(store =>
            {
                XmlElement e = Find(store, "printer", printer.PrinterName);
                if (e == null)
                    throw new COMException("The printer name '" + printer.PrinterName + "' is invalid.", ErrInvalidPrinterName);
                e.ParentNode.RemoveChild(e);
            });
        }

        private static void Local(string serverName)
        {
            if (!string.IsNullOrEmpty(serverName) && !string.Equals(serverName.TrimStart('\\'), Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new COMException("The server '" + serverName + "' cannot be administered from here.", ErrInvalidParameter);
        }

        public static string StoreFile
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("DM_DATA_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dmdata");
                return System.IO.Path.Combine(System.IO.Path.Combine(root, "PrnAdmin"), "prnadmin.xml");
            }
        }

        private static void Change(Action<XmlDocument> change)
        {
            lock (Gate)
            {
                XmlDocument store = new XmlDocument();
                if (File.Exists(StoreFile)) store.Load(StoreFile);
                else store.LoadXml("<prnadmin />");
                change(store);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(StoreFile));
                store.Save(StoreFile);
            }
        }

        private static XmlElement Find(XmlDocument store, string kind, string name)
        {
            foreach (XmlElement e in store.DocumentElement.GetElementsByTagName(kind))
                if (string.Equals(e.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        private static XmlElement Add(XmlDocument store, string kind, string name)
        {
            XmlElement e = store.CreateElement(kind);
            e.SetAttribute("name", name);
            return (XmlElement)store.DocumentElement.AppendChild(e);
        }
    }
}
