using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;
using Sage.Xml;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// This persister is very specialized just for groups
	/// </summary>
	public class OperatorGroupPersist : ListPersist 
	{
		private const string OPERATORGROUPS_QUERY = "//OperatorGroups";
		private const string ALL_OPERATORGROUP_QUERY = "//OperatorGroups/Group";
		/// <summary>
		/// Only groups whose Delete attribute is exactly 'false' are loaded; a group with no Delete
		/// attribute is skipped here, unlike members, where a missing attribute counts as active.
		/// </summary>
		private const string ACTIVE_OPERATORGROUP_QUERY = "//OperatorGroups/Group[@Delete='false']";
		private const string OPERATORCHILD_QUERY = "./Operator";

		private const string OPERATORGROUPS_ELEMENT = "OperatorGroups";
		private const string GROUP_ELEMENT = "Group";
		private const string OPERATOR_ELEMENT = "Operator";

		#region member variables

		private OperatorList _operatorList;

		#endregion member variables

		/// <param name="listBase"></param>
		/// <param name="serviceManager"></param>
		/// <param name="operatorList"></param>
		public OperatorGroupPersist
			(
			ListBase listBase
			, ServiceManager serviceManager
			, OperatorList operatorList
			)
			: base(listBase, serviceManager)
		{
			_operatorList = operatorList;
		}

		#region ListPersist overrides

		/// <param name="xDoc"></param>
		public override void LoadFrom(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference
				(
				xDoc,
				"xDoc",
				"OperatorGroupPersist.LoadFrom"
				);

			// Loading replaces the list contents, so calling this twice does not duplicate groups.
			ListBase.InnerList.Clear();

			XPathNavigator navigator = xDoc.CreateNavigator();
			XPathNodeIterator iterGroup = navigator.Select(ACTIVE_OPERATORGROUP_QUERY);
			while (iterGroup.MoveNext())
			{
				string groupId = XPathHelper.GetRequiredAttribute(iterGroup, "GroupID");
				OperatorGroup group = new OperatorGroup(groupId);

				if (XPathHelper.AttributeExists(iterGroup, "Email"))
				{
					group.EmailAddress = XPathHelper.GetRequiredAttribute(iterGroup, "Email");
				}

				// Check for any group members on the xml; they're child nodes in the xml
				XPathNodeIterator iterGroupMember = iterGroup.Current.SelectChildren
					(OPERATOR_ELEMENT, "");
				while (iterGroupMember.MoveNext())
				{
					string deletedGroupMember = iterGroupMember.Current.GetAttribute("Delete", "");
					// A member with no Delete attribute, or with Delete="false", counts as active;
					// any other value, including "true", drops it from the loaded group.
					if (deletedGroupMember.Length == 0 ||
						deletedGroupMember == "false")
					{
						// find operator and add it to the group collection
						// 15.0.0 - if the operator doesn't exist, don't bomb out -
						// just skip adding it to the group
						DMOperator oper = GetDmOperatorForGroupMember(iterGroupMember);
						// Members whose operator cannot be resolved are skipped rather than
						// failing the load, so a group can load with fewer members than the XML
						// lists.
						if (oper != null)
						{
							group.AddMember(oper);
						}
					}
				}

				ListBase.InnerList.Add(group);
			}
		}

		/// <param name="navDoc"></param>
		public override void SaveTo(IXPathNavigable navDoc)
		{
			// Reconciling a little different here for groups, since we know 
			// that each group uniquely identified with a name - compare it to the 
			// list on the XmlList object.  Also have to reconcile the members of 
			// the group.

			XmlDocument xdoc = navDoc as XmlDocument;
			// The OperatorGroups element is required even when there are no groups, because new
			// groups are appended to it.
			XmlElement groupsTag = xdoc.SelectSingleNode(OPERATORGROUPS_QUERY) as XmlElement;
			if (null == groupsTag)
			{
				string msg = String.Format
					(
					CultureInfo.CurrentCulture,
					Resources.msgMissingOrMultipleConfigElements,
					OPERATORGROUPS_ELEMENT
					);
				throw new XmlException(msg, null);
			}

			// Keep track of all the ids in the source document
			StringCollection xmlOpenerList = new StringCollection();

			// Reconcile the openers/groups
			XmlNodeList xmlGroupList = xdoc.SelectNodes(ALL_OPERATORGROUP_QUERY);
			if (null != xmlGroupList)
			{
				foreach (XmlElement groupEl in xmlGroupList)
				{
					// retrieve the id for the opener
					string groupId = groupEl.GetAttribute("GroupID");
					// Every group id in the XML is recorded, including ones marked deleted, so the
					// append pass below never adds a second element with the same GroupID.
					xmlOpenerList.Add(groupId);

					// compare with the list on this object
					OperatorGroup group = ((OperatorGroupList)this.ListBase)[groupId] as OperatorGroup;
					if (null == group)
					{
						// Groups absent from the list are only flagged, never removed, so the XML
						// keeps a record of them and a group re-added later reuses its element.
						groupEl.SetAttribute("Delete", "true");
					}
					else
					{
						groupEl.SetAttribute("Delete", "false");

						// Members are reconciled before Email is written; both act on the same
						// element, so their order does not change the result.
						ReconcileGroupMembers(xdoc, group, groupEl);

						// Email is always written for existing groups, even when it is empty,
						// whereas new groups only get it when it is non-empty.
						groupEl.SetAttribute("Email", group.EmailAddress);
					}
				}
			}

			// Add any that are on the list that are NOT on the xml document
			foreach (OperatorGroup group in this.ListBase.InnerList)
			{
				// Matching is by group name against GroupID; a list group whose name differs only
				// in case would be added as a separate element.
				if (!xmlOpenerList.Contains(group.Name))
				{
					XmlElement groupEl = xdoc.CreateElement(GROUP_ELEMENT); // "Group"
					groupEl.SetAttribute("GroupID", group.Name);

					if (group.EmailAddress.Length > 0)
					{
						groupEl.SetAttribute("Email", group.EmailAddress);
					}

					// set deleted false
					groupEl.SetAttribute("Delete", "false");

					foreach (DMOperator oper in group.Members)
					{
						XmlElement memberEl = GroupMemberBuilder(xdoc, oper);
						groupEl.AppendChild(memberEl);
					}

					// append it to the OperatorGroups node
					groupsTag.AppendChild(groupEl);
				}
			}
		}

		/// <summary>
		/// Retrieves an IXPathNavigable fragment that represents only that 
		/// portion that belongs to the current list portion.
		/// [This will be used by the service manager]
		/// </summary>
		/// <param name="xDoc"></param>
		/// <returns></returns>
		public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference
				(
				xDoc,
				"xDoc",
				"OperatorGroupPersist.GetFragment"
				);

			XPathNavigator navigator = xDoc.CreateNavigator();
			// Returns null when the document has no OperatorGroups element.
			return (navigator.SelectSingleNode(OPERATORGROUPS_QUERY));

		}

		#region private methods

		private void ReconcileGroupMembers
			(
			XmlDocument xDoc,
			OperatorGroup group,
			XmlElement groupNode
			)
		{
			// Check the members against the xml doc and mark them for deletion as needed
			// Build up a collection of users in the group (for later comparison
			// to our list) from the xml doc
			StringCollection xmlOperatorList = new StringCollection();
			// Only direct Operator children are examined; members are keyed by SageUserId, so
			// older members written only with LogonID and Domain yield an empty id here and are
			// marked deleted unless the group has a member with that empty id.
			XmlNodeList xmlOperatorNodeList = groupNode.SelectNodes(OPERATORCHILD_QUERY);
			if (xmlOperatorNodeList != null)
			{
				foreach (XmlElement operEl in xmlOperatorNodeList)
				{
					// build the username to add to the collection
					// 02/08/2006 - add to use SageUserId here instead of domain+logon
					string tmpUserName = operEl.GetAttribute("SageUserId");
					xmlOperatorList.Add(tmpUserName);

					// If the user is on our list, mark it as not deleted 
					// otherwise, mark it as deleted
					if (group.HasMember(tmpUserName) == true)
						operEl.SetAttribute("Delete", "false");
					else
						operEl.SetAttribute("Delete", "true");
				}
			}

			// Check the source list for additionally added users, add them to the xml doc
			foreach (DMOperator tmpOper in group.Members)
			{
				// Appending after the loop keeps new members out of the node list being iterated
				// above.
				if (xmlOperatorList.Contains(tmpOper.SageUserId) == false)
					groupNode.AppendChild(GroupMemberBuilder(xDoc, tmpOper));
			}
		}

		private XmlElement GroupMemberBuilder(XmlDocument xDoc, DMOperator oper)
		{
			XmlElement memberEl = xDoc.CreateElement(OPERATOR_ELEMENT); // "Operator"
			memberEl.SetAttribute("SageUserId", oper.SageUserId);
			memberEl.SetAttribute("LogonID", oper.LogonId);
			memberEl.SetAttribute("Domain", oper.Domain);
			// New member elements start active so the next load picks them up.
			memberEl.SetAttribute("Delete", "false");  // default

			return memberEl;
		}

		/// <summary>
		/// 02/08/2006 - updated to work with the new SageUserId as a key, while 
		/// keeping LogonID and Domain in the list for visibility
		/// </summary>
		/// <param name="operIter"></param>
		/// <returns></returns>
		private DMOperator GetDmOperatorForGroupMember(XPathNodeIterator operIter)
		{
			DMOperator dmOper = null;
			// SageUserId takes precedence; Domain plus LogonID is only the fallback, and both are
			// then required.
			if (XPathHelper.AttributeExists(operIter, "SageUserId"))
			{
				// get the SageUserId
				string sageUserId = XPathHelper.GetRequiredAttribute(operIter, "SageUserId");
				dmOper = _operatorList[sageUserId];
			}
			else
			{
				// use the LogonID and Domain instead
				string domain = XPathHelper.GetRequiredAttribute(operIter, "Domain");
				string logonId = XPathHelper.GetRequiredAttribute(operIter, "LogonID");
				dmOper = _operatorList.GetDMOperatorForCredentials(domain, logonId);
			}
			return dmOper;
		}

		#endregion private methods
		#endregion ListPersist overrides
	}
}
