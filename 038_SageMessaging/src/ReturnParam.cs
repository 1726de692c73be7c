using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using Sage.Xml;

namespace Sage.Messaging
{
	/// <summary>
	/// One name-value pair of value returned from a message receiver.
	/// </summary>
    [Guid("5D006D76-D0DF-4393-93EF-C4F71FD77F91")]
    [ProgId("Sage.LS1.Messaging.ReturnParam.1.0")]
    [ClassInterface(ClassInterfaceType.None)]
	public class ReturnParam : IReturnParam
	{
		#region Constructors and private variables

        /// <summary>
        /// ctor
        /// </summary>
		public ReturnParam() : base()
		{}

        /// <summary>
        /// Creates and Initializes the return param.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        /// <param name="type"></param>
		public ReturnParam(string name, string val, string type) : this()
		{
			this.Name = name;
			this.Value = val;
			this.Type = type;
		}

		/// <summary>
		/// Stored without escaping, and the Xml getter embeds it as is, so it must already be
		/// well-formed XML content.
		/// </summary>
		private string _value;

		private string _name;
		
		private string _type;
		#endregion
		#region Public properties

        /// <summary>
        /// Reads and Writes the Value as inner xml. Value is manipulated as inner xml content.
        /// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

        /// <summary>
        /// Gets the text value of the ReturnParam.
        /// </summary>
        public string Text
        {
            get
            {
                string returnValue = string.Empty;
                try
                {
                    // Create the xmldoc and load it with xml of the return parameter.
                    XmlDocument tempDoc = new XmlDocument();
                    // Round-trips through Xml to get the text with entities and markup resolved.
                    // For example, a Value of "a&amp;b" gives "a&b".
                    tempDoc.Load(new StringReader(this.Xml));

                    // Read the value.
                    XmlNode node = tempDoc.SelectSingleNode("//ReturnParam");

                    if (node != null)
                    {
                        // Any parse failure is swallowed, and an empty string is returned.
                        returnValue = node.InnerText;
                    }
                }
#pragma warning disable
                catch (Exception error)
                { }
#pragma warning restore

                return returnValue;
            }
        }

		/// <summary>
		/// Get and set the name of the return parameter.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
                // Escaped on every set, so an already escaped value gets escaped again. Reading
                // Name back does not give the raw input.
                _name = XmlStringEscape.Escape(value);
			}
		}
		
		/// <summary>
		/// Get and set the type of the return parameter.
		/// </summary>
		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
                _type = XmlStringEscape.Escape(value);
			}
		}

		/// <summary>
		/// Get or Set the xml document that makes up the return parameter.
		/// </summary>
		public string Xml
		{
			get
			{
				//<ReturnParam Name="Item1" Type="System.String">Value</ReturnParam>

				StringBuilder rpXml = new StringBuilder();
				// Placeholder {2} is Type and {1} is Value, so the attribute order differs from
				// the argument order.
				rpXml.AppendFormat(@"<ReturnParam Name=""{0}"" Type=""{2}"">{1}</ReturnParam>", this.Name, this.Value, this.Type);

				return rpXml.ToString();
			}
			set 
			{
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
				XPathNavigator navigator = 	new XPathDocument(XmlReader.Create(new StringReader(value), settings)).CreateNavigator();

				XPathNodeIterator nodeIterator = navigator.Select("//ReturnParam");
				// Only the first ReturnParam found is read. Any others are ignored.
				if (!nodeIterator.MoveNext())
				{
					throw new MessageResponseParseException(Strings.IllFormedMessageResponseCannotFindReturnParam);
				}
				
				this.Name = nodeIterator.Current.GetAttribute("Name", "");
				this.Value = nodeIterator.Current.InnerXml;
				this.Type = nodeIterator.Current.GetAttribute("Type", "");
			}
		}
		#endregion
	}
	
}
