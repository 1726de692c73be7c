using System ;
using System.Collections ;
using System.Collections.Specialized ;

namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// Sage users keyed by SageUserId, in the order added; enumerates the SageUser objects.
	/// </summary>
	public class SageUserCollection : IEnumerable
	{
		private readonly OrderedDictionary _users = new OrderedDictionary() ;

		public int Count
		{
			get { return _users.Count ; }
		}

		/// <summary>
		/// The user with the given id, or null.
		/// </summary>
		public SageUser this[string sageUserId]
		{
			get { return (sageUserId == null) ? null : _users[sageUserId] as SageUser ; }
		}

		/// <summary>
		/// Adds the user under the key; a key already present throws ArgumentException.
		/// </summary>
		public void Add(string key, SageUser user)
		{
			_users.Add(key, user) ;
		}

		public bool Contains(string sageUserId)
		{
			return sageUserId != null && _users.Contains(sageUserId) ;
		}

		/// <summary>
		/// True if a member has the given Windows domain and logon (case-insensitive).
		/// </summary>
		public bool Contains(string domain, string logonId)
		{
			string fullName = VelraZo.DMCommon.DMSecurityHelper.GetFullNameForDomainAndLogon(domain, logonId) ;
			foreach (SageUser user in this)
			{
				if (string.Equals(user.FullName, fullName, StringComparison.OrdinalIgnoreCase))
				{
					return true ;
				}
			}
			return false ;
		}

		public void Clear()
		{
			_users.Clear() ;
		}

		/// <summary>
		/// The Sage user names, in collection order.
		/// </summary>
		public StringCollection GetSageUserNameList()
		{
			StringCollection names = new StringCollection() ;
			foreach (SageUser user in this)
			{
				names.Add(user.SageUserName) ;
			}
			return names ;
		}

		/// <summary>
		/// The id of the user with the given Sage user name (case-insensitive), or null.
		/// </summary>
		public string GetSageUserIdForSageUserName(string sageUserName)
		{
			foreach (SageUser user in this)
			{
				if (string.Equals(user.SageUserName, sageUserName, StringComparison.OrdinalIgnoreCase))
				{
					return user.SageUserId ;
				}
			}
			return null ;
		}

		public IEnumerator GetEnumerator()
		{
			return _users.Values.GetEnumerator() ;
		}
	}
}
