namespace Sage.Business.CRE
{
	/// <summary>
	/// Summary description for FormatterBase.
	/// </summary>
	internal abstract class FormatterBase
	{
		protected FormatterBase()
		{
		}

		/// <summary>
		/// Lets callers skip Format for values it should not touch.
		/// </summary>
		internal abstract bool ShouldFormat(object o);

		internal abstract object Format(object o);
	}
}
