using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using VelraZo.DMServiceManager;
using Sage.Diagnostics;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Summary description for ActiveProxy.
	/// </summary>
	public class ActiveProxy
	{
		private Boolean _active;

		private ActiveProxy() {;}
		/// <param name="active"></param>
		public ActiveProxy(Boolean active)
		{
			_active = active;
		}

		/// <summary>
		/// Assumption: each active proxy gets defined on a context node
		/// with a Value="null" attribute.  If this cannot be determined 
		/// (via our service manager), we just use the what's stored as 
		/// an Active property on our list item
		/// </summary>
		/// <param name="serviceManager"></param>
		public ActiveProxy(ServiceManager serviceManager)
		{
			ArgumentValidator.ValidateNonNullReference
				(
				serviceManager,
				"serviceManager",
				"ActiveProxy.ActiveProxy"
				);

			// ContextXml must already be set in the service state; a missing value makes
			// StringReader throw.
			String context = serviceManager.ServiceState["ContextXml"] as String;
			StringReader reader = new StringReader(context);
			XPathDocument doc = new XPathDocument(reader);
			XPathNavigator navigator = doc.CreateNavigator();
			// The first Value attribute anywhere in the context decides; "null" means ask the
			// service, and any other value except "true" or "false" leaves Active false.
			XPathNodeIterator active = navigator.Select("//@Value");
			if (active.MoveNext())
			{
				String val = active.Current.Value;
				if (val == "null")
				{
					// run the service
					_active = serviceManager.GetBooleanResponse();
					// Request state is cleared after the service call so the next caller starts
					// without this context.
					serviceManager.ServiceState.Clear(ServiceStateScope.Request);
				}
				else if (val == "true" || val == "false")
				{
					_active = XmlConvert.ToBoolean(val);
				}
			}
		}

		public Boolean Active
		{
			get{return _active;}
			set {_active = value;}
		}

		/// <returns></returns>
		public override String ToString()
		{
			return XmlConvert.ToString(_active);
		}

		public String OuterXml
		{
			get
			{
				return String.Format(
					CultureInfo.InvariantCulture, 
					"<Active Value='{0}'></Active>",
					this.ToString());
			}
		}
	}
}
