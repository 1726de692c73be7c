using System ;
using System.Globalization ;
using System.Text ;
using System.Xml ;
using System.Xml.XPath ;
using Sage.Diagnostics ;
using VelraZo.DMCommon ;

namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// A security role together with its member users.
	/// </summary>
	public class SageRole
	{
		#region Members

		/// <summary>
		/// Root element name used by both ToXml and the member XPath; changing it alone breaks
		/// reading members back.
		/// </summary>
		public const string ElemSageRoleRootName = "SageRole";

		private const string _roleAttrNameId = "RoleId";
		private const string _roleAttrNameName = "RoleName";
		private const string _attrNameMembers = "Members";
		private const string _xpathMembers = "//SageRole/Members/SageUser";

		private string _roleId ;
		private string _roleName ;
		private string _description ;
		private bool   _isSystemRole ;
		private bool   _isDisplayed ;

		private SageUserCollection _members = new SageUserCollection() ;
		#endregion

		#region Constructors
		/// <summary>
		/// Basic constructor
		/// </summary>
		public SageRole()
		{
		}
		/// <summary>
		/// Constructor that takes xml representation of the Role.
		/// </summary>
		/// <param name="xml"></param>
		public SageRole(string xml)
		{
			this.FromXml(xml) ;
		}
		/// <summary>
		/// Constructor that sets the id and name.
		/// </summary>
		/// <param name="roleId"></param>
		/// <param name="roleName"></param>
		public SageRole(string roleId, string roleName)
		{
			this._roleId    = roleId ;
			this._roleName  = roleName ;
		}
		/// <summary>
		/// Constructor that sets the name, description, etc. values.
		/// </summary>
		/// <param name="roleName"></param>
		/// <param name="description"></param>
		/// <param name="isSystemRole"></param>
		/// <param name="isDisplayed"></param>
		public SageRole(string roleName, string description, bool isSystemRole, bool isDisplayed)
		{
			this._roleName = roleName ;
			this._description = description ;
			this._isSystemRole = isSystemRole ;
			this._isDisplayed = isDisplayed ;
		}
		#endregion

		/// <summary>
		/// Set/Get RoleId
		/// </summary>
		public string RoleId
		{ 
			get { return _roleId ; }
			set { _roleId = value ; }
		}
		/// <summary>
		/// Set/Get RoleName
		/// </summary>
		public string RoleName
		{ 
			get { return _roleName ; }
			set { _roleName = value ; }
		}
		/// <summary>
		/// Set/Get Members
		/// </summary>
		public SageUserCollection Members
		{ 
			get { return _members ; }
			set { _members = value ; }
		}
		/// <summary>
		/// Set/Get Description
		/// </summary>
		public string Description
		{
			get { return _description ; }
			set { _description = value ; }
		}
		/// <summary>
		/// Set/Get SystemRole
		/// </summary>
		public bool SystemRole
		{
			get { return _isSystemRole ; }
			set { _isSystemRole = value ; }
		}
		/// <summary>
		/// Set/Get IsDisplayed
		/// </summary>
		public bool IsDisplayed
		{
			get { return _isDisplayed ; }
			set { _isDisplayed = value ; }
		}

		/// <summary>
		/// Xml representation of the Role.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			// An empty or null member collection writes no Members element at all, so the role
			// serializes as just the root element with its RoleId and RoleName attributes.
			string membersXml = "";
			if (_members != null && _members.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				foreach(SageUser sageUser in _members)
				{
					sb.Append(sageUser.ToXml()) ;
				}
				membersXml = String.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _attrNameMembers, sb.ToString()) ;
			}
			// RoleId is written without escaping, so an id holding a quote or angle bracket would
			// produce malformed XML.
			return String.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {4}=\"{5}\"> {3}</{0}>", ElemSageRoleRootName, _roleAttrNameId, _roleId, membersXml, _roleAttrNameName, Sage.Xml.XmlStringEscape.Escape(_roleName)) ;
		}

		/// <summary>
		/// Populate a SageRole object from passed xml.
		/// </summary>
		/// <param name="xml"></param>
		public void FromXml(string xml)
		{
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", nameof(SageRole) + ".FromXml") ;
			// Parses the string as an XML fragment, so the text must start with the SageRole
			// element for the RoleId attribute read below to find anything.
			XmlTextReader tr = new XmlTextReader(xml, XmlNodeType.Element, null) ;
			// The single Read positions the reader on the root element; the attribute has to be
			// read here, before the XPathDocument consumes the reader.
			tr.Read() ;

			_roleId = tr[_roleAttrNameId] ;
			_roleName = tr[_roleAttrNameName] ;
			XPathDocument xpDoc      = new XPathDocument(tr) ;
			XPathNavigator xpNav     = xpDoc.CreateNavigator() ;
			// The path is absolute from the document root, so members are found only when the root
			// element is named SageRole.
			XPathNodeIterator xpNodeIter = xpNav.Select(_xpathMembers) ;
			while(xpNodeIter.MoveNext())
			{
				SageUser member = new SageUser(xpNodeIter.Current.OuterXml) ;
				// Members are added to the existing collection, not a fresh one, so calling
				// FromXml twice on one instance accumulates members. A repeated SageUserId is
				// handed to the collection's Add as a duplicate key.
				_members.Add(member.SageUserId, member) ;
			}
			tr.Close() ;
		}
	}
}
