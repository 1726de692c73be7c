using Sage.Network;
using System;
using System.Collections;

namespace Sage.ApplicationServices.UI
{
	internal class SpecifyServerNameFormData
	{

		//Default constructor to initialize label and window text values.
		public SpecifyServerNameFormData()
		{
			m_strWindowTitleText = "Specify A Server";
			m_strPromptText = "Server name:";
			m_strFormHelpFile = SpecifyServerNameWinForm.HELP_FILE_PATH;
			m_strFormHelpTopicPage = SpecifyServerNameWinForm.HELP_TOPIC_PAGE;
            // Null means no server name has been entered yet.
            m_strServerName = null;

            // Starts empty, so a form with no added checks applies none; AddServerValidation
            // appends to this list, and the order of adding is the order of the list.
            m_customValidateServer = new ArrayList();
		}

        //Property to get/set the server name
        public String ServerName
        {
			get { return m_strServerName; }
			set { m_strServerName = value; }
		}

		//Property to get/set the window title
		public String WindowTitleText
		{
			get { return m_strWindowTitleText; }
			set { m_strWindowTitleText = value; }
		}

		//Property to get/set the control prompt text message
		public String ControlPromptText
		{
			get { return m_strPromptText; }
			set { m_strPromptText = value; }
		}

        /// <summary>
        /// Null and duplicate validators are stored as given; nothing is checked or removed here.
        /// </summary>
        public void AddServerValidation(IServerValidation validator) {
            m_customValidateServer.Add(validator);
        }

        public ArrayList m_customValidateServer;

		//Property to get/set the help file path
		public String FormHelpFile
		{
			get { return m_strFormHelpFile; }
			set { m_strFormHelpFile = value; }
		}

		//Property to get/set the help topic page
		public String FormHelpTopicPage
		{
			get { return m_strFormHelpTopicPage; }
			set { m_strFormHelpTopicPage = value; }
		}

		private String m_strServerName;
		private String m_strWindowTitleText;
		/// <summary>
		/// The constructor assigns this same text again, so this initializer only matters if a
		/// later constructor skips that assignment.
		/// </summary>
		private String m_strPromptText = "Server name:";
		private String m_strFormHelpFile;
		private String m_strFormHelpTopicPage;
	}
}
