using System ;
using System.Collections ;
using System.Collections.Specialized ;

namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// Sage roles keyed by RoleId, in the order added; enumerates the SageRole objects.
	/// </summary>
	public class SageRoleCollection : IEnumerable
	{
		private readonly OrderedDictionary _roles = new OrderedDictionary() ;

		public int Count
		{
			get { return _roles.Count ; }
		}

		/// <summary>
		/// The role with the given id, or null.
		/// </summary>
		public SageRole this[string roleId]
		{
			get { return (roleId == null) ? null : _roles[roleId] as SageRole ; }
		}

		/// <summary>
		/// Adds the role under the key; a key already present throws ArgumentException.
		/// </summary>
		public void Add(string key, SageRole role)
		{
			_roles.Add(key, role) ;
		}

		public bool Contains(string roleId)
		{
			return roleId != null && _roles.Contains(roleId) ;
		}

		/// <summary>
		/// The first role of the given name (case-insensitive, as the security store compares names), or null.
		/// </summary>
		public SageRole FindRoleByRoleName(string roleName)
		{
			foreach (SageRole role in this)
			{
				if (string.Equals(role.RoleName, roleName, StringComparison.OrdinalIgnoreCase))
				{
					return role ;
				}
			}
			return null ;
		}

		public void Clear()
		{
			_roles.Clear() ;
		}

		public IEnumerator GetEnumerator()
		{
			return _roles.Values.GetEnumerator() ;
		}
	}
}
