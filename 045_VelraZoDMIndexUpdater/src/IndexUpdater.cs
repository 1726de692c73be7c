/*
 * Rebuilds document indexes by reading each document's current indexes, clearing them and setting
 * the same collection back. ReIndex first does every batch document, then steps one day at a time
 * from the start date to the end date, querying documents created that day. When a query fails
 * with the error code the code treats as too many hits, that day is split into hours, then
 * minutes, then seconds. Progress, messages and cancel go either through a progress dialog or the
 * console, chosen by _showUI. The setters must be called before ReIndex, and ReIndex ends by
 * polling the last document written until its indexes read back unchanged.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;

namespace VelraZo.DMIndexUpdater
{
	using VelraZo.DMIndexUpdater.Resources;

	public class IndexUpdater : IDisposable
	{
		/// <summary>
		/// Matches the native console control callback: it receives the signal number, and
		/// returning true marks the signal as handled.
		/// </summary>
		delegate bool ConsoleCancelEventHandler(int sig);

		CypressDvaAdapterDocuments _dva;
		ConfigurationMediatorLight _configMed;
		SimpleProgressDialog _progressDlg = null;
		bool _allowCancel;
		DateTime _startDate;
		DateTime _endDate;
		bool _showUI;

		double _progressPercentComplete;

		DMIndexesCollection _idxsLastSet;
		CypressDocId _docIdLastSet;
		int _progressMax;
		/// <summary>
		/// Written by OnConsoleCancel on the thread the OS uses for console signals and read by
		/// CheckForCancel on the working thread; volatile keeps those reads current.
		/// </summary>
		private static volatile bool _consoleCancelled = false;
		private static volatile bool _waitingForResponse = false;
		StringCollection _docTypesToReIndex = null;

		/// <summary>
		/// Kept in a static field so the delegate handed to native code stays reachable while it is
		/// registered.
		/// </summary>
		private static ConsoleCancelEventHandler _consoleCancelHandler = new
			ConsoleCancelEventHandler(OnConsoleCancel);

		[DllImport("kernel32.dll")]
		static extern bool SetConsoleCtrlHandler(ConsoleCancelEventHandler HandlerRoutine, bool Add);

		private IndexUpdater()
		{
		}

		public IndexUpdater(CypressDvaAdapterDocuments dva, ConfigurationMediatorLight configMed, 
			bool allowCancel)
		{
			_dva = dva;
			_configMed = configMed;
			_allowCancel = allowCancel;			
			//Set start and end dates; changed by UI if necessary.
			_startDate = new DateTime(2000, 1, 1, 1, 1, 1);
			_endDate = new DateTime(DateTime.Now.Ticks);

			//UI is default.
			_showUI = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_progressDlg != null)
				{
					_progressDlg.Dispose();
					_progressDlg = null;
				}
			}
		}

		public void ReIndex()
		{
			//Reset these to make very sure they don't get mixed in with other updates.
			_idxsLastSet = null;

			_progressPercentComplete = 0.0;
			DateTime dtLoop = _startDate;

			//Each day is a step in the progress bar, plus one step per batch
			TimeSpan spans = new TimeSpan(_endDate.Ticks - dtLoop.Ticks);
			int dayspans = spans.Days;
			_progressMax = dayspans + _dva.GetBatchCount();

			if (_showUI)
			{
				_progressDlg = new SimpleProgressDialog(_allowCancel);
				_progressDlg.Show();
				_progressDlg.ProgressMaximum = _progressMax;
			}
			else //This allows us to recognize a ctrl-c command-line cancel.
			{
				SetConsoleCtrlHandler(_consoleCancelHandler, true);
			}

			// Batches are handled before the try, so a COMException from them skips the max-hits
			// message below.
			ReIndexAllBatches();

			try
			{
				while (dtLoop.Date <= _endDate.Date)
				{
					string qryExpr = string.Format(CultureInfo.InvariantCulture,
						"[Document Creation Time] = tstamp({0}, {1}, {2})", dtLoop.Year, dtLoop.Month, dtLoop.Day);

					UpdateProgress(string.Format(CultureInfo.CurrentCulture, DMIndexUpdater.msgUpdatingIdxsOnBatch));
					//On a COMException for too many hits we'll requery by the hour.
					try
					{
						// On the too-many-hits code the same day is redone hour by hour; the day
						// still advances the meter by exactly one step afterwards.
						FindDocumentsAndResetIndexes(qryExpr);
					}
					catch (COMException comExc)
					{
						//Too many hits.  Introduce the liniment.
						if (comExc.ErrorCode == -520083185)
						{
							// Any other COM error code is rethrown.
							ProcessDocumentsHourly(dtLoop);
						}
						else
							throw;
					}

					//We know times below our resolution won't work, so jump
					dtLoop = dtLoop.AddDays(1);
					// Also checks for cancel, so a WaitProgressException can leave ReIndex from
					// here uncaught.
					IncrementProgressMeter(1);
				}

				WaitForAsynchIndexingToComplete();

				if (_showUI && _allowCancel)
					DisplayMessage(_showUI, null, DMIndexUpdater.msgDvUpdateComplete, DMIndexUpdater.msgAppTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (COMException maxHitsExc)
			{
				// The hour and minute levels catch this code, but the seconds level does not, so
				// it arrives here only if a single second still has too many hits. Any COM error
				// is rethrown after the optional message.
				if (maxHitsExc.ErrorCode == -520083185)
				{
					string errMsg = string.Format(CultureInfo.CurrentCulture, DMIndexUpdater.msgMaxHitsError,
						maxHitsExc.Message);
					DisplayMessage(_showUI, null, errMsg, DMIndexUpdater.msgAppTitle,
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				throw;
			}
		}

		public static void DisplayMessage(bool showUI, Control thisControl,
			string msgText, string title, MessageBoxButtons msgButtons, MessageBoxIcon msgIcon)
		{
			if (showUI)
			{
				UIHelpers.DMMessageBox(thisControl, msgText, title, msgButtons, msgIcon);
			}
			else //command-line / console
			{
				Console.WriteLine(msgText);
			}
		}

		//
		//Properties (work as set-only, otherwise)
		//
		public DateTime StartDate
		{
			set
			{
				_startDate = value;
			}
		}

		public DateTime EndDate
		{
			set
			{
				_endDate = value;
			}
		}

		public bool ShowUI
		{
			set
			{
				_showUI = value;
			}
		}

		public StringCollection DocTypesToReIndex
		{
			set
			{
				_docTypesToReIndex = value;
			}
		}

		/// <summary>
		/// Blocks for one key: only Y sets the cancel flag, any other key clears it. Returning true
		/// keeps the default Ctrl+C handling from ending the process.
		/// </summary>
		private static bool OnConsoleCancel(int sig)
		{
			_waitingForResponse = true; //This allows us to avoid insanity at the start and end of the process
			Console.WriteLine("");
			Console.WriteLine(DMIndexUpdater.msgConfirmCancelConsole);
			_consoleCancelled = (Console.ReadKey(true).Key == ConsoleKey.Y);
			_waitingForResponse = false;//This allows us to avoid insanity at the start and end of the process
			return true; //We've handled is already...
		}

		private void WaitForAsynchIndexingToComplete()
		{
			try
			{
				//Hourglass
				if (_showUI)
					Cursor.Current = Cursors.WaitCursor;

				// Both fields are set only in ResetIndexes when a document had indexes, so if
				// nothing was rewritten there is nothing to wait for.
				if ((_docIdLastSet != null) && (_idxsLastSet != null))
				{
					UpdateProgress(string.Format(CultureInfo.CurrentCulture, DMIndexUpdater.msgWaitingForIndexing));
					Application.DoEvents();
					bool assignmentsEqual = false;

					// Rereads the last document's indexes every 3000 ms until they equal the
					// collection that was set, with no limit on attempts.
					do
					{
						DMIndexesCollection idxs = _dva.GetIndexes(_docIdLastSet);

						assignmentsEqual = idxs.IndexesAreEqual(_idxsLastSet);

						if (!assignmentsEqual)
							System.Threading.Thread.Sleep(3000); //miliseconds
					} while (!assignmentsEqual);
				}
			}
			finally
			{
				if (_showUI)
					Cursor.Current = Cursors.Default;
			}
		}

		private void IncrementProgressMeter(int increment)
		{
			// Checking for cancel before counting means every meter step is also a cancel point.
			CheckForCancel();

			if (_showUI)
			{
				_progressDlg.IncrementCounter(increment);
			}
			else
			{
				_progressPercentComplete += Convert.ToDouble(increment);

				// Example: 5 steps of 20 gives 25.00, printed with the F format's two decimals.
				double pctComplete = 
					_progressPercentComplete / Convert.ToDouble(_progressMax) *100.0;

				if (pctComplete > 100.0)
					pctComplete = 100.0;

				string msg = string.Format("{0:F}% complete...", pctComplete);

				Console.WriteLine(msg);
			}
		}

		private void UpdateProgress(string progressMsg)
		{
			if (_showUI)
				_progressDlg.ProgressText = progressMsg;
			else
				Console.WriteLine(progressMsg);
		}

		private void ReIndexAllBatches()
		{
			DMQueryResultsCollection rsltColl = _dva.DoQuery(DMXmlQueryExprHelper.AllDocs(),
				CypressDocType.Batch, _configMed.IndexList);

			ResetIndexes(rsltColl);
		}

		private void CheckForCancel()
		{
			//In command-line mode we ignore all work until the user has answered the cancel prompt.
			if (!_showUI)
				while (_waitingForResponse)
					System.Threading.Thread.Sleep(100);

			if ((_showUI && _progressDlg.Cancelled) ||
				(!_showUI && _consoleCancelled))
				throw new WaitProgressException();
		}

		private void ResetIndexes(DMQueryResultsCollection qryResults)
		{
			int n = 0;
			// Batch documents advance the meter one step each, matching the batch count added to
			// _progressMax; other documents only update the text.
			foreach (CypressDocId docId in qryResults)
			{
				CheckForCancel();

				if (docId.Type == CypressDocType.Batch)
				{
					IncrementProgressMeter(1);

					UpdateProgress(string.Format(CultureInfo.CurrentCulture, DMIndexUpdater.msgUpdatingDvDocsOn, 
						++n, qryResults.Count, docId.Id.ToString(CultureInfo.InvariantCulture)));
				}
				else
				{
					UpdateProgress(string.Format(CultureInfo.CurrentCulture, DMIndexUpdater.msgUpdatingIdxsOnDoc, 
						++n, qryResults.Count, docId.Id.ToString(CultureInfo.InvariantCulture)));
				}

				DMIndexesCollection idxs = _dva.GetIndexes(docId);

				if (idxs != null && idxs.Count > 0)
				{
					//Trying to make sure the clear and set are back to back in case the messages
					//	get processed in the middle.
					_dva.ClearAllIndexes(docId, idxs);
					// Recorded between clear and set so WaitForAsynchIndexingToComplete can
					// compare against the last collection written.
					_docIdLastSet = docId;
					_idxsLastSet = idxs;
					_dva.SetIndexes(docId, idxs);
				}
			}
		}
		
		private void FindDocumentsAndResetIndexes(string qryExpr)
		{
			CheckForCancel();
			
			// Example: types A and B turn the query into "expr AND (([CP_DM_TYPE] = "A") OR
			// ([CP_DM_TYPE] = "B"))"; type names are inserted as given.
			if (_docTypesToReIndex != null && _docTypesToReIndex.Count > 0)
			{
				StringBuilder sb = new StringBuilder();

				foreach (string docType in _docTypesToReIndex)
				{
					string intervening = (sb.Length == 0) ? "" : " OR ";
					
					sb.AppendFormat(CultureInfo.InvariantCulture,
						"{0}([CP_DM_TYPE] = \"{1}\")", intervening, docType);
				}

				qryExpr = string.Format(CultureInfo.InvariantCulture,
					"{0} AND ({1})", qryExpr, sb.ToString());
			}

			{
				DMQueryResultsCollection rsltColl = _dva.DoQueryDV(qryExpr);

				ResetIndexes(rsltColl);
			}
		}

		/// <summary>
		/// Lowest level of the split; it catches nothing, so a too-many-hits error here goes
		/// straight up to ReIndex. The loop runs 60 times, ending when AddSeconds rolls into the
		/// next minute.
		/// </summary>
		private void ProcessDocumentsBySecond(DateTime dtMinute)
		{
			DateTime dtLoop = new DateTime(dtMinute.Year, dtMinute.Month, dtMinute.Day,
				dtMinute.Hour, dtMinute.Minute, 0);

			while (dtLoop.Minute == dtMinute.Minute && dtLoop.Second < 60)
			{
				string qryExpr = string.Format(CultureInfo.InvariantCulture,
					"[Document Creation Time] = tstamp({0}, {1}, {2}, {3}, {4}, {5})",
					dtLoop.Year, dtLoop.Month, dtLoop.Day, dtLoop.Hour, dtLoop.Minute, dtLoop.Second);

				FindDocumentsAndResetIndexes(qryExpr);

				dtLoop = dtLoop.AddSeconds(1);
			}
		}

		/// <summary>
		/// Runs from minute 0 of the given hour, 60 queries, falling back to
		/// ProcessDocumentsBySecond for any minute that returns too many hits.
		/// </summary>
		private void ProcessDocumentsByMinute(DateTime dtHourly)
		{
			DateTime dtLoop = new DateTime(dtHourly.Year, dtHourly.Month, dtHourly.Day,
				dtHourly.Hour, 0, 0);

			while (dtLoop.Hour == dtHourly.Hour && dtLoop.Minute < 60)
			{
				string qryExpr = string.Format(CultureInfo.InvariantCulture,
					"[Document Creation Time] = tstamp({0}, {1}, {2}, {3}, {4})",
					dtLoop.Year, dtLoop.Month, dtLoop.Day,	dtLoop.Hour, dtLoop.Minute);
				
				try
				{
					FindDocumentsAndResetIndexes(qryExpr);
				}
				catch (COMException comExc)
				{
					//Too many hits.  Introduce the liniment.
					if (comExc.ErrorCode == -520083185)
					{
						ProcessDocumentsBySecond(dtLoop);
					}
					else
						throw;
				}

				dtLoop = dtLoop.AddMinutes(1);
			}
		}

		/// <summary>
		/// Starts at midnight of the given day and runs 24 hourly queries; adding an hour at 23:00
		/// changes the day and ends the loop. None of these split levels moves the meter, but each
		/// query checks for cancel.
		/// </summary>
		private void ProcessDocumentsHourly(DateTime dtDaily)
		{
			DateTime dtLoop = new DateTime(dtDaily.Year, dtDaily.Month, dtDaily.Day);

			while (dtLoop.Day == dtDaily.Day && dtLoop.Hour < 24)
			{
				string qryExpr = string.Format(CultureInfo.InvariantCulture,
					"[Document Creation Time] = tstamp({0}, {1}, {2}, {3})",
					dtLoop.Year, dtLoop.Month, dtLoop.Day,	dtLoop.Hour);
				
				try
				{
					FindDocumentsAndResetIndexes(qryExpr);
				}
				catch (COMException comExc)
				{
					//Too many hits.  Introduce the liniment.
					if (comExc.ErrorCode == -520083185)
					{
						ProcessDocumentsByMinute(dtLoop);
					}
					else
						throw;
				}
				dtLoop = dtLoop.AddHours(1);
			}
		}
	}

}
