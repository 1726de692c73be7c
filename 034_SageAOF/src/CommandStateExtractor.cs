/*
 * Reads a command's state from messaging response XML. It returns an all-false state unless
 * exactly one success is present and its CommandState value deserializes.
 */
namespace Sage.AOF
{
	public sealed class CommandStateExtractor
	{
		private CommandStateExtractor() {}

        public static Sage.AOF.CommandState GetCommandState(string successId, string xml)
		{
			Sage.AOF.CommandState st = new Sage.AOF.CommandState();
            st.Enabled = false;
            st.Visible = false;
			st.Checked = false;

			Sage.Messaging.MessageResponseCollection responses = new Sage.Messaging.MessageResponseCollection(xml);

            // With zero successes or more than one, extraction is skipped and every flag stays
            // false.
            if (responses.SuccessCount == 1)
			{
				string commandStateString = responses.Successes.Find(successId).ReturnParams.Find("CommandState").Value;

                Sage.AOF.CommandState cs =
                    (Sage.AOF.CommandState)SettingsCoordinator.GenericDeserialize(commandStateString, typeof(Sage.AOF.CommandState));

				// A null result keeps the all-false fallback, so the method never returns null.
				if (cs != null)
				{
					st = cs;
				}
			}

			return st;
		}
	}
}
