/*
 * Builds a task folder whose sub-tasks are the document management queries of one type, system or
 * user. LoadFromXml reads the folder name, query type and a task template from the folder's XML,
 * and registers a message target so that a DM_REFRESH_QUERY_CATALOG broadcast raises the
 * folder-contents-changed notification. LoadSubElements then reads the query names, reports
 * corrupt queries and clones the template once per name. LoadFromXml must run first, because it
 * sets _settings, _queryType and _taskTemplateNode, which LoadSubElements uses.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Sage.Xml;
using Sage.Messaging;
using Sage.UI.AppShell;
using VelraZo.DMQuery;
using VelraZo.DMCommon;
using VelraZo.DMPresentation.Utils;
using System.Globalization;
using System.Text;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// Relays broadcast messages to its folder and acts only on DM_REFRESH_QUERY_CATALOG; it
    /// ignores every other message id.
    /// </summary>
    internal class QueryTaskFolderTarget : MarshalByRefObject, IMessageTarget
	{
		QueryTaskFolder _taskFolder;
		internal QueryTaskFolderTarget(QueryTaskFolder taskFolder)
		{
			_taskFolder = taskFolder;
		}
		public void ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			// Read the message type descriptor.
			IMessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
			switch(reader.MessageId)
			{
				// DM_REFRESH_QUERY_CATALOG means some part of Query Catalog was changed, 
				// most likely Query catalog is changed.
				// so, just call FolderContentsChanged by faking ContentsChanged.
				case "DM_REFRESH_QUERY_CATALOG":
					_taskFolder.DoFolderContentsChanged();
					break;
			}
		}
		/// <summary>
		/// Returning null gives this remoted object an infinite lease, so it stays reachable while
		/// it is registered.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
	///
	///Display list of document manager system queries.
	///
	
	public class QueryTaskFolder : TaskFolderBase
	{
		#region Constructor and initialization

		public const string DmQueryDynamicTaskIdPrefix = "DM-Query-";

		QueryTaskFolderTarget  _queryTaskFolderTarget;
		private Query.QueryType _queryType = Query.QueryType.SystemQuery;
		public QueryTaskFolder() : base()
		{
			_queryTaskFolderTarget = new QueryTaskFolderTarget(this);
		}

		#endregion

		#region Overrides

		protected override void LoadFromXml()
		{
			_settings = new DMSettings(_appshell);
			_appshell.BroadcastMessageBoard.TargetCache.AddRunningTarget(
				"DM_REFRESH_QUERY_CATALOG", _queryTaskFolderTarget);

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(this.Xml);
			XmlNode taskInfo = doc.SelectSingleNode("/TaskInfo");

			if (taskInfo == null)
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentUICulture, Resources.DMTasks.errorMissingTaskInfo, this.Xml));

			this.Name = XmlHelper.GetRequiredAttribute(taskInfo, "Name");
			// The attribute holds the enum's integer value. A number that matches neither query
			// type is accepted here, but it reaches the default branch in LoadSubElements, which
			// throws.
			_queryType = (Query.QueryType)Convert.ToInt32(
				 XmlHelper.GetRequiredAttribute(taskInfo, "QueryType"), CultureInfo.InvariantCulture);

			_taskTemplateNode = doc.SelectSingleNode("//DynamicProvider/TaskElement");

			if (_taskTemplateNode == null)
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentUICulture, 
					Resources.DMTasks.errorMissingDynamicProvider, this.Xml));
		}

		protected override void LoadSubElements()
		{
			//
			// check if we've already called this method
			//
			if (_subTaskElements != null)
				throw new InvalidOperationException(Resources.DMTasks.msgDoubleInit);

			// create the list of task elements
			_subTaskElements = new TaskElements();
			string[] names = null;
			QueryFolderReader reader = new QueryFolderReader();
			try
			{
				switch (_queryType)
				{
					case Query.QueryType.SystemQuery:
						names = reader.GetSystemQueryNames();
						break;
					case Query.QueryType.UserQuery:
						names = reader.GetUserQueryNames();
						break;
					default:
						throw new DMBaseException(Resources.DMTasks.errorUnhandledQueryType);
				}
			}
			catch (MessageResponseErrorException ex)
			{
				// After a messaging failure the warning is shown and names stays null, so the
				// folder gets no sub-tasks.
				string msg = string.Format(CultureInfo.CurrentCulture, 
											Resources.DMTasks.msgUnableToReadFromDV, ex.Message);
				CommonUIFunctions.DMMessageBox(null, msg,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			DisplayQueryLoadFailures(reader);
			// Tasks are added only when names were read and the settings report DM as both
			// configured and operated; otherwise the folder stays empty.
			if (names != null && _settings.DocumentManagementConfigured && _settings.DocumentManagementOperator)
			{
				foreach (string name in names)
				{
					XmlAttributeWriter doc = new XmlAttributeWriter(_taskTemplateNode.OuterXml);
					// For example, a SystemQuery named Open gives the ID
					// "DM-Query-SystemQuery-Open", using the enum's name, and the LongName "DM >
					// Open Query". The QueryType attribute below is written as the enum's integer.
					string id = DmQueryDynamicTaskIdPrefix + _queryType + "-" + name;
					string longName = string.Format(CultureInfo.InvariantCulture, "DM > {0} Query", name);

					doc.WriteAttribute("/TaskElement/TaskInfo", "ShortName", name);
					doc.WriteAttribute("/TaskElement/TaskInfo", "LongName", longName);
					doc.WriteAttribute("/TaskElement/TaskInfo", "ID", id);
					doc.WriteAttribute("/TaskElement/TaskInfo", "QueryName", name);
					string intStringQueryType = Convert.ToInt32(_queryType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
					doc.WriteAttribute("/TaskElement/TaskInfo", "QueryType", intStringQueryType);
					ITask task = base.TaskReferenceFactory.CreateTask(doc.ToString());
					_subTaskElements.Add(task);
				}
			}

		}

		/// <summary>
		/// Runs even after a read failure. Each invalid query is listed as its name plus ".xml",
		/// one per line, after the corrupt-queries message; nothing is shown when the list is null
		/// or empty.
		/// </summary>
		static private void DisplayQueryLoadFailures(QueryFolderReader qryFolderReader)
		{
			string[] corruptQueryNames = qryFolderReader.GetInvalidQueriesNames();
			if ((corruptQueryNames != null) && (corruptQueryNames.Length > 0))
			{
				StringBuilder errMsg = new StringBuilder(Resources.DMTasks.msgCorruptQueries);

				foreach (string failedQueryName in corruptQueryNames)
				{
					errMsg.AppendFormat(CultureInfo.InvariantCulture, "{0}.xml\n", failedQueryName);
				}
				CommonUIFunctions.DMMessageBox(null, errMsg.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		#endregion

		internal void DoFolderContentsChanged()
		{
			OnFolderContentsChanged(); //TaskFolderBase
		}

		#region DM SPECIFIC VARIABLES AND METHODS

		/// <summary>
		/// Each sub-task is cloned from this node's OuterXml; it stays null until LoadFromXml sets
		/// it.
		/// </summary>
		XmlNode  _taskTemplateNode = null;
		private DMSettings _settings;

		#endregion
	}
}
