/*
 * Answers custom key field requests using the FormattingService cached in ServiceState under
 * FormattingService. The message id selects the operation: TS_CustomDesc replaces descriptions in
 * the parameter text, and the other three parse numeric codes from named groups of TokenMatch.
 * TS_CustomListDefault returns the first list row's description. Results go to ReturnValue. A
 * missing service leaves ReturnValue unset but still returns success, and every exception,
 * including one for an unknown id, becomes an ErrorResponse.
 */
using System;
using System.Data;
using System.Threading;
using System.Collections.Specialized;

using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMServiceManager;
using VelraZo.Core;
using VelraZo.DMServiceExtensions.Resources;
using Sage.Business.CRE;

namespace VelraZo.DMServiceExtensions
{
    public class TSCustomKeyFieldsTarget : ServiceDataTargetBase
    {
        /// <summary>
        /// Empty input becomes 0; non-numeric text throws FormatException, which HandleMessage
        /// turns into an ErrorResponse. Parsing uses the thread's current culture.
        /// </summary>
        private static int ParseInt(string input)
        {
            return !string.IsNullOrEmpty(input) ? int.Parse(input, Thread.CurrentThread.CurrentCulture) : 0;
        }

        /// <summary>
        /// Copies the values of the column named rowName as strings, in row order; a null table
        /// gives null.
        /// </summary>
        static string[] GetStringArrayForDtRows(DataTable dt, string rowName)
        {
            if (dt != null)
            {
                var descriptions = new string[dt.Rows.Count];

                int i = 0;
                foreach (DataRow dr in dt.Rows)
                    descriptions[i++] = dr[rowName].ToString();

                return descriptions;
            }

            return null;
        }

        protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, ServiceState serviceState)
        {
            try
            {
                var xml = ContextNodeParams;
                if (xml == null)
                    throw new ArgumentNullException("Params");

                // get reference to the formatting service object from the service state
                var formattingService =  (FormattingService)ServiceState["FormattingService"];
                if (formattingService != null)
                {
                    switch (reader.MessageId)
                    {
                        case "TS_CustomDesc":
                            ReturnValue = formattingService.ReplaceDescriptions(xml.InnerText);
                            break;
                        case "TS_CustomLength":
                        {
                            var matchToken = formattingService.TokenMatch(xml.InnerText);
                            // An unmatched named group has an empty Value and so parses as 0.
                            var fieldCode = ParseInt(matchToken.Groups["Field"].Value);
                            var sectionCode = ParseInt(matchToken.Groups["Section"].Value);
                            ReturnValue = formattingService.GetCustomLength(fieldCode, sectionCode);
                            break;
                        }
                        case "TS_CustomList":
                        {
                            var matchToken = formattingService.TokenMatch(xml.InnerText);
                            var fieldCode = ParseInt(matchToken.Groups["Field"].Value);

                            var result = new StringCollection();
                            var dt = formattingService.GetCustomListForFieldCode(fieldCode);
                            var descriptions = GetStringArrayForDtRows(dt, "description");

                            // AddRange throws on a null array and RemoveAt(0) throws on an empty
                            // collection, so both cases end in an ErrorResponse. For example, rows
                            // default, A, B return A and B.
                            result.AddRange(descriptions);
                            // The first row of data is always the defaultcode row
                            result.RemoveAt(0);
                            ReturnValue = result;
                            break;
                        }
                        case "TS_CustomListDefault":
                        {
                            var matchToken = formattingService.TokenMatch(xml.InnerText);
                            var fieldCode = ParseInt(matchToken.Groups["Field"].Value);

                            var dt = formattingService.GetCustomListForFieldCode(fieldCode);
                            // Unlike TS_CustomList, this case tolerates a null or empty table by
                            // leaving ReturnValue unset.
                            if (dt != null && dt.Rows.Count > 0)
                                ReturnValue = dt.Rows[0]["Description"].ToString();
                            break;
                        }
                        default:
                            throw new NotSupportedException(
                                String.Format(Thread.CurrentThread.CurrentCulture, Resources.DMServiceExtensions.errorInvalidMessageId, "TSCustomKeyFieldsTarget",
                                              reader.MessageId));
                    }
                }

                return new SuccessResponse();
            }
            catch (Exception ex)
            {
                return new ErrorResponse(ex);
            }
        }
    }
}
