using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using System.IO;

namespace Sage.Messaging
{
	/// <summary>
	/// Holds the collection of return parameters that can be sent back from message targets that implement the IMessageTargetWithReturns interface.
	/// </summary>
    [Guid("07777462-85C9-43e3-AD19-44D6A05C44E0")]
    [ProgId("Sage.LS1.Messaging.ReturnParams.1.0")]
    [ClassInterface(ClassInterfaceType.None)]
	public class ReturnParams : IReturnParams
	{
		#region Constructors and private variables
		public ReturnParams() : base()
		{}
		
		/// <summary>
		/// Kept in insertion order. Duplicate names are allowed, and Find returns the first match.
		/// </summary>
		private ArrayList _returnParams = new ArrayList();
		#endregion
		#region Public methods

        /// <summary>
        /// Get an enumerator on the collection of <see cref="IReturnParam"></see>.
        /// </summary>
        /// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return _returnParams.GetEnumerator();
		}
				
		/// <summary>
		/// Returns the given index in the collection.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IReturnParam Item(int index)
		{
			// Throws ArgumentOutOfRangeException when the index is outside 0..Count-1.
			return (IReturnParam) _returnParams[index];
		}
		
		IReturnParam IReturnParams.this[int index]
		{
			get { return Item(index); }
		}

		/// <summary>
		/// Returns the given return parameter object with the given name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public IReturnParam Find(string name)
		{
			IReturnParam rp = null;
			foreach(IReturnParam returnp in _returnParams)
			{
				// Ordinal, case-sensitive comparison against the already escaped Name. For
				// example, "a&b" is stored as its escaped form, so a raw lookup of it may miss.
				if (returnp.Name == name)
				{
					rp = returnp;
					break;
				}
			}
			// Returns null when no param has this name.
			return rp;
		}
		
		/// <summary>
		/// Adds the given return param to the collection of return params.
		/// </summary>
		/// <param name="retParam"></param>
		public void Add(IReturnParam retParam)
		{
			_returnParams.Add(retParam);
		}
				
		/// <summary>
		/// Return the number of return parameters in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _returnParams.Count;
			}
		}

		/// <summary>
		/// Get or set the Xml for the return parameters collection. Format of the Xml document:
		/// <ReturnParams>
		///		<ReturnParam Type="System.String" Name="Item1">Value</ReturnParam>
		///		<ReturnParam Type="System.Decimal" Name="Item2">200.335</ReturnParam>
		///	</ReturnParams>
		/// </summary>
		public string Xml
		{
			get
			{
				string xml = string.Empty;
				// An empty collection yields string.Empty rather than an empty ReturnParams
				// element.
				if (this.Count > 0)
				{
					StringBuilder rpXml = new StringBuilder("<ReturnParams>");
					foreach (IReturnParam rp in _returnParams)
					{
						rpXml.Append(rp.Xml);
					}
					rpXml.Append("</ReturnParams>");
					xml = rpXml.ToString();
				}
				return xml;
			}
			set 
			{
				// The collection is cleared before parsing, so a parse error leaves it empty.
				_returnParams.Clear();
				// DTDs are parsed, but the null resolver keeps external resources from being
				// fetched.
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
				XPathNavigator np = new XPathDocument(XmlReader.Create(new StringReader(value), settings)).CreateNavigator();
				XPathNodeIterator ni = np.Select("//ReturnParam");
				while (ni.MoveNext())
				{					
					// Uses InnerXml, as SuccessResponse does, so markup in a value is kept.
					_returnParams.Add(new ReturnParam(ni.Current.GetAttribute("Name", ""),
						ni.Current.InnerXml,
						ni.Current.GetAttribute("Type", "")));
				}
			}
		}
		#endregion
	}
	
}
