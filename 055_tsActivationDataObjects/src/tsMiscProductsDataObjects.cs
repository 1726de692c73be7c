using System;
using System.Collections;
using System.Diagnostics;
using System.Xml.Serialization;

namespace tsActivationDataObjects
{
	/// <summary>
	/// MiscProductInfo is the top-level serialized object which contains 
	/// all of the FeatureMiscProduct objects
	/// </summary>
	[XmlRoot]
	public class MiscProductInfo
	{
		#region Private Members

		/// <summary>
		/// Holds FeatureMiscProduct items; the XmlArrayItem attribute on the property is what lets
		/// the serializer read and write them from an untyped ArrayList.
		/// </summary>
		private ArrayList _featureMiscProducts;
		
		#endregion
		
		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		public MiscProductInfo()
		{
			_featureMiscProducts = new ArrayList();
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Serialize the object
		/// </summary>
		/// <param name="xmlFileName">The XML File to serialize into</param>
		public void Serialize(string xmlFileName)
		{
			System.Xml.Serialization.XmlSerializer xsSerialize = new System.Xml.Serialization.XmlSerializer(typeof(MiscProductInfo));
			// Encoding.Default is the machine's ANSI code page, so the written file is only
			// byte-identical to a baseline produced on a machine with the same code page.
			System.Xml.XmlTextWriter xtWriter = new System.Xml.XmlTextWriter(xmlFileName,System.Text.Encoding.Default);
			xsSerialize.Serialize(xtWriter,this);
			// The writer is closed only on success; if Serialize throws, the file handle stays
			// open until finalization.
			xtWriter.Close();	
		}

		/// <summary>
		/// DeSerialize the object
		/// </summary>
		/// <param name="xmlFileName">The XML File with the description of this object</param>
		public static MiscProductInfo DeSerialize(string xmlFileName)
		{
			Trace.WriteLine("=> tsActivationDataObjects.MiscProductInfo.DeSerialize()");
			System.Xml.Serialization.XmlSerializer xsSerialize = new System.Xml.Serialization.XmlSerializer(typeof(MiscProductInfo));
			Trace.WriteLine(string.Format("xsSerialize={0}",xsSerialize.ToString()));
			System.Xml.XmlTextReader xtrReader = new System.Xml.XmlTextReader(xmlFileName);
			// A null resolver stops the reader from fetching external DTDs or entities referenced
			// by the file.
			xtrReader.XmlResolver = null;
			Trace.WriteLine(string.Format("xtrReader={0}",xtrReader.ToString()));
			MiscProductInfo returnVal = (MiscProductInfo)xsSerialize.Deserialize(xtrReader);
			Trace.WriteLine(string.Format("returnVal={0}",returnVal.ToString()));
			xtrReader.Close();		
			return returnVal;		
		}

		#endregion
		
		#region Public Properties

		/// <summary>
		/// Without this Type the serializer cannot know the element type of the ArrayList and fails
		/// on unknown items.
		/// </summary>
		[XmlArrayItem(Type=typeof(FeatureMiscProduct))]
		public ArrayList FeatureMiscProducts
		{
			get {return _featureMiscProducts;}
			set {_featureMiscProducts = value;}
		}

		#endregion
	}


	/// <summary>
	/// Object representation for a Misc Product
	/// </summary>
	public class FeatureMiscProduct
	{
		#region Private Members
		private string _productName;
		private string _productDescription;
		private string _versionInfoFile;
		private bool _bLeaveActiveOnUninstall;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public FeatureMiscProduct()
		{
			_productName               = string.Empty;
			_productDescription        = string.Empty;
			_versionInfoFile           = string.Empty;
			_bLeaveActiveOnUninstall   = false;

		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Product name of the product we installed
		/// </summary>
		[XmlAttribute]
		public string ProductName
		{
			get {return _productName;}
			set {_productName = value;}
		}

		/// <summary>
		/// Product description for the product we installed
		/// </summary>
		[XmlAttribute]
		public string ProductDescription
		{
			get {return _productDescription;}
			set {_productDescription = value;}
		}

		/// <summary>
		/// Version Info File value for the product we installed
		/// </summary>
		[XmlAttribute]
		public string VersionInfoFile
		{
			get {return _versionInfoFile;}
			set {_versionInfoFile = value;}
		}

		/// <summary>
		/// Serialized as "true"/"false"; a missing attribute leaves the constructor default of
		/// false.
		/// </summary>
		[XmlAttribute]
		public bool LeaveActiveOnUninstall
		{
			get {return _bLeaveActiveOnUninstall;}
			set {_bLeaveActiveOnUninstall = value;}
		}
		#endregion
	}
}
