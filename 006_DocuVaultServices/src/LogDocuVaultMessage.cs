/*
 * Writes a client-sent event to the event logs. It first traces each input, then parses idxsXml
 * into a DMIndexesCollection. It obtains the configuration through
 * ConfigurationMediatorLight.Instance and passes the event type, operator, user, parsed indexes
 * and the configuration's IndexList to DMLogHelper.LogEvent.
 */
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMItemLists;


namespace DocuVaultServices
{
  /// <summary>
  /// Logs client sent messages to the DocuVaultLog and DocuVaultError event logs.
  /// </summary>
  public class LogDocuVaultMessage : ILogDocuVaultMessage
  {
    #region ILogDocuVaultMessage Members

    /// <summary>
    /// Logs a message to the event log.
    /// </summary>
    /// <param name="operatorId"></param>
    /// <param name="eventType"></param>
    /// <param name="tsUserId"></param>
    /// <param name="idxsXml"></param>
    /// <returns></returns>
    public string LogMessage(string operatorId, string eventType, string tsUserId, string idxsXml)
    {
      // Log the inputs.
      VerboseTrace.WriteLine(null, "In LogDocuVaultMessage::LogMessage, operatorId = {0}.", operatorId);
      VerboseTrace.WriteLine(null, "In LogDocuVaultMessage::LogMessage, eventType = {0}.", eventType);
      VerboseTrace.WriteLine(null, "In LogDocuVaultMessage::LogMessage, tsUserId = {0}.", tsUserId);
      VerboseTrace.WriteLine(null, "In LogDocuVaultMessage::LogMessage, idxsXml = {0}.", idxsXml);

      //
      // Create the index list from the caller sent XML.
      //
      DMIndexesCollection indexList = new DMIndexesCollection(idxsXml);

      //
      // Get a reference to the configuration.
      //
      ConfigurationMediatorLight configuration = ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer());

      //
      // Log the message to the log.
      //
      DMLogHelper.LogEvent(eventType, operatorId, tsUserId, indexList, configuration.IndexList);

      // Create the success response.
      SuccessResponse successResponse = new SuccessResponse();
      // The reply is always a bare success; exceptions from parsing the indexes or from logging
      // are not caught here and reach the caller.
      return successResponse.Xml;
    }

    #endregion
  }
}
