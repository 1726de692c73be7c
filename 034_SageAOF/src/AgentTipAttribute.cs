using System;

namespace Sage.AOF
{
	/// <summary>
	/// Provides information about a single class that overrides the Agent class. Can be used
	/// to dynamically access information about classes.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Class)]
	public sealed class AgentTipAttribute : System.Attribute
	{
		public AgentTipAttribute(string tip)
		{
			this._tip = tip;
		}

		public string Tip 
		{
			get {return _tip;}
		}

		/// <summary>
		/// The constructor always replaces this empty default with the given tip.
		/// </summary>
		private string _tip = "";
	}
}
