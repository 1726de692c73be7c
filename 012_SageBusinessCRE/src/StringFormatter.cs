/*
 * Routes FormatterBase's object-based checks and formatting to string overloads that subclasses
 * implement; any non-string argument reaches them as null.
 */
namespace Sage.Business.CRE
{
	/// <summary>
	/// Summary description for StringFormatter.
	/// </summary>
	internal abstract class StringFormatter : FormatterBase
	{
		protected StringFormatter()
		{
		}

		internal override bool ShouldFormat(object o)
		{
			return ShouldFormat(o as string);
		}

		/// <summary>
		/// Implementations must accept a null argument.
		/// </summary>
		internal abstract bool ShouldFormat(string s);

		internal override object Format(object o)
		{
			return Format(o as string);
		}

		internal abstract string Format(string s);
	}
}
