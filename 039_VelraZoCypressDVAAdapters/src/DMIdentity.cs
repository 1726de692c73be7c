using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters 
{
	/// <summary>
	/// One logon and domain pair of an operator, with a flag that marks it for deletion.
	/// </summary>
	public class DMIdentity {
		#region members
		string _logonId;
		string _domain;
		bool _delete;
		#endregion members

		#region constructors
		/// <summary>
		/// Private, so every instance has to be built with all three values.
		/// </summary>
		private DMIdentity() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DMIdentity"/> class.
		/// </summary>
		/// <param name="logonId">The logon id.</param>
		/// <param name="domain">The domain.</param>
		/// <param name="deleteOperator">if set to <c>true</c> [delete operator].</param>
		public DMIdentity(string logonId, string domain, bool deleteOperator) {
			_logonId = logonId;
			_domain = domain;
			_delete = deleteOperator;
		} 
		#endregion constructors

		#region properties
		/// <summary>
		/// Gets or sets the logon id.
		/// </summary>
		/// <value>The logon id.</value>
		public string LogonId {
			get { return _logonId; }
			set { _logonId = value; }
		}

		/// <summary>
		/// Gets or sets the domain.
		/// </summary>
		/// <value>The domain.</value>
		public string Domain {
			get { return _domain; }
			set { _domain = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [delete].
		/// </summary>
		/// <value><c>true</c> if [delete]; otherwise, <c>false</c>.</value>
		public bool Delete {
			get { return _delete; }
			set { _delete = value; }
		}

		/// <summary>
		/// Gets the full name.
		/// </summary>
		/// <value>The full name.</value>
		public string FullName {
			// Computed from the current Domain and LogonId on every read, so it reflects later
			// changes to either.
			get { return DMSecurityHelper.GetFullNameForDomainAndLogon(Domain, LogonId); }
		} 
		#endregion properties
	}
}
