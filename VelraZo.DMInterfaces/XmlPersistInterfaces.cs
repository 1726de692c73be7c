using System;
using System.Xml.XPath;

namespace VelraZo.DMInterfaces
{
    /// <summary>Names an XML file by its category (folder) and file name.</summary>
    public interface IXmlFileSpec
    {
        string Category { get; }
        string FileName { get; }
    }

    /// <summary>An XML file as read: whether it exists, when it was last written, and its text.</summary>
    public interface IXmlFileInfo
    {
        bool Exists { get; }
        DateTime LastWriteTime { get; }
        string Xml { get; }
    }

    /// <summary>
    /// Reads, saves and deletes XML files by spec. The Save with a last-write time saves only when
    /// the file was not written since that time; both Saves return the new last-write time.
    /// </summary>
    public interface IXmlFilePersist
    {
        IXmlFileInfo GetXmlFileInfo(IXmlFileSpec filespec);
        DateTime Save(IXmlFileSpec filespec, string xml);
        DateTime Save(IXmlFileSpec filespec, DateTime lastWrite, string xml);
        void Delete(IXmlFileSpec filespec);
        DateTime LastWrite(IXmlFileSpec filespec);
    }

    public interface IXmlFileReader
    {
        IXmlFileInfo Read(IXmlFileSpec filespec);
    }

    /// <summary>Reads, writes and deletes single nodes, by XPath, of an XML file.</summary>
    public interface IXmlNodeValueReaderWriter
    {
        void WriteSingleNode(string filespec, string xpath, string theValue);
        void DeleteNodes(string filespec, string xpath);
        string ReadSingleNode(string filespec, string xpath);
        string ReadOuterXml(string filespec, string xpath);
    }

    /// <summary>An object that saves itself into, loads itself from, and finds its part of an XML document.</summary>
    public interface IXmlDocumentPersist
    {
        void SaveTo(IXPathNavigable navDoc);
        void LoadFrom(IXPathNavigable xDoc);
        IXPathNavigable GetFragment(IXPathNavigable xDoc);
    }
}
