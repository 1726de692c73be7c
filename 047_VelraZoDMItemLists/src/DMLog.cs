using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Manages Xml event log.
	/// </summary>
	public class DMLog
	{
		#region Private data members...

		private string _logFile;

		#endregion

		#region Constructors...
		public DMLog()
		{
			//CypressOP 8.x - Use new constructor that creates file in the LogFiles subdirectory.
			this.LogFile = "ServerLog.xml";
		}

		public DMLog(string strLogFileName)
		{
			this.LogFile = strLogFileName;
		}

		#endregion

		#region Properties...
		public string LogFile
		{
			get
			{
				return _logFile;
			}
			set
			{
				// Only the file-name part is checked, so a value such as a bare directory path
				// ending in a separator is rejected as empty.
				string strLogFileName = Path.GetFileName(value);

				if (string.IsNullOrEmpty(strLogFileName))
				{
					throw new DMBaseException(Resources.msgEmptyLogFile);
				}

				_logFile = value;

				//CypressOP 8.x - Create the logfile in the LogFiles subdirectory unless the user has explictly specified a fully qualified path.
				string strDir = Path.GetDirectoryName(_logFile);

				// A bare file name such as "ServerLog.xml" is placed in the LogFiles subdirectory,
				// while any value with a directory part is kept as given.
				if (string.IsNullOrEmpty(strDir))
				{
					_logFile = ServerLocator.BuildLocalFilePath("LogFiles", _logFile);
				}
			}
		}

		#endregion

		#region Public methods...

		/// <summary>
		/// Logs events into the Xml log file given by <see cref="LogFile"/>.
		/// </summary>
		/// <param name="dmEvent">
		/// DMEvent object containing event fields.
		/// </param>
		public void LogEvent(DMEvent dmEvent)
		{
			ArgumentValidator.ValidateNonNullReference(dmEvent, "dmEvent","DMLog.LogEvent");

			// The lock is on the type rather than the instance, so every DMLog in the process
			// shares one lock and writes to the file one at a time.
			lock (typeof(DMLog))
			{
				// A missing file is first created with an empty DMEventLog/Events skeleton, so the
				// load below always finds the root and Events elements.
				if (!File.Exists(LogFile))
				{
					XmlTextWriter textWriter = null;

					try
					{
						textWriter = new XmlTextWriter(LogFile, null);
						textWriter.WriteStartElement("DMEventLog");
						textWriter.WriteStartElement("Events");
						textWriter.WriteEndElement();
						textWriter.WriteEndElement();
						textWriter.Flush();
					}
					catch (Exception ex)
					{
						// A partly written file is removed so the next call recreates the skeleton
						// instead of failing to load broken XML.
						this.DeleteLogFile();
						throw new DMBaseException(Resources.msgCouldNotCreateLogFile, ex);
					}
					finally
					{
						if (textWriter != null)
						{
							textWriter.Close();
						}
					}
				}

				//
				// Create and log new event.
				//
				try
				{
					string strNewEventXml;   // Xml string for new event

					strNewEventXml = dmEvent.Serialize();

					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;

					// The whole log is loaded and rewritten on every event, so the cost of each
					// call grows with the size of the file.
					doc.Load(LogFile);

					XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);
					XmlNode eventsNode;

					// If the file has no DMEventLog/Events node, the event is silently dropped but
					// the file is still saved.
					eventsNode = doc.SelectSingleNode("//DMEventLog/Events");

					// If this node exists, add new events...
					if (eventsNode != null)
					{
						builder.AddElementsFromXml(eventsNode, strNewEventXml);
					}

					// Save log with direct access.
					doc.Save(LogFile);
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Deletes the current Log file.
		/// </summary>
		public void DeleteLogFile()
		{
			lock (typeof(DMLog))
			{
				if (File.Exists(LogFile))
				{
					File.Delete(LogFile);
				}
			}
		}

		#endregion

	}
}
