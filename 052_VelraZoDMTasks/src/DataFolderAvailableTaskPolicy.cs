using System;
using System.Diagnostics;
using Sage.Data.CRE;


namespace VelraZo.DMTasks
{
	/// ------------------------------------------------------------
	/// <summary>
	/// Task Policy that determines if there is an accounting folder available.
	/// </summary>
	public class DataFolderAvailableTaskPolicy : DMBasePolicy
	{
        /// ------------------------------------------------------------
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// ------------------------------------------------------------
		public DataFolderAvailableTaskPolicy()
		{   }

		#region Method Overrides
		/// ------------------------------------------------------------
		/// <summary>
		/// Determines if the task can be shown
		/// </summary>
		/// <returns>True if a folder is selected.</returns>
		/// ------------------------------------------------------------
		protected override bool PolicyValue()
		{
			bool dataCenterAvailable = false;
			try
			{
				// If the result is missing or of another type, "as" yields null, and that counts
				// as no data folder.
				AccountingConnectionInfo info = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
				dataCenterAvailable = (info != null);
			}
			catch (ApplicationException except)
			{
				Trace.WriteLine(except.Message);
			}

			return dataCenterAvailable;
		}

		public override string GetPolicyDescription(bool turnOn)
		{
			// A true turnOn returns the folder-selected text, and a false one returns the
			// no-folder text.
			if (turnOn)
				return (Resources.DMTasks.msgDataFolderSelected);
			else
				return Resources.DMTasks.msgNoDataFolderSelected;
		}
		#endregion
	}
}
