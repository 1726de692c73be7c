/*
 * Command-line re-indexing tool. ParseCommandLine runs first and turns the switches into a set of
 * Action flags, filling the static fields that Main and ApplyCommandLineParamsToUpdater read
 * later. Main then checks that the Cypress Windows service is running and connects a resource
 * adapter and a document adapter. It raises the query hit limit and hands the date range and
 * document types to an IndexUpdater, which runs ReIndex. Cancellation and errors are reported
 * through IndexUpdater.DisplayMessage, which takes the silent-mode setting. If the document
 * adapter was created, the finally block resets the hit limit to 1000 and disconnects.
 */
namespace VelraZo.DMIndexUpdater {
    using System;
    using System.Collections.Specialized;
    using System.ServiceProcess;
    using System.Windows.Forms;

    using Cypress.DVA;

    using VelraZo.CypressDVAAdapters;
    using VelraZo.DMBusiness;
    using VelraZo.DMCommon;
    using VelraZo.DMIndexUpdater.Resources;

    /// <summary>
    /// Main program class
    /// </summary>
    internal sealed class Program {
        #region Member Variables

        /// <summary>
        /// Maximum number of hits for Dimensions DDQueryPlus query
        /// </summary>
        private static int _maxDvQueryHits = 500000;

        /// <summary>
        /// Array of documents types to re-index
        /// </summary>
        private static StringCollection _docTypesToReIndex = new StringCollection();

        /// <summary>
        /// Start date to start indexing from
        /// </summary>
        private static DateTime _startDate;

        /// <summary>
        /// End date to index up to
        /// </summary>
        private static DateTime _endDate;

        /// <summary>
        /// Whether to display GUI or run silently
        /// </summary>
        private static bool _showUI = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Private constructor (to prevent public initialization of this class).
        /// </summary>
        private Program() {}
        #endregion

        #region Private methods

        /// <summary>
        /// The main entry point for the index updater application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // docAdapter stays null until the service check passes, so the finally block can skip
            // cleanup when the program exits earlier.
            CypressDvaAdapterDocuments docAdapter = null;
            CypressDvaAdapterResources resAdapter = new CypressDvaAdapterResources();

            try
            {
                // A help switch prints usage to the console during parsing, and the program then
                // returns without connecting. A malformed switch throws ArgumentException, which
                // the generic catch reports. _showUI there reflects only the -s switches seen
                // before the throw.
                Action action = ParseCommandLine();
                if (((action & Action.Help) != 0) || ((action & Action.HelpVerbose) != 0))
                {
                    return;
                }

                // make sure that RTS is running before continuing
                if (!IsCypressServiceRunning())
                {
                    IndexUpdater.DisplayMessage(_showUI, null, "Please make sure the Cypress Service is running before launching this application.", 
                        DMIndexUpdater.msgAppTitle, MessageBoxButtons.OK, 
                        MessageBoxIcon.Exclamation);
                    return;
                }

                docAdapter = new CypressDvaAdapterDocuments();
                // The resource adapter is connected and its hit limit raised before the document
                // adapter connects. The limit is 500000 unless -m replaced it.
                resAdapter.Connect("DocuVault", "127.0.0.1");
                CypressDvaAdapterResources.ChangeMaxDVHits(_maxDvQueryHits, resAdapter);
                // The indexing mode is set before Connect on the document adapter.
                docAdapter.PageIndexingMode = PageIndexingMode.prmINDEX_TEXT_BATCH;
                docAdapter.Connect("DocuVault", "127.0.0.1");

                ConfigurationMediatorLight config = ConfigurationMediatorLight.Instance();
                // The using block disposes the updater even when ReIndex throws, before the catch
                // blocks run.
                using (IndexUpdater updater = new IndexUpdater(docAdapter, config, true))
                {
                    ApplyCommandLineParamsToUpdater(action, updater);
                    updater.ReIndex();
                }
            }
            catch (WaitProgressException)
            {
                // A WaitProgressException is reported as a cancellation with an information icon,
                // not as an error.
                IndexUpdater.DisplayMessage(_showUI, null, DMIndexUpdater.msgUpdateCanceled, 
                    DMIndexUpdater.msgAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Any other exception, including the ArgumentException and FormatException thrown
                // while parsing the command line, ends up here. Its message is formatted with the
                // current thread's culture.
                IndexUpdater.DisplayMessage(_showUI, null, 
                    String.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMIndexUpdater.msgGenericError, ex.Message), 
                    DMIndexUpdater.msgAppTitle, MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
            finally
            {
                if(docAdapter != null)
                {
                    // This resets the limit on the resource adapter, but only when execution got
                    // past the service check.
                    CypressDvaAdapterResources.ChangeMaxDVHits(1000, resAdapter);
                    docAdapter.Disconnect();
                }
            }
        }

        /// <summary>
        /// Applies command line params to updater object
        /// </summary>
        /// <param name="action">Action user wants to perform</param>
        /// <param name="updater">Updater object</param>
        private static void ApplyCommandLineParamsToUpdater(Action action, IndexUpdater updater)
        {
            // set up the date range to re-index
            if (((action & Action.Today) != 0))
            {
                // re-indexing docs created in the last 24 hours is equal to today
                DateTime yesterday = DateTime.Now.Subtract(new TimeSpan(24, 0, 0));
                // Today takes precedence in this else-if chain, and ParseCommandLine already
                // rejects Today combined with a range. Running at 10:00 gives a start of 10:00 the
                // previous day, and EndDate is left unset.
                updater.StartDate = yesterday;
            }
            else if (((action & Action.DateRangeStartOnly) != 0))
            {
                // just set start date
                updater.StartDate = _startDate;
            }
            else if (((action & Action.DateRangeStartAndEnd) != 0))
            {
                // set start and end date
                updater.StartDate = _startDate;
                // Repeated -dr switches can set both range flags. In that case the StartOnly
                // branch above wins and EndDate is not applied.
                updater.EndDate = _endDate;
            }

            // document types to re-index
            if (((action & Action.DocType) != 0))
            {
                // Passes the collection built by every -dt switch seen during parsing.
                updater.DocTypesToReIndex = _docTypesToReIndex;
            }

            // silent mode
            updater.ShowUI = _showUI;
        }

        /// <summary>
        /// Parses command line
        /// </summary>
        /// <returns><see cref="Action"/></returns>
        private static Action ParseCommandLine()
        {
            // Each recognised switch ORs in its own bit, so a single run can carry several
            // actions.
            Action action = Action.None;
            // GetCommandLineArgs includes the program itself as the first element. Arguments that
            // match no case below are skipped silently.
            string[] cmdLineParams = Environment.GetCommandLineArgs();
            int maxLen = cmdLineParams.GetLength(0);
            for (int i = 0; i < maxLen; i++)
            {
                string arg = cmdLineParams[i];

                // Only the bare program name, compared without regard to case, is skipped here. A
                // full path falls through the switch harmlessly.
                if (String.Compare(arg, "DMIndexUpdater", true) == 0 || String.Compare(arg, "DMIndexUpdater.exe", true) == 0)
                {
                    continue;
                }

                // The switch compares case-sensitively, so each accepted spelling is listed. A
                // form like "-Dr" is ignored.
                switch (arg)
                {
                    case "-??":
                    case "-vh":
                    case "-VH":
                    case "/??":
                    case "/vh":
                    case "/VH":
                        // Help is printed as soon as the switch is seen, but parsing continues. A
                        // later invalid switch can still throw.
                        action |= Action.HelpVerbose;
                        DisplayVerboseHelp();
                        break;

                    case "-?":
                    case "-h":
                    case "-H":
                    case "/?":
                    case "/h":
                    case "/H":
                        action |= Action.Help;
                        DisplayShortHelp();
                        break;
                    case "-s":
                    case "-S":
                    case "/s":
                    case "/S":
                        action |= Action.Silent;
                        _showUI = false;
                        break;

                    case "-t":
                    case "-T":
                    case "/t":
                    case "/T":
                        action |= Action.Today;
                        break;

                    case "-dr":
                    case "-DR":
                    case "/dr":
                    case "/DR":
                        // must specify at least a start date
                        bool exit = (++i) >= maxLen;
                        if (exit)
                        {
                            // Moving i forward consumes the next argument as the start date. If no
                            // argument remains, the command line is rejected.
                            throw new ArgumentException("Invalid command line - must specify a start date.");
                        }

                        string start = cmdLineParams[i];
                        // DateTime.Parse follows the current culture. A start value that is not a
                        // date throws FormatException, which Main's generic catch reports.
                        _startDate = DateTime.Parse(start);

                        // This second step forward looks for an optional end date.
                        if ((++i) >= maxLen)
                        {
                            // only specified a start date, no end date provided
                            action |= Action.DateRangeStartOnly;
                        }
                        else
                        {
                            // specified a start AND end date
                            string end = cmdLineParams[i];
                            try
                            {
                                _endDate = DateTime.Parse(end);
                            }
                            catch (FormatException)
                            {
                                // end date in command line didn't look like a date format
                                action |= Action.DateRangeStartOnly;
                                // If the next token is not a date, as in "-dr 3/1/2007 -s", i
                                // steps back so the for loop's increment revisits "-s" as a
                                // switch.
                                i--;
                                break;
                            }

                            // just to make sure...
                            if (_startDate >= _endDate)
                            {
                                // Equal dates are rejected too, so the range must have a positive
                                // length.
                                throw new ArgumentException("Invalid command line - start date must be before end date.");
                            }

                            action |= Action.DateRangeStartAndEnd;
                        }
                        break;

                    case "-dt":
                    case "-DT":
                    case "/dt":
                    case "/DT":
                        // The flag is set before the value is checked, but the throw below ends
                        // parsing anyway.
                        action |= Action.DocType;

                        // must specify type
                        if ((++i) >= maxLen)
                        {
                            throw new ArgumentException("Invalid command line - must specify a document type.");
                        }

                        string docType = cmdLineParams[i];

                        // get rid of any potential quotes for document types with spaces between them
                        docType = docType.Replace("\"", "");
                        // Repeated -dt switches accumulate, and duplicate names are not filtered.
                        _docTypesToReIndex.Add(docType);

                        break;
                    case "-m":
                    case "-M":
                    case "/m":
                    case "/M":
                        action |= Action.MaxHits;
                        if ((++i) >= maxLen)
                        {
                            throw new ArgumentException("Invalid command line - must specify a maximum document hits.");
                        }
                        string maxHits = cmdLineParams[i];
                        // Convert.ToInt32 throws FormatException on non-numeric text and
                        // OverflowException on values outside the Int32 range. Main's generic
                        // catch reports both.
                        _maxDvQueryHits = Convert.ToInt32(maxHits);
                        break;
                }
            }

            // some validation..
            if ((action & Action.Today) != 0)
            {
                // Today cannot be combined with either range form, whatever order the switches
                // came in.
                if ((((action & Action.DateRangeStartAndEnd) != 0)) || (((action & Action.DateRangeStartOnly) != 0)))
                {
                    throw new ArgumentException("Invalid command line - cannot specify today and a date range.");
                }
            }

            // Returns the accumulated flags. The start and end dates, document types, hit limit
            // and silent-mode setting are left in the static fields.
            return action;
        }

        /// <summary>
        /// Displays the verbose version of the command line help
        /// </summary>
        private static void DisplayVerboseHelp()
        {
            string verboseHelp = @"DMIndexUpdater usage:  DMIndexUpdater [args]

where args can be the following:
	
[-s | -S | /s | /S]
Run in silent mode (no UI).  Hit Ctrl-C to cancel re-indexing.

[-t | -T | /t | /T]
Re-index documents created today.

[-dr | -DR | /dr | /DR] [mm/dd//yyyy] [mm/dd/yyyy]
Re-index documents created within the specified date range.  If end date is omitted, current date is used.

[-dt | -DT | /dt | /DT] ""[document type]""
Re-index documents with the specified document type.  Option can be repeated.

[-m | -M | /m | /M] [new number for max. document hits]
Change the default maximum document hits to the specified value.

[-h | -H | /h | /H | -? | /?]
Command-line help.

[-vh | -VH | /vh | /VH | -?? | /??]
Verbose command-line help.  More options are displayed.
	
Examples:

DMIndexUpdater -s -t
Runs tool in silent mode and indexes only documents created today.

DMIndexUpdater -dr ""2/20/2007 12:00:00"" ""2/20/2007 13:00:00""
Runs tool with UI and indexes documents created March 20th 2007, between 12:00 PM and 1:00 PM.

DMIndexUpdater -s -dr 3/1/2007 3/15/2007
Runs tool in silent mode and indexes only documents created between March 1st 2007 and March 15th 2007.

DMIndexUpdater -s -dt ""AP Invoice"" -dt ""Invoice""
Runs tool in silent mode and indexes only documents of type AP Invoice and Invoice.

DMIndexUpdater -s -dr 3/1/2007 -dt ""AP Invoice""
Runs tool in silent mode and indexes only documents of type AP Invoice, created between March 1st 2007 and current date.";

            // Written to the console, not shown in a dialog, so it appears even when the UI is
            // enabled.
            Console.WriteLine(verboseHelp);
        }

        /// <summary>
        /// Displays short version of command-line help
        /// </summary>
        private static void DisplayShortHelp()
        {
            string shortHelp = @"DMIndexUpdater usage:  DMIndexUpdater [args]

where args can be the following:
	
[-s | -S | /s | /S]
Run in silent mode (no UI).  Hit Ctrl-C to cancel re-indexing.

[-dr | -DR | /dr | /DR] [mm/dd//yyyy] [mm/dd/yyyy]
Re-index documents created within the specified date range.  If end date is omitted, current date is used.

[-h | -H | /h | /H | -? | /?]
Command Line help.

[-vh | -VH | /vh | /VH | -?? | /??]
Verbose command Line help.  More options are displayed.";

            // Written to the console like the verbose help.
            Console.WriteLine(shortHelp);
        }

        /// <summary>
        /// Checks whether the cypress service is running
        /// </summary>
        /// <returns> 
        /// True - if running
        /// False - if not running
        /// </returns>
        private static bool IsCypressServiceRunning()
        {
            // The service is looked up by the name Cypress on the local machine.
            ServiceController cypressController = new ServiceController("Cypress");
            // If no service with that name is installed, reading Status throws
            // InvalidOperationException, which Main's generic catch reports.
            return (cypressController != null && cypressController.Status == ServiceControllerStatus.Running);
        }

        #endregion
    }
}
