namespace Sage.ApplicationServices.UI
{
    /// <summary>The dialog texts, read from Strings.resx.</summary>
    internal static class Strings
    {
        private static readonly System.Resources.ResourceManager _resourceManager =
            new System.Resources.ResourceManager("Sage.ApplicationServices.UI.Strings", typeof(Strings).Assembly);

        /// <summary>"Select a user from the {0} domain:"</summary>
        internal static string UsersList_SelectUser
        {
            get { return _resourceManager.GetString("UsersList_SelectUser", System.Globalization.CultureInfo.CurrentUICulture); }
        }
    }
}
