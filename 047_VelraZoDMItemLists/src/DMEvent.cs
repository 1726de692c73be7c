using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// One event of the XML event log (<see cref="DMLog"/>): its type, DM operator, user, time and
	/// fields, serialized as &lt;Event Type=".." Operator=".." User=".." Time=".."&gt;&lt;Field Name=".." Value=".."/&gt;..&lt;/Event&gt;.
	/// </summary>
	public class DMEvent
	{
		private readonly string _eventType;
		private readonly string _operator;
		private readonly string _userName;
		private readonly DateTime _time = DateTime.Now;
		private readonly List<DMEventField> _fields = new List<DMEventField>();

		public DMEvent(string eventType, string dmOperator, string userName)
		{
			_eventType = eventType;
			_operator = dmOperator;
			_userName = userName;
		}

		public List<DMEventField> Fields
		{
			get { return _fields; }
		}

		public string Serialize()
		{
			StringBuilder xml = new StringBuilder();
			xml.AppendFormat(CultureInfo.InvariantCulture, "<Event Type=\"{0}\" Operator=\"{1}\" User=\"{2}\" Time=\"{3}\">",
				Escape(_eventType), Escape(_operator), Escape(_userName), _time.ToString("s", CultureInfo.InvariantCulture));
			foreach (DMEventField field in _fields)
				xml.AppendFormat(CultureInfo.InvariantCulture, "<Field Name=\"{0}\" Value=\"{1}\"/>", Escape(field.Name), Escape(field.Value));
			return xml.Append("</Event>").ToString();
		}

		private static string Escape(string value)
		{
			return SecurityElement.Escape(value ?? string.Empty);
		}
	}
}
