using System;
using System.Text;
using System.Xml.XPath;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;

namespace Sage.Messaging
{
	/// <summary>
	/// Format for the success response that gets sent back to LSLN by the Sage ERP System Services.
	/// </summary>
    [Guid("8D065CBB-6087-4dee-8853-175D94D51178")]
    [ProgId("Sage.LS1.Messaging.SuccessResponse.1.0")]
    [ClassInterface(ClassInterfaceType.None)]
	public class SuccessResponse : MessageResponse, ISuccessResponse
	{
		#region Constructors and private variables

		/// <summary>
		/// Create the SuccessResponse class
		/// </summary>
		public SuccessResponse() : base()
		{}

		/// <summary>
		/// Sets only the TargetId. ReturnParams stays empty until the Xml setter or the
		/// ReturnParams property fills it.
		/// </summary>
		public SuccessResponse(string targetId)
			: base(targetId)
		{}
		
		/// <summary>
		/// Create the SuccessResponse class with a value for TargetId and the XmlResponse. xmlResponse should contain param information if
		/// a MessageTargetWithReturn object is being used as the receiver.
		/// </summary>
		/// <param name="targetId">The TargetId attribute in the Xml success response</param>
		/// <param name="responseAsXml">The Xml response the message returns.</param>
		public SuccessResponse(string targetId, string responseAsXml) : base(targetId)
		{
			// Parses the return params first, then passes the same text to the base Xml setter.
			// Malformed XML, or a ReturnParam without a Name or Type attribute, throws here.
			BuildReturnParamsCollection(responseAsXml);
		}
		
		/// <summary>
		/// Used by FormatResponse when there are no return params. The TargetId is inserted
		/// unescaped.
		/// </summary>
		private const string _format = "<MessageResponse TargetId=\"{0}\" Status=\"succeeded\" />";

		private IReturnParams _returnParams;
		#endregion
		
		/// <summary>
		/// Get the Return parameters collection. Parameters may get returned from certain receivers that implement the IMessageTargetWithReturn 
		/// interface.
		/// </summary>
		public IReturnParams ReturnParams
		{
            get
            {
                // Created lazily so callers can Add to ReturnParams before any XML has been
                // parsed.
                if (_returnParams == null)
                {
                    _returnParams = new ReturnParams();
                }
                return _returnParams;
            }
            set
            {
                _returnParams = value;
            }
		}
		
		/// <summary>
		/// Overridden property.
		/// </summary>
		public override bool IsError
		{
            get
            {
                return false;
            }
		}
		
		/// <summary>
		/// Get or set the Xml Response document. Actually represents different possible valid documents.
		/// <MessageResponse TargetId="targetid" Status="succeeded" />     -or-
		/// <MessageResponse TargetId="targetid" Status="succeeded" >      -or-
		///		<ReturnParams>
		///			<ReturnParam Type="System.String" Name="Item1">Value</ReturnParam>
		///			<ReturnParam Type="System.Decimal" Name="Item2">200.335</ReturnParam>			
		///		</ReturnParams>
		///	</MessageResponse>										
		/// </summary>
		public override string Xml 
		{
			get
			{
                // With no params, or an empty collection, the base XML is returned. That leaves
                // out any ReturnParams wrapper, so an empty collection never shows up as an
                // element.
                if (_returnParams != null && _returnParams.Count > 0)
                {
                    StringBuilder messageResponse = new StringBuilder();

                    // Unlike _format, this opening tag is not self-closing because the params are
                    // nested inside it.
                    messageResponse.AppendFormat("<MessageResponse TargetId=\"{0}\" Status=\"succeeded\">", this.TargetId);
                    messageResponse.Append(_returnParams.Xml);
                    messageResponse.Append(@"</MessageResponse>");

                    return messageResponse.ToString();
                }
                else
                {
                    return base.Xml;
                }
			}
			set
			{
				// The TargetId is taken from the new document before the params are rebuilt, so a
				// parse failure in the navigator leaves the params untouched.
				XPathNavigator np = base.GetNavigator(value);
                base.SetTargetIdFromXml(np);
				BuildReturnParamsCollection(value);
			}		
		}

		/// <summary>
		/// This overridden method formats the response document into a string 
		/// used to create the ResponseXml.
		/// </summary>
		protected override void FormatResponse()
		{
			StringBuilder response = new StringBuilder();
			response.AppendFormat(_format, this.TargetId);
			this.XmlResponse = response.ToString();
		}

		/// <summary>
		/// Builds a return parameters collection that 
		/// can then be added to other returned parameters.
		/// </summary>
		/// <param name="responseAsXml"></param>
		protected void BuildReturnParamsCollection(string responseAsXml)
		{
            // Replaces any earlier collection instead of appending, so setting Xml twice never
            // doubles the params.
            _returnParams = new ReturnParams();
			XmlDocument np = new XmlDocument();
			// A null resolver stops the document from fetching external entities or DTDs while it
			// loads.
			np.XmlResolver = null;
			np.Load(new StringReader(responseAsXml));

			// The "//" search finds ReturnParam elements at any depth, not only under
			// ReturnParams.
			XmlNodeList nl = np.SelectNodes("//ReturnParam");

			foreach (XmlNode node in nl)
			{
				// InnerXml keeps any markup in the value. GetNamedItem returns null for a missing
				// attribute, so a param without Name or Type throws NullReferenceException.
				_returnParams.Add(new ReturnParam(node.Attributes.GetNamedItem("Name").Value,
					node.InnerXml,
					node.Attributes.GetNamedItem("Type").Value));
			}


			// Runs last, so the base response sees the original text and not a rebuilt version.
			base.Xml = responseAsXml;
		}
	}

}
