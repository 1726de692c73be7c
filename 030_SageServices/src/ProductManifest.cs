/*
 * Holds the suites, products, patches and dependencies of a product manifest in memory and moves
 * them to and from XML through XmlSerializer, either from a string or from ProductManifest.xml in
 * the shared configuration folder. Once the file has been loaded or saved, a FileSystemWatcher
 * reloads the suite list whenever the file changes on disk. GetSuite, GetSuites and that reload
 * all lock the suite list, so a reader never enumerates it while it is half replaced. Every
 * collection is a UniqueArrayList whose Add rejects an item that matches an existing one on the
 * named key properties, so duplicate suites, products or patch ids in the XML make loading throw.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Sage.Services;
using System.Threading;
using System.Reflection;

namespace Sage.Services
{
    /// <summary>
    /// Root of the serialized document; XmlSerializer needs the public parameterless constructor to
    /// build instances.
    /// </summary>
    public class ProductManifest : IDisposable
    {
        private const string FileName = "ProductManifest.xml";

        /// <summary>
        /// Kept together with _changeMethod so that Dispose can detach the same delegate that
        /// MonitorFile attached.
        /// </summary>
        private FileSystemWatcher _watcher = null;
        private FileSystemEventHandler _changeMethod = null;

        /// <summary>
        /// When true, GetFileName appends ".test", so every instance in the process reads and
        /// writes a separate file.
        /// </summary>
        public static bool testing = false;

    	public ProductManifest()
        {
            // Initialize must run before any suite is added, because it sets the keys that
            // UniqueArrayList.Add checks.
            Initialize();
        }
        public ProductManifest(bool loadFromDisk)
        {
            Initialize();

            // With loadFromDisk false, the instance stays empty and nothing watches the file.
            if (!loadFromDisk ) return;

            // Load runs on this still-empty instance. If the file is missing or does not
            // deserialize to a manifest, Load's call to Save writes an empty manifest and creates
            // the watcher, and the null result skips the copy below.
            ProductManifest pm = Load();

            if (pm != null)
            {
                // Adopts the loaded Suite objects themselves; the temporary instance served only
                // as the deserialization target.
                Copy(pm);

                string filename = GetFileName();
                // Load may already have created a watcher through Save, so a new one is created
                // only if none exists.
                if (_watcher == null)
                {
                    _watcher = new FileSystemWatcher(Path.GetDirectoryName(filename), Path.GetFileName(filename));

                    MonitorFile();
                }

                pm.Dispose();
            }

        }

        /// <summary>
        /// Builds a manifest from XML text without touching the file or creating a watcher.
        /// </summary>
        public ProductManifest(string data)
        {
            Initialize();

            // The capacity is only a size hint; the stream grows as the writer fills it.
            MemoryStream stream = new MemoryStream(data.Length * 2);

            // The StreamWriter encodes the text as UTF-8. Flushing and then seeking to the start
            // makes the reader begin at the first byte rather than at the end of what was written.
            TextWriter writer = new StreamWriter(stream);
            writer.Write(data);
            writer.Flush();
            stream.Seek(0, SeekOrigin.Begin);

            XmlSerializer ser = new XmlSerializer(typeof(ProductManifest));

            XmlTextReader xtr = new XmlTextReader(stream);
            // A null resolver stops the reader from fetching any external DTD or entity that the
            // XML refers to.
            xtr.XmlResolver = null;

            // Malformed XML, or a duplicate rejected by UniqueArrayList.Add, makes Deserialize
            // throw InvalidOperationException out of the constructor.
            ProductManifest pm = (ProductManifest)ser.Deserialize(xtr);

            Copy(pm);

            if (xtr != null)
            {
                xtr.Close();
            }
        }


        /// <summary>
        /// Tells the serializer that each element of this untyped ArrayList is a Suite.
        /// </summary>
        [XmlArrayItem(Type = typeof(Suite))]
        public System.Collections.ArrayList Suites
        {
            get { return _suites; }
            // The setter copies into the existing UniqueArrayList instead of replacing it, so the
            // uniqueness keys and the object used as the lock stay the same. A duplicate in value
            // throws partway, after the earlier items have been added.
            set
            {
                _suites.Clear();
                foreach (Object val in value)
                {
                    _suites.Add(val);
                }
            }
        }

        /// <summary>
        /// Returns the first suite whose Name and Version both match by exact string equality, or
        /// null if none does.
        /// </summary>
        public Suite GetSuite(string suitename, string suiteversion)
        {
            // The lock pairs with the reload in _watcher_Changed, so this enumeration cannot run
            // while Copy clears and refills the list.
            lock (_suites)
            foreach (Suite suite in _suites)
            {
                if (suite.Name == suitename && suite.Version == suiteversion)
                {
                    return suite;
                }
            }
            return null;

        }

        /// <summary>
        /// Collects the suites in which at least one product holds a patch with the given status;
        /// patches in a suite's own SuitePatches are not considered.
        /// </summary>
        public System.Collections.ArrayList GetSuites(Patch.PatchStatus status)
        {
            System.Collections.ArrayList suitelist = new System.Collections.ArrayList();

            lock (_suites)
            foreach (Suite suite in _suites)
            {
                if (suite.HasProducts(status))
                {
                    suitelist.Add(suite);
                }
            }
            return suitelist;
        }
        


        /// <summary>
        /// Serializes this instance to a string that the string constructor can parse back into the
        /// same suites.
        /// </summary>
        public string GetData()
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer ser = new XmlSerializer(typeof(ProductManifest));
            ser.Serialize(stream, this);
            // Rewinds the stream so that ReadToEnd sees the whole document from the start.
            stream.Seek(0, SeekOrigin.Begin);

            TextReader reader = new StreamReader(stream);
            string data = reader.ReadToEnd();
            reader.Close();

            return data;
        }

        /// <summary>
        /// Builds the manifest path and creates the shared folder first, so callers can open or
        /// create the file without checking the directory.
        /// </summary>
        public static string GetFileName()
        {
            string filepath = Sage.Configuration.LibraryManager.SharedConfigLocation;

            // create the directory if it doesn't exist
            Directory.CreateDirectory(filepath);
            // For example, with testing set the file name ends in "ProductManifest.xml.test".
            string filename = Path.Combine(filepath, FileName) + (testing ? ".test" : "");
         
            return filename;
        }


        /// <summary>
        /// Set by Save and consumed by _watcher_Changed, so that the Changed event raised by this
        /// instance's own write does not trigger a reload.
        /// </summary>
        private bool _saved = false;
        public void Save()
        {
            // tell ourselves to ignore the file monitoring event, if a watcher will see it
            _saved = _watcher != null;

            string filename = GetFileName();
            // File.CreateText overwrites any existing file, and the serializer then writes the
            // whole manifest.
            TextWriter writer = File.CreateText(filename);
            XmlSerializer ser = new XmlSerializer(typeof(ProductManifest));
            ser.Serialize(writer, this);
            writer.Close();


            // The watcher is created only after the file exists, so the first Save, including the
            // one inside Load, starts monitoring for later changes.
            if (File.Exists(filename))
            {
                if (_watcher == null)
                {
                    _watcher = new FileSystemWatcher(Path.GetDirectoryName(filename), Path.GetFileName(filename));
                    MonitorFile();
                }
            }
        }

        /// <summary>
        /// Reads the manifest file into a new instance, or returns null. Deserialize errors
        /// propagate to the caller: _watcher_Changed catches them, while the bool constructor lets
        /// them escape.
        /// </summary>
        private ProductManifest Load()
        {
            string filename = GetFileName();
            ProductManifest pm = null;

            if (File.Exists(filename))
            {
                XmlTextReader xtr = null;

                TextReader reader = new StreamReader(File.OpenRead(filename));
                XmlSerializer ser = new XmlSerializer(typeof(ProductManifest));
                xtr = new XmlTextReader(reader);
                xtr.XmlResolver = null;

                object temp = ser.Deserialize(xtr);

                // A null result is handled the same way as a missing file.
                if (temp != null && temp is ProductManifest)
                {
                    pm = (ProductManifest)temp;
                }

                // close in the opposite order
                if (xtr != null)
                {
                    xtr.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }

                
            }

            // if the file  doesn't exist, or if there is a problem
            if (pm == null)
            {
                // save this empty one - it will set up the filesystemwatcher too
                Save();
                pm = null;
            }

            return pm;
        }

        /// <summary>
        /// Does nothing until a watcher exists. Once it does, events for the watched file reach
        /// _watcher_Changed on a thread-pool thread.
        /// </summary>
        private void MonitorFile()
        {
            if (_watcher == null) return;
            // monitor the file to change in all of the applications that are listening
            _changeMethod = new FileSystemEventHandler(_watcher_Changed);
            _watcher.EnableRaisingEvents = true;
            _watcher.Changed += _changeMethod;
        }

        /// <summary>
        /// Replaces the in-memory suites with the file's contents after the file changes on disk.
        /// </summary>
        private void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // wait for the file to be unlocked, sometiems this can fire really
            // quickly just after saving in this object


            // sleep for 1/2 a second - weak way of doing this, but it shoudl still work  
            // across all threads
            System.Threading.Thread.Sleep(500);

            // Consumes the flag that Save set, so one event after each save by this instance is
            // skipped without a reload.
            if (_saved)
            {
                _saved = false;
                return;
            }

            // Only content changes lead to a reload.
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {

                // Load returns null or throws if the file became unreadable or vanished, and the
                // current contents are then kept.
                ProductManifest pm;
                try
                {
                    // If the file has vanished, Load calls Save on this instance, which rewrites
                    // the file from the current in-memory suites, and then returns null.
                    pm = Load();
                }
                catch (Exception)
                {
                    return;
                }
                if (pm == null) return;
                // Copy clears the list and then refills it; holding the lock keeps GetSuite and
                // GetSuites from seeing the list empty or partly filled.
                lock (_suites)
                {
                    Copy(pm);
                }
                pm.Dispose();
            }
        }


    	/// <summary>
    	/// Replaces the suite list with the Suite objects of p; they are shared, not cloned. A
    	/// duplicate in p makes Add throw after the list has already been cleared.
    	/// </summary>
    	private void Copy(ProductManifest p)
        {

            _suites.Clear();
            foreach (Suite theSuite in p.Suites)
            {
                _suites.Add(theSuite);
            }
        }



        /// <summary>
        /// Suites are unique on the pair of Name and Version. With an empty key list,
        /// UniqueArrayList.Compare would report any two items as equal, so every Add after the
        /// first would throw.
        /// </summary>
        private void Initialize()
        {

            if (_suites.Count == 0)
            {
                _suites.UniqueProperties.Add("Name");
                _suites.UniqueProperties.Add("Version");
            }
        }

        /// <summary>
        /// Detaches the reload handler, so this instance stops following changes to the file.
        /// </summary>
        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Changed -= _changeMethod;
            }
        }


        /// <summary>
        /// Created by the field initializer, before any constructor body runs, so Initialize and
        /// the locks can use it.
        /// </summary>
        private UniqueArrayList _suites = new UniqueArrayList();
  
    }



    /// <summary>
    /// One suite in the manifest with its products, suite-wide patches and SIM-managed products,
    /// each list kept unique by its own key.
    /// </summary>
    public class Suite
    {
    	/// <summary>
    	/// Sets the keys for the three lists: ProductName for products, PatchId for suite patches
    	/// and Name for SIM-managed products. They must be in place before the serializer adds any
    	/// items.
    	/// </summary>
    	public Suite()
        {
            _productList.UniqueProperties.Add("ProductName");
            _suitePatches.UniqueProperties.Add("PatchId");
            _SIMManagedProducts.UniqueProperties.Add("Name");
        }

        /// <summary>
        /// Written as attributes on the Suite element; ProductManifestLite's XPath queries select
        /// suites by these attribute names.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return _name;}
            set {_name = value;}
        }

        [XmlAttribute]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        [XmlAttribute]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        [XmlAttribute]
        public string AlphaVersion
        {
            get { return _alphaVersion; }
            set { _alphaVersion = value; }
        }

        /// <summary>
        /// The setter copies the items through UniqueArrayList.Add, so a duplicate ProductName
        /// throws.
        /// </summary>
        [XmlArrayItem(Type = typeof(Product))]
        public System.Collections.ArrayList Products
        {
            get { return _productList; }
            set
            {
                _productList.Clear();
                foreach (Object val in value)
                {
                    _productList.Add(val);
                }
            }
        }

        [XmlArrayItem(Type = typeof(Patch))]
        public System.Collections.ArrayList SuitePatches
        {
            get { return _suitePatches; }
            set
            {
                _suitePatches.Clear();
                foreach (Object val in value)
                {
                    _suitePatches.Add(val);
                }
            }
        }


        /// <summary>
        /// ProductManifestLite.GetSIMManagedProductVersion reads these entries under
        /// SIMManagedProducts/SIMManagedProduct.
        /// </summary>
        [XmlArrayItem(Type = typeof(SIMManagedProduct))]
        public System.Collections.ArrayList SIMManagedProducts
        {
            get { return _SIMManagedProducts; }
            set
            {
                _SIMManagedProducts.Clear();
                foreach (Object val in value)
                {
                    _SIMManagedProducts.Add(val);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first product whose name is exactly equal, or null.
        /// </summary>
        public Product GetProduct(string productname)
        {
            foreach (Product product in _productList)
            {
                if (product.ProductName == productname)
                {
                    return product;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as any product holds a patch with the given status; an empty
        /// product list gives false.
        /// </summary>
        public bool HasProducts(Patch.PatchStatus status)
        {
            bool returnvalue = false;

            foreach (Product product in _productList)
            {
                if (product.HasPatches(status))
                {
                    returnvalue = true;
                    break;
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Applies the same test as HasProducts but collects every matching product, in list order.
        /// </summary>
        public System.Collections.ArrayList GetProducts(Patch.PatchStatus status)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            foreach (Product product in _productList)
            {
                if (product.HasPatches(status))
                {
                    list.Add(product);
                }
            }
            return list;

        }


        /// <summary>
        /// Searches only the suite-wide patches, not the products' own patch lists.
        /// </summary>
        public Patch GetSuitePatch(int patchid)
        {

            foreach (Patch patch in _suitePatches)
            {
                if (patch.PatchId == patchid)
                {
                    return patch;
                }
            }
            return null;
        }

        public bool HasSuitePatches(Patch.PatchStatus status)
        {
            bool returnvalue = false;

            foreach (Patch patch in _suitePatches)
            {
                if (patch.Status == status)
                {
                    returnvalue = true;
                    break;
                }
            }
            return returnvalue;
        }

        public System.Collections.ArrayList GetSuitePatches(Patch.PatchStatus status)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            foreach (Patch patch in _suitePatches)
            {
                if (patch.Status == status)
                {
                    list.Add(patch);
                }
            }
            return list;
        }

        /// <summary>
        /// Only checks that the suite patch exists and throws ArgumentException if it does not;
        /// nothing on the suite or the patch is changed.
        /// </summary>
        public void ApplySuitePatch(int patchid)
        {
            Patch patch = GetSuitePatch(patchid);
            if (patch == null)
            {
                throw new ArgumentException(
                      string.Format("Patch {0} not found", patchid),
                    "patchid");
            }
        }


        /// <summary>
        /// Because the fields start empty, an attribute missing from the XML reads back as an empty
        /// string rather than null, and UniqueArrayList.Compare calls Equals on these values.
        /// </summary>
        private string _name = "";
        private string _version = "";
        private string _description = "";
        private string _alphaVersion = "";
        
        private UniqueArrayList _productList = new UniqueArrayList();
        private UniqueArrayList _suitePatches = new UniqueArrayList();
        private UniqueArrayList _SIMManagedProducts = new UniqueArrayList();
    }


    /// <summary>
    /// A name and version pair for a product managed by SIM; Suite keeps Name unique within its
    /// list.
    /// </summary>
    public class SIMManagedProduct
    {
        public SIMManagedProduct()
        {
        }

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _name = "";
        private string _version = "";
    }

    /// <summary>
    /// A product within a suite, with its own list of patches that is kept unique by PatchId.
    /// </summary>
    public class Product
    {
    	public Product()
        {
            _patches.UniqueProperties.Add("PatchId");
        }

        [XmlAttribute]
        public string ProductName
        {
            get { return _productName;}
            set {_productName = value;}
        }

        [XmlAttribute]
        public string ProductDescription
        {
            get { return _productDescription;}
            set { _productDescription = value;}
        }

        [XmlAttribute]
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; }
        }

        [XmlAttribute]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }




        [XmlArrayItem(Type = typeof(Patch))]
        public System.Collections.ArrayList Patches
        {
            get { return _patches; }
            set
            {
                _patches.Clear();
                foreach (Object val in value)
                {
                    _patches.Add(val);
                }
            }
        }

        /// <summary>
        /// The field initializer makes this true when the attribute is absent from the XML.
        /// </summary>
        [XmlAttribute]
        public bool Active
        {
            get { return _activeProduct; }
            set { _activeProduct = value; }
        }

        public Patch GetPatch(int patchid)
        {

            foreach (Patch patch in _patches)
            {
                if (patch.PatchId == patchid)
                {
                    return patch;
                }
            }
            return null;
        }
        /// <summary>
        /// True when any patch has the given status; a product with no patches gives false.
        /// </summary>
        public bool HasPatches(Patch.PatchStatus status)
        {
            bool returnvalue = false;

            foreach (Patch patch in _patches)
            {
                if (patch.Status == status)
                {
                    returnvalue = true;
                    break;
                }
            }
            return returnvalue;
        }

        public System.Collections.ArrayList GetPatches(Patch.PatchStatus status)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            foreach (Patch patch in _patches)
            {
                if (patch.Status == status)
                {
                    list.Add(patch);
                }
            }
            return list;
        }

        /// <summary>
        /// Sets CurrentVersion to the patch's PatchVersion and leaves the patch's Status unchanged.
        /// For example, applying a patch whose PatchVersion is "2.1" makes CurrentVersion "2.1",
        /// the value ProductManifestLite.GetProductCurrentVersion reads once the manifest has been
        /// saved.
        /// </summary>
        public void ApplyPatch(int patchid)
        {
            Patch patch = GetPatch(patchid);
            if (patch == null)
            {
                throw new ArgumentException(
                      string.Format("Patch {0} not found", patchid),
                    "patchid");
            }
            CurrentVersion = patch.PatchVersion;
        }


        private string _productName = "";
        private string _productDescription = "";
        private string _version = "";
        private string _currentVersion = "";
        private bool _activeProduct = true;
        

        private UniqueArrayList _patches = new UniqueArrayList();
    }

    /// <summary>
    /// A patch with its status, its locations and the ids of the patches it depends on.
    /// </summary>
    public class Patch
    {
        public Patch()
        {
            _dependencies.UniqueProperties.Add("PatchId");
        }

        [XmlAttribute]
        public int PatchId
        {
            get { return _patchId; }
            set { _patchId = value; }
        }
        [XmlAttribute]
        public string PatchName
        {
            get { return _patchName; }
            set { _patchName = value; }
        }

        [XmlAttribute]
        public string PatchLocalLocation
        {
            get { return _patchLocalLocation; }
            set { _patchLocalLocation = value; }
        }
        [XmlAttribute]
        public string PatchRemoteLocation
        {
            get { return _patchRemoteLocation; }
            set { _patchRemoteLocation = value; }
        }
        [XmlAttribute]
        public string PatchDescription
        {
            get { return _patchDescription; }
            set { _patchDescription = value; }
        }
        /// <summary>
        /// XmlSerializer writes the enum member's name, such as INSTALLED, as the attribute value.
        /// </summary>
        [XmlAttribute]
        public PatchStatus Status
        {
            get { return _patchStatus; }
            set { _patchStatus = value; }
        }
        [XmlAttribute]
        public string PatchVersion
        {
            get { return _patchVersion; }
            set { _patchVersion = value; }
        }

        /// <summary>
        /// Dependencies are kept unique by PatchId.
        /// </summary>
        [XmlArrayItem(typeof(Dependency))]
        public System.Collections.ArrayList Dependencies
        {
            get { return _dependencies; }
            set
            {
                _dependencies.Clear();
                foreach (Object val in value)
                {
                    _dependencies.Add(val);
                }
            }
        }

        /// <summary>
        /// When these are not set, the id is 0 and the status is AVAILABLE, the first enum member.
        /// </summary>
        private int _patchId;
        private PatchStatus _patchStatus;

        private string _patchName = "";
        private string _patchDescription = "";
        private string _patchVersion = "";
        private string _patchLocalLocation = "";
        private string _patchRemoteLocation = "";

        private UniqueArrayList _dependencies = new UniqueArrayList();

        /// <summary>
        /// The declared order gives the numeric values, from AVAILABLE = 0 to INSTALLED = 3.
        /// </summary>
        public enum PatchStatus
        {
            AVAILABLE,
            DOWNLOADING,
            DOWNLOADED,
            INSTALLED,
        }
    }

    /// <summary>
    /// Refers to another patch by its id only.
    /// </summary>
    public class Dependency
    {
        private int _patchId;

        [XmlAttribute]
        public int PatchId
        {
            get { return _patchId;}
            set {_patchId = value;}
        }
    }

    /// <summary>
    /// An ArrayList whose Add refuses an item that equals an existing one on every property named
    /// in UniqueProperties.
    /// </summary>
    public class UniqueArrayList : ArrayList
    {
        public ArrayList UniqueProperties
        {
            get { return _uniqueProperties; }
            set { _uniqueProperties = value; }
        }

        /// <summary>
        /// Overrrides the default add. Throws an exception if it is not a unique item. Compares all of the
        /// properties included in the dictionary _uniqueProperties.
        /// <example>
        /// <code>
        /// UniqueArrayList list = new UniqueArraList();
        /// list.UniqueProperties.Add("Name");
        /// list.UniqueProperties.Add("SomeOtherProperty");
        /// list.Add( control1);
        /// list.Add( control2);
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override int Add(object value)
        {
            // Linear scan: each Add makes one Compare per existing item, so filling a list with n
            // items costs about n²/2 comparisons.
            foreach (object o in this)
            {
                if (Compare(value, o))
                {
                    // The list is left unchanged when this throws.
                    throw new ArgumentException("This object is not unique within this list.");
                }
            }

            return base.Add(value);
        }

        /// <summary>
        /// Reads each named property on both objects by reflection and reports them equal only when
        /// every value matches. For example, with the keys Name and Version, the suites ("A","1")
        /// and ("A","2") differ on Version, so both can be added.
        /// </summary>
        private bool Compare(object one, object two)
        {
            bool isEqual = true;
            
            foreach (string p in _uniqueProperties)
            {
                // Throws NullReferenceException if a named property does not exist on the object's
                // type, or if the first object's value is null, because Equals is called on that
                // value.
                object f = one.GetType().GetProperty(p).GetValue(one, null);
                object g = two.GetType().GetProperty(p).GetValue(two, null);

                if (!f.Equals(g))
                {
                    isEqual = false;
                }
            }
            
            return isEqual;
        }

        private ArrayList _uniqueProperties = new ArrayList();
    }
}
