using System;

namespace Sage.AOF
{
	/// <summary>
	/// Marks a class as an agent factory.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Class)]
	public sealed class AgentFactoryAttribute : System.Attribute
	{
		/// <summary>
		/// A marker with no data; only its presence on a class carries meaning.
		/// </summary>
		public AgentFactoryAttribute()
		{
		}
	}
}
