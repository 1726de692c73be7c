using System.Data;
using System.Globalization;
using Sage.AOF;
using Sage.Business.Security;
using Sage.Diagnostics;

namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// Static security cache for users, roles, etc
	/// </summary>
	public static class SageSecurityCache
	{
		/// <summary>
		/// Each field is null until first use; null is what triggers a reload, so Flush only needs
		/// to reset them.
		/// </summary>
		public static SageUserCollection _allUsersCache = null ;
		public static SageRoleCollection _allDisplayedNonSystemRolesCache = null ;
		public static SageRoleCollection _allRolesCache = null ;
		public static SageRoleCollection _allSecurableDmRoles = null ;
		/// <summary>
		/// Flush the entire security cache, will requery everything the next time a user asks for either user or roles.
		/// </summary>
		public static void Flush()
		{
			_allUsersCache = null ;
			_allDisplayedNonSystemRolesCache = null ;
			_allRolesCache = null ;
			_allSecurableDmRoles = null ;
		}
		/// <summary>
		/// Get all users from cache, will cache if not already cached.
		/// </summary>
		/// <returns></returns>
		public static SageUserCollection GetAllSageUsers()
		{
			return InternalGetAllSageUsers(false) ;
		}
		/// <summary>
		/// Get all users from cache forcing refresh if refresh = true.  Refresh forces cached users to be flushed in a thread safe manner,
		/// so any existing arrays pointing to user objects in the user cache are no longer valid, so use with caution!
		/// </summary>
		/// <param name="refresh"></param>
		/// <returns></returns>
		public static SageUserCollection GetAllSageUsers(bool refresh)
		{
			return InternalGetAllSageUsers(refresh) ;
		}
		/// <summary>
		/// Get all roles according to RoleCacheType.
		/// </summary>
		/// <param name="roleCacheType"></param>
		/// <returns></returns>
		public static SageRoleCollection GetSageRoles(RoleCacheType roleCacheType)
		{
			return InternalGetAllSageRoles(false, roleCacheType) ;
		}
		/// <summary>
		/// Get all roles according to RoleCacheType with optional refresh
		/// </summary>
		/// <param name="refresh"></param>
		/// <param name="roleCacheType"></param>
		/// <returns></returns>
		public static SageRoleCollection GetSageRoles(bool refresh, RoleCacheType roleCacheType)
		{
			return InternalGetAllSageRoles(refresh, roleCacheType) ;
		}
		/// <summary>
		/// Get the role object by roleId.
		/// </summary>
		/// <param name="roleId"></param>
		/// <returns></returns>
		public static SageRole GetSageRole(string roleId)
		{
			ArgumentValidator.ValidateNonEmptyString(roleId, "roleId",  nameof(SageSecurityCache) + ".GetSageRole") ;
			SageRoleCollection sageRoles = GetSageRoles(RoleCacheType.AllRoles) ;
			return sageRoles[roleId] ;
		}
		/// <summary>
		/// Get the user object by userId.
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public static SageUser GetSageUser(string userId)
		{
			ArgumentValidator.ValidateNonEmptyString(userId, "userId",  nameof(SageSecurityCache) + ".GetSageUser") ;
			SageUserCollection sageUsers = GetAllSageUsers() ;
			return sageUsers[userId] ;
		}
		/// <summary>
		/// Query the database and cache all sage users. (threadsafe). 
		/// </summary>
		/// <param name="refreshCache"></param>
		/// <returns></returns>
		private static SageUserCollection InternalGetAllSageUsers(bool refreshCache)
		{
			// The null check and assignment happen outside any lock, so two threads arriving
			// together can each create a collection and load it.
			if (_allUsersCache == null)
			{
				_allUsersCache = new SageUserCollection() ;
				refreshCache = true ;
			}
			if (refreshCache)
			{
				// The lock is taken on the collection object itself, so it only serializes reloads
				// that see the same instance.
				lock (_allUsersCache)
				{
					// Clear runs before the query, so readers holding this collection see it empty
					// or partly filled until the loop ends, and stay empty if the query throws.
					_allUsersCache.Clear() ; 
					Sage.Business.Security.UserServices userServices = new UserServices() ;
					userServices.SessionInfo = SecurityManager.GetSession() ;
					DataTable usersDt = UserServices.GetUsers(userServices.EntityService) ;
					foreach(DataRow linkRow in usersDt.Rows)
					{
						UserClass userClass = new UserClass();
						userClass.LoadValues(linkRow);
						SecurityManager.AddSageUserToCollection(userClass, _allUsersCache, true) ;
					}
				}
			}
			return _allUsersCache ;
		}
		/// <summary>
		/// Determine if the given role is a valid DM role. 
		/// 
		/// It:
		///   DOES NOT qualify if role.RoleName == DM Task Operators
		///   qualifies only if the "DM Operators" role exists and the role
		///   has a member with an associated linked windows account
		/// </summary>
		/// <param name="rs"></param>
		/// <param name="role"></param>
		/// <param name="session"></param>
		/// <param name="rurc"></param>
		/// <param name="bDMRoleExist"></param>
		/// <returns></returns>
		private static bool IsSecurableRole(RoleServices rs, RoleClass role, ISession session, RoleUserRelationClass rurc, bool bDMRoleExist)
		{
			// Matched by exact, case-sensitive name; this role is excluded even when it has linked
			// members.
			if(role.RoleName == "DM Task Operators")
			{
				return false;
			}
			// With no "DM Operators" role present, no role qualifies at all.
			if(bDMRoleExist)
			{
				DataTable membersDt = rs.GetUsersForRole(role.SecurityRoleId);
				UserServices userService = new UserServices() ;
				userService.SessionInfo = session ;
				UserDecoder userDecoder = new UserDecoder(rs.EntityService);
				foreach(DataRow memberRow in membersDt.Rows)
				{
					string userId = memberRow[rurc.ChildColumnName()].ToString() ;
					string userName = userDecoder.GetNameFromId(userId);
					userService.UserIdentifier     = userName ;
					// One member with a non-empty linked Windows account is enough; roles with no
					// members never qualify.
					if (userService.RetrieveCachedUser() && !string.IsNullOrEmpty(userService.CachedUserClass.CachedUserClass.LinkedWindowsUser))
					{
						return true;
					}
				}
			}				
			return false;
		}
		/// <summary>
		/// Add the passed roles into roleCache if it passes SecurableRole test.
		/// </summary>
		/// <param name="roleCacheType"></param>
		/// <param name="rolesCache"></param>
		private static void PopulateRoleCache(RoleCacheType roleCacheType, SageRoleCollection rolesCache)
		{
			// Populate the roleCache with roles.
			lock (rolesCache)
			{
				// The same collection is cleared and refilled in place, so callers already holding
				// it see the new contents.
				rolesCache.Clear() ;
				RoleServices rs = new RoleServices() ;
				ISession session = SecurityManager.GetSession() ;
				rs.SessionInfo = session ;
				RoleUserRelationClass rurc = new RoleUserRelationClass() ;
				UserServices userService = new UserServices() ;
				userService.SessionInfo = session ;
				DataTable linksDt = null;
				// Securable roles start from the displayed non-system list and are then filtered;
				// any other enum value leaves linksDt null and the loop throws.
				switch (roleCacheType)
				{
					case RoleCacheType.AllRoles:
						linksDt = rs.GetRoles() ;
						break ;
					case RoleCacheType.DisplayedNonSystemRoles:
					case RoleCacheType.SecurableDmRoles:
						linksDt = rs.GetDisplayedNonSystemRoles() ;
						break ;
				}
				rurc.SetEntityService(rs.EntityService) ;
				SecurityState ss = new SecurityState();
				// Looked up once per refresh rather than once per role.
				bool bDMRoleExists = ss.RoleExists("DM Operators");
				foreach(DataRow linkRow in linksDt.Rows)
				{
					RoleClass roleClass = new RoleClass() ;
					roleClass.LoadValues(linkRow) ;
					// Runs for every role, including ones the securable filter then skips.
					SecurityManager.LoadSageRoleInCacheAndThrowExceptionIfNotExistById(rs, roleClass.SecurityRoleId) ;
					if (roleCacheType != RoleCacheType.SecurableDmRoles || IsSecurableRole(rs, roleClass, session, rurc, bDMRoleExists))
					{
						SageRole role = new SageRole(roleClass.SecurityRoleId.ToString(CultureInfo.InvariantCulture), roleClass.RoleName) ;
						role.SystemRole = roleClass.SystemRole ;
						role.Description = roleClass.Description ;
						role.IsDisplayed = roleClass.Displayed ;
						// The role is added before its members are loaded, so it is visible in the
						// cache while still without members.
						rolesCache.Add(role.RoleId, role) ;
						SecurityManager.AddMembersToRole(rs, role, userService) ;
					}
				}
			}
		}
		/// <summary>
		/// Retrieve roles from database based upon cache type.
		/// </summary>
		/// <param name="refreshCache"></param>
		/// <param name="roleCacheType"></param>
		/// <returns></returns>
		private static SageRoleCollection InternalGetAllSageRoles(bool refreshCache, RoleCacheType roleCacheType)
		{
			// Only the cache for the requested type is created on first use; the other two stay
			// null until asked for.
			if (roleCacheType == RoleCacheType.DisplayedNonSystemRoles && _allDisplayedNonSystemRolesCache == null)
			{
				_allDisplayedNonSystemRolesCache = new SageRoleCollection() ;
				refreshCache = true ;
			}
			else if (roleCacheType == RoleCacheType.AllRoles && _allRolesCache == null)
			{
				_allRolesCache = new SageRoleCollection();
				refreshCache = true;
			}
			else if (roleCacheType == RoleCacheType.SecurableDmRoles && _allSecurableDmRoles == null)
			{
				_allSecurableDmRoles = new SageRoleCollection();
				refreshCache = true;
			}
			if (refreshCache)
			{
				switch (roleCacheType)
				{
					case RoleCacheType.AllRoles:
						PopulateRoleCache(roleCacheType, _allRolesCache) ;
						break ;
					case RoleCacheType.DisplayedNonSystemRoles:
						PopulateRoleCache(roleCacheType, _allDisplayedNonSystemRolesCache) ;
						break ;
					case RoleCacheType.SecurableDmRoles:
						PopulateRoleCache(roleCacheType, _allSecurableDmRoles);
						break;
				}
			}
			switch (roleCacheType)
			{
				case RoleCacheType.AllRoles:
					return _allRolesCache ;
				case RoleCacheType.DisplayedNonSystemRoles:
					return _allDisplayedNonSystemRolesCache;
				case RoleCacheType.SecurableDmRoles:
					return _allSecurableDmRoles;
			}

			// Reached only for a value outside the three known types.
			return _allSecurableDmRoles;
		}
	}
}
