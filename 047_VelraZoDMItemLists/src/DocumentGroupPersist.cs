/*
 * Reads and writes the document groups of an XML settings document for the owning
 * DocumentGroupList. LoadFrom replaces the list's contents with one DocumentGroup for each
 * DocGroup element under DocumentGroups, and fills each group with the DocumentID of its Document
 * children. SaveTo empties the existing DocumentGroups element and rebuilds it from the list, in
 * list order. GetFragment returns only that element. All three work on the list held by the
 * ListPersist base, so loading and then saving the section reproduces it.
 */
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using Sage.Diagnostics;
using Sage.Xml;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Maps the DocumentGroups section to the DocumentGroup objects of the owning list and back:
	/// &lt;DocumentGroups&gt;&lt;DocGroup GroupID=".." Description=".." Active="true|false"&gt;
	/// &lt;Document DocumentID=".."/&gt;..&lt;/DocGroup&gt;..&lt;/DocumentGroups&gt;.
	/// </summary>
	public class DocumentGroupPersist : ListPersist
	{
		/// <summary>
		/// The leading // matches a DocumentGroups element at any depth, and SaveTo uses the first
		/// match.
		/// </summary>
		private const string DOCUMENTGROUPS_QUERY = "//DocumentGroups";
		private const string DOCUMENTGROUPS_ELEMENT = "DocumentGroups";
		private const string DOCGROUP_ELEMENT = "DocGroup";
		private const string DOCUMENT_ELEMENT = "Document";

		public DocumentGroupPersist(ListBase listBase, ServiceManager serviceManager)
			: base(listBase, serviceManager)
		{
		}

		public override void LoadFrom(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "DocumentGroupPersist.LoadFrom");
			// Clearing first makes a load replace the groups already in the list instead of
			// merging with them.
			ListBase.InnerList.Clear();

			XPathNodeIterator groups = xDoc.CreateNavigator().Select(DOCUMENTGROUPS_QUERY + "/" + DOCGROUP_ELEMENT);
			while (groups.MoveNext())
			{
				// All three attributes are required, and Active is parsed with XmlConvert, so only
				// "true", "false", "1" or "0" are accepted.
				DocumentGroup group = new DocumentGroup(
					XPathHelper.GetRequiredAttribute(groups, "GroupID"),
					XPathHelper.GetRequiredAttribute(groups, "Description"),
					XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(groups, "Active")));

				// Only direct Document children in no namespace are read, and document IDs are
				// added in document order.
				XPathNodeIterator docs = groups.Current.SelectChildren(DOCUMENT_ELEMENT, "");
				while (docs.MoveNext())
				{
					group.AddDocumentType(XPathHelper.GetRequiredAttribute(docs, "DocumentID"));
				}
				((DocumentGroupList)ListBase).Add(group);
			}
		}

		/// <summary>
		/// Rewrites the section from the list.
		/// </summary>
		public override void SaveTo(IXPathNavigable navDoc)
		{
			XmlDocument xdoc = navDoc as XmlDocument;
			XmlElement groupsTag = xdoc.SelectSingleNode(DOCUMENTGROUPS_QUERY) as XmlElement;
			if (groupsTag == null)
			{
				throw new XmlException(string.Format(CultureInfo.CurrentCulture,
					Resources.msgMissingOrMultipleConfigElements, DOCUMENTGROUPS_ELEMENT), null);
			}

			// RemoveAll also drops any attributes and other children of DocumentGroups, so
			// anything not rebuilt below is lost.
			groupsTag.RemoveAll();
			foreach (DocumentGroup group in ListBase.InnerList)
			{
				XmlElement groupEl = xdoc.CreateElement(DOCGROUP_ELEMENT);
				groupEl.SetAttribute("GroupID", group.Id);
				groupEl.SetAttribute("Description", group.Description);
				groupEl.SetAttribute("Active", XmlConvert.ToString(group.IsActive));
				for (int i = 0; i < group.DocumentTypeCount; i++)
				{
					XmlElement docEl = xdoc.CreateElement(DOCUMENT_ELEMENT);
					docEl.SetAttribute("DocumentID", group.DocumentTypeId(i));
					groupEl.AppendChild(docEl);
				}
				groupsTag.AppendChild(groupEl);
			}
		}

		public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "DocumentGroupPersist.GetFragment");
			// Returns null when the document has no DocumentGroups element.
			return xDoc.CreateNavigator().SelectSingleNode(DOCUMENTGROUPS_QUERY);
		}
	}
}
