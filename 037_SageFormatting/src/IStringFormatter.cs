namespace Sage.Formatting
{
	/// <summary>
	/// This interface can be used to replace custom tokens with custom descriptions.  It uses
	/// the language/locale ID passed in when this object is created.
	/// 
	/// The overall idea of this interface is that it can make the string format objects 
	/// easily move across different processes/boundaries. For example, if the string format 
	/// object is stored in an accounting dll and needs to implement this interface as well,
	/// then it could use any language that understands interfaces to implement this interface
	/// in a separate mechanism, eg. using the language-dependent cursor in Client.
	/// Then the string format object in the accounting dll could just use this instance of
	/// the Sage.Formatting.IStringFormatter interface to replace its tokens correctly.
	/// Because the implementation of this interface knows nothing about the Sage.Formatting
	/// namespace, anything could implement the Sage.Formatting.IStringFormatter interface
    /// and pass the Accounting.ReplaceCustomTokens method the implemented
	/// Sage.Formatting.IStringFormatter.  
	/// Accounting.ReplaceCustomTokens will call the implemented Sage.Formatting.IStringFormatter.ReplaceTokens
	/// method with the unformmatted string.
	/// 
	/// Typically, it will be created with the Cursor's LanguageCode (but that's not really necessary
	/// since the languageCode is passed in.)
	/// </summary>
    public interface IStringFormatter
	{
		/// <summary>
		/// Receives the raw text and returns it with tokens replaced;
		/// StringFormatHelper.ReplaceCustomTokens passes on any exception it throws.
		/// </summary>
		string ReplaceTokens(string sCustomToken);
	}
}
