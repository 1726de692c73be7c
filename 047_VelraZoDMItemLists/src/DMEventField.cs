namespace VelraZo.DMItemLists
{
	/// <summary>
	/// This class defines an event field to log via the
	/// <see cref="DMLog"/> class.
	/// </summary>
	public class DMEventField
	{
		#region Private data members...
		/// <summary>
		/// Name of field.
		/// </summary>
		private string _name;

		/// <summary>
		/// Value of field.
		/// </summary>
		private string _val;

		#endregion

		#region Constructors...
		/// <summary>
		/// Empty constructor that simply initializes the 
		/// data members to empty strings.
		/// </summary>
		public DMEventField()
		{
			// Both fields start as empty strings rather than null, so a default-constructed field
			// serializes without a null check.
			_name = string.Empty;
			_val = string.Empty;
		}

		/// <summary>
		/// Constructor which initializes an Event Field.
		/// </summary>
		/// <param name="name">
		/// Name of field.
		/// </param>
		/// <param name="val">
		/// Value of field.
		/// </param>
		public DMEventField(string name, string val)
		{
			// Neither argument is checked, so a field built here may carry a null name or value.
			_name = name;
			_val = val;
		}
		#endregion

		#region Public properties...
		/// <summary>
		/// Name of field.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Value of field.
		/// </summary>
		public string Value
		{
			get { return _val; }
			set { _val = value; }
		}
		#endregion
	}
}
