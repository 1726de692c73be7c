/*
 * Supplies the exception message texts by looking each one up, under the property's own name, in
 * the embedded resources through one shared ResourceManager.
 */
namespace VelraZo.CypressUIAdapters
{
	/// <summary>The messages of DMCypressAdapterException, one per control return code (Resources.resx).</summary>
	internal static class Resources
	{
		/// <summary>
		/// Created once for the type. The base name must match the embedded resource's name, or
		/// every lookup throws MissingManifestResourceException.
		/// </summary>
		static readonly global::System.Resources.ResourceManager resourceMan =
			new global::System.Resources.ResourceManager("VelraZo.CypressUIAdapters.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// Each access looks the text up again in the current UI culture, falling back to the
		/// neutral resources; a key absent from them gives null.
		/// </summary>
		internal static string msgCypressErrorAccessDeniedDbRecord { get { return resourceMan.GetString("msgCypressErrorAccessDeniedDbRecord"); } }
		internal static string msgCypressErrorDuringDbTran { get { return resourceMan.GetString("msgCypressErrorDuringDbTran"); } }
		internal static string msgCypressErrorInvalidImage { get { return resourceMan.GetString("msgCypressErrorInvalidImage"); } }
		internal static string msgCypressErrorInvalidParam { get { return resourceMan.GetString("msgCypressErrorInvalidParam"); } }
		internal static string msgCypressErrorInvalidReturnCode { get { return resourceMan.GetString("msgCypressErrorInvalidReturnCode"); } }
		internal static string msgCypressErrorMethodCanceled { get { return resourceMan.GetString("msgCypressErrorMethodCanceled"); } }
		internal static string msgCypressErrorMethodNotAllowed { get { return resourceMan.GetString("msgCypressErrorMethodNotAllowed"); } }
		internal static string msgCypressErrorRecordNotFound { get { return resourceMan.GetString("msgCypressErrorRecordNotFound"); } }
		internal static string msgCypressErrorStampNotFound { get { return resourceMan.GetString("msgCypressErrorStampNotFound"); } }
		internal static string msgCypressErrorVariantConversionFailed { get { return resourceMan.GetString("msgCypressErrorVariantConversionFailed"); } }
	}
}
