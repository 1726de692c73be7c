using System;
using System.Globalization;
using System.Threading;
using VelraZo.DMCommon;
using Sage.Diagnostics;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
	/// <summary>
	/// A DM operator (user).
	/// </summary>
	public class DMOperator : IComparable
	{
		private string _logonId;
		private string _oldLogonId;
		private string _name;
		private string _oldName;
		private string _emailAddress;
		private string _domain;
		private string _oldDomain;

		private bool _isPrivileged;
		private bool _isPowerOp;
		private bool _isConfidentialOne;
		private bool _isConfidentialTwo;
		private string _finalOwnerInbox;
		private string _sageUserName;
		private string _sageUserId;
		
		/// <summary>
		/// The only constructor to be included in a pure DM environment.
		/// </summary>
		/// <param name="logonId">Unique user identifier.</param>
		public DMOperator(string logonId)
		{
			// Validation runs before Initialize, so an empty logon id throws before any field is
			// set.
			ArgumentValidator.ValidateNonEmptyString(logonId, "logonId", "DMOperator.Initialize");
			// No Sage user id is given here, so every operator built this way has an empty
			// SageUserId until it is set. Equals then compares them by their logon ids.
			Initialize(logonId, "", "", "");
		}

		/// <summary>
		/// A more constructor to be included in a Sage security environment.
		/// </summary>
		/// <param name="logonId">Unique user identifier.</param>
		/// <param name="domain">Sage domain Id.</param>
		/// <param name="sageUserId">Sage user Id.</param>
		/// <param name="sageUserName">Sage user name (derived from logonId.)</param>
		public DMOperator(string logonId, string domain, string sageUserId, string sageUserName)
		{
			ArgumentValidator.ValidateNonEmptyString(logonId, "logonId", "DMOperator.Initialize");
			ArgumentValidator.ValidateNonEmptyString(domain, "domain", "DMOperator.Initialize");
			ArgumentValidator.ValidateNonEmptyString(sageUserId, "sageUserId", "DMOperator.Initialize");
			ArgumentValidator.ValidateNonEmptyString(sageUserName, "sageUserName", "DMOperator.Initialize");
			Initialize(logonId, domain, sageUserId, sageUserName);
		}

		public string LogonId
		{
			get
			{
				return _logonId;
			}
			set
			{
				_logonId = value;
			}
		}

		public string OldLogonId
		{
			get
			{
				return _oldLogonId;
			}
			set
			{
				_oldLogonId = value;
			}
		}

		public string OldDomain
		{
			get
			{
				return _oldDomain;
			}
			set
			{
				_oldDomain = value;
			}
		}

		public string SageUserName
		{
			get
			{
				return _sageUserName;
			}
			set
			{
				_sageUserName = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				ArgumentValidator.ValidateNonNullReference(value, "value", "DMOperator.set_Name");
				// Null is rejected and the value is trimmed. Initialize bypasses this and stores
				// empty strings directly.
				_name = value.Trim();
			}
		}

		public string OldName
		{
			get
			{
				return _oldName;
			}
			set
			{
				ArgumentValidator.ValidateNonNullReference(value, "value", "DMOperator.set_OldName");
				_oldName = value.Trim();
			}
		}

		public string Domain
		{
			get
			{
				return _domain;
			}
			set
			{
				_domain = value;
			}
		}

		public bool IsPrivileged
		{
			get
			{
				return _isPrivileged;
			}
			set
			{
				_isPrivileged = value;
			}
		}

		public bool IsPowerOp
		{
			get
			{
				return _isPowerOp;
			}
			set
			{
				_isPowerOp = value;
			}
		}

		public bool IsConfidentialOne
		{
			get
			{
				return _isConfidentialOne;
			}
			set
			{
				_isConfidentialOne = value;
			}
		}

		public bool IsConfidentialTwo
		{
			get
			{
				return _isConfidentialTwo;
			}
			set
			{
				_isConfidentialTwo = value;
			}
		}

		public string FinalOwnerInbox
		{
			get
			{
				return _finalOwnerInbox;
			}
			set
			{
				_finalOwnerInbox = value;
			}
		}

		public string EmailAddress
		{
			get
			{
				return _emailAddress;
			}
			set
			{
				ArgumentValidator.ValidateNonNullReference(value, "value", "DMOperator.set_EmailAddress");
				_emailAddress = value.Trim();
			}
		}

		public string FullName
		{
			get
			{
				// Worked out on each read from the current Domain and LogonId.
				return DMSecurityHelper.GetFullNameForDomainAndLogon(this.Domain, this.LogonId);
			}
		}

		public string SageUserId
		{
			get
			{
				return _sageUserId;
			}
			set
			{
				_sageUserId = value;
			}
		}

		public string SageSecurityFullName
		{
			get
			{
				return SageUser.GetSageSecurityFullNameFromId(_sageUserId);
			}
		}

		public bool ValidSageId
		{
			get
			{
				return SageUser.IsSageIdValid(_sageUserId);
			}
		}

		public bool OperatorIsEqual(DMOperator operComp)
		{
			ArgumentValidator.ValidateNonNullReference((object)operComp, "operComp", "DMOperator.OperatorIsEqual");
			// Identity is the Sage user id alone; logon id, name and domain are ignored.
			return SageUserId == operComp.SageUserId;
		}

		public override string ToString()
		{
			// Falls back to the Sage user name when no display name is set.
			if (!string.IsNullOrEmpty(_name))
				return _name;
			else
				return _sageUserName;
		}

		#region IComparable Members

		/// <summary>
		/// Performs a case-insensitive comparison of the logonid values.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			DMOperator arg = obj as DMOperator;
			if (arg == null)
			{
				// Null and non-operator arguments both throw.
				throw new ArgumentException(Resources.msgTypesComparedNotBothDMOperator);
			}

			// Ordering uses the logon id, ignoring case under the current thread culture, while
			// Equals uses SageUserId. A result of 0 therefore does not mean the two are equal.
			return String.Compare(LogonId, arg.LogonId, true, Thread.CurrentThread.CurrentCulture);
		}

		#endregion

		#region overrides

		/// <summary>
		/// Equality override to ensure content equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// If parameter is null return false:
			DMOperator o = obj as DMOperator;
			if (o == null)
				return false;

			if (string.IsNullOrEmpty(o.SageUserId) && string.IsNullOrEmpty(SageUserId))
				return string.Equals(o.LogonId, LogonId, StringComparison.OrdinalIgnoreCase);

			return (o.SageUserId == SageUserId);
		}

		/// <summary>
		/// Inequality override.
		/// </summary>
		/// <param name="oper1"></param>
		/// <param name="oper2"></param>
		/// <returns></returns>
		public static bool operator !=(DMOperator oper1, DMOperator oper2)
		{
			return !(oper1 == oper2);
		}

		/// <summary>
		/// Equality override.
		/// </summary>
		/// <param name="oper1"></param>
		/// <param name="oper2"></param>
		/// <returns></returns>
		public static bool operator ==(DMOperator oper1, DMOperator oper2)
		{
			// object.Equals deals with nulls and otherwise calls Equals. Comparing with == here
			// would recurse.
			return object.Equals(oper1, oper2);
		}

		/// <summary>
		/// Hashcode override.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			if (this.ValidSageId)
			{
				//Returns a 32-bit signed integer hash code based on the value of the individual components of the GUID
				Guid sid = new Guid(SageUserId);
				return sid.GetHashCode();
			}
			else if (string.IsNullOrEmpty(SageUserId))
			{
				// Null or empty ids hash on the logon id. Any other id that is not a valid Sage id
				// must parse as Int32, or the next branch throws FormatException.
				return LogonId == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(LogonId);
			}
			else
			{
				//Return 32 bit hash from a signed integer (which will have been passed in as int32 anyway) 
				return Convert.ToInt32(SageUserId, CultureInfo.InvariantCulture);
			}
		}

		#endregion

		//Private helpers

		private void Initialize(string logonId, string domain, string sageUserId, string sageUserName)
		{
			_logonId = logonId;
			_domain = domain;
			// The chained assignment sets all five fields to the empty string.
			_name = _emailAddress = _oldName = _oldLogonId = _oldDomain = "";
			_sageUserName = sageUserName;
			_sageUserId = sageUserId;
			_isPrivileged = _isConfidentialOne = _isConfidentialTwo = _isPowerOp = false;
		}
	}
}
