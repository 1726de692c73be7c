using System;
using Sage.Messaging;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Message target of the routing log (CreateCoreDataLogEntry, sent by the routing support's
	/// Logger): appends each entry to the DM server log (<see cref="DMLog"/>, ServerLog.xml) as an
	/// event of its LogSeverity with the fields LogMessage, LogType, LogTask and LogDetails.
	/// </summary>
	public class DMLogTarget : IMessageTargetWithReturn
	{
		private static readonly string[] _fieldNames = { "LogMessage", "LogType", "LogTask", "LogDetails" };

		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			try
			{
				MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
				DMEvent dmEvent = new DMEvent(Text(reader, "LogSeverity"), "", "");
				foreach (string name in _fieldNames)
				{
					string value = Text(reader, name);
					if (value.Length > 0)
						dmEvent.Fields.Add(new DMEventField(name, value));
				}
				new DMLog().LogEvent(dmEvent);
				return new SuccessResponse("DMLogTarget").Xml;
			}
			catch (Exception ex)
			{
				return new ErrorResponse(ex).Xml;
			}
		}

		private static string Text(MessageTypeDescriptorReader reader, string element)
		{
			IMessageTypeDescriptorIterator node = reader.Select(element);
			return node.MoveNext() ? node.InnerText : string.Empty;
		}
	}
}
