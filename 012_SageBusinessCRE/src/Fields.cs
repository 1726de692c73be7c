namespace Sage.Business.CRE
{
	/// <summary>Column names of the format tables.</summary>
	internal static class Fields
	{
		internal const string Description = "Description";
		internal const string Default = "Default";
		internal const string FieldCode = "FieldCode";
		internal const string Section = "Section";
		internal const string Length = "Length";
	}

	/// <summary>Messages this assembly broadcasts.</summary>
	internal static class Messages
	{
		/// <summary>Posted on the "EVENT" board after custom lists or sections are saved.</summary>
		internal const string CustomDescriptionsChanged = "CustomDescriptions.Changed";
	}
}
