using System;
using System.Globalization;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMIndex;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Wraps all the logging involved with making a general DMLog event. Makes
	/// calling DMLog functionality more encapsulated in here, instead of in
	/// many places of the application.
	/// 
	/// Builds a simple field collection from the given indexes
	/// and sends it over to a logger object.
	/// </summary>
	public static class DMLogHelper
	{
		public static void LogEvent(string eventType, string dmOperator,
			string tsUserName, DMIndexesCollection idxs, IndexList idxList)
		{
			// The whole method is wrapped so that logging never throws back to the caller;
			// failures only go to the error log.
			try
			{
				ArgumentValidator.ValidateNonNullReference(idxs, "idxs", "DMLogHelper.LogEvent");
				ArgumentValidator.ValidateNonNullReference(idxList, "idxList", "DMLogHelper.LogEvent");

				// piece together the DMEvent object that will be used to log the event.
				DMEvent dmEvent = new DMEvent(eventType, dmOperator, tsUserName);

				// retrieve a list of all the index keys from the dictionary
				foreach (string key in idxs.Keys)
				{
					try
					{
						// find the index information from the indexlist collection
						// via the dictionary key
						Index idx = idxList[key];

						// pull the associated DM Index Values collection bound to this key as well
						DMIndexValuesCollection idxValues = (DMIndexValuesCollection)idxs[key];

						// attempt to add each index value from the pulled index value collection to the
						// logger event, using the key as the field name,
						// and the value bound to that index from the DMIndexValuesCollection
						foreach (object val in idxValues)
						{
							// Null values are skipped, so a key with only null values adds no
							// fields to the event.
							if (val != null)
							{
								// For logging and displaying purposes
								// Gets the formatted date string for date fields
								object dataValue = val;
								// Date indexes hold a numeric date that is parsed with the
								// invariant culture and formatted for display before logging.
								if (idx.DisplayType == Index.IndexDisplayType.Date)
								{
									//convert to cypress date
									dataValue = CypressTypeConverter.GetFormattedDateFromCypressDate( Convert.ToDouble(val, CultureInfo.InvariantCulture) );
								}

								DMEventField eventField = new DMEventField(key, dataValue.ToString());
								dmEvent.Fields.Add(eventField);
							}
						}
					}
					catch (Exception innerEx)
					{
						string msg = string.Format(
							CultureInfo.InvariantCulture,
							Resources.msgCouldNotCreateQueryObjectForXml,
							key,
							innerEx.Message,
							innerEx.StackTrace);
						DMBaseException.LogError(msg);
					}
				}

				// The default log is ServerLog.xml in the LogFiles subdirectory.
				DMLog logger = new DMLog();

				// Log this event into our log
				logger.LogEvent(dmEvent);
			}
			catch (Exception ex)
			{
				string msg = string.Format(
					CultureInfo.InvariantCulture,
					Resources.msgGeneralLogError,
					ex.Message,
					ex.StackTrace);
				DMBaseException.LogError(msg);
			}
		}
	}
}
