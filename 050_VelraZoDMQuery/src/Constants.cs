namespace VelraZo.DMQuery
{
    /// <summary>
    /// Exposes query messages to other components.
    /// </summary>
    public static class Constants
    {
        /// <summary>Gets the message for a closing parenthesis without an opening one.</summary>
        public static string MsgQueryUnmatchedClosingParen
        {
            get
            {
                // Exposed so that other components can compare against or show the same localized
                // text that Validate produces.
                return Resources.msgQueryUnmatchedClosingParen;
            }
        }

        /// <summary>Gets the message for an opening parenthesis without a closing one.</summary>
        public static string MsgQueryUnmatchedOpeningParen
        {
            get
            {
                return Resources.msgQueryUnmatchedOpeningParen;
            }
        }
    }
}
