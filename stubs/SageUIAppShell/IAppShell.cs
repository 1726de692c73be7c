// Stand-in for the desktop application shell (Sage.UI.AppShell) that hosts the DM screens (049)
// and the DM task plug-in (052): the host contract as those callers use it.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Sage.Messaging;

namespace Sage.UI.AppShell
{
    /// <summary>The shell as seen by a hosted screen or plug-in.</summary>
    public interface IAppShell
    {
        string ID { get; }
        StatusBar StatusBar { get; }
        IMessageBoard LocalMessageBoard { get; }
        IMessageBoard BroadcastMessageBoard { get; }
        IGlobalDataStore GlobalDataStore { get; }
        IContentWindows ContentWindows { get; }
        IImageManager ImageManager { get; }
        IToolBar ToolBar { get; }
    }

    /// <summary>Values shared by everything the shell hosts.</summary>
    public interface IGlobalDataStore
    {
        bool Contains(string key);
        object GetData(string key);
        void AddData(string key, object value);
        void UpdateData(string key, object value);
    }

    /// <summary>The windows the shell shows, by id.</summary>
    public interface IContentWindows
    {
        bool Contains(string id);
        void Remove(string id);
        object TaskForWindow(string id);
        void Add(IContentWindow window, ITaskReference task);
    }

    /// <summary>The shell's image list.</summary>
    public interface IImageManager
    {
        bool Contains(string key);
        int IndexOfIcon(string key);
        int AddIconToImageList(string key, IntPtr iconHandle);
    }

    /// <summary>Plain in-process shell data store.</summary>
    public class GlobalDataStore : IGlobalDataStore
    {
        private readonly Hashtable _data = new Hashtable();
        public bool Contains(string key) { return _data.ContainsKey(key); }
        public object GetData(string key) { return _data[key]; }
        public void AddData(string key, object value) { _data.Add(key, value); }
        public void UpdateData(string key, object value) { _data[key] = value; }
    }

    /// <summary>Plain in-process image list keyed by name.</summary>
    public class ImageManager : IImageManager
    {
        private readonly ImageList _images = new ImageList();
        public bool Contains(string key) { return _images.Images.ContainsKey(key); }
        public int IndexOfIcon(string key) { return _images.Images.IndexOfKey(key); }
        public int AddIconToImageList(string key, IntPtr iconHandle)
        {
            _images.Images.Add(key, Icon.FromHandle(iconHandle));
            return _images.Images.IndexOfKey(key);
        }
    }
}
