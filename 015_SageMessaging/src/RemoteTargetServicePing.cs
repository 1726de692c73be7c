/*
 * Answers any message with a success response, ignoring the descriptor and argument, so a caller
 * can check that the service is alive and read which messaging version folder it uses.
 */
namespace Sage.Messaging
{
	/// <summary>
	/// Represents the remote target service.
	/// </summary>
	public class RemoteTargetServicePing : IMessageTargetWithReturn
	{
		/// <summary>
		/// Represents the message handler.
		/// </summary>
		public string ReceiveMessage (string xmlTypeDescriptor, object argument)
		{
			SuccessResponse response = new SuccessResponse ();
			response.ReturnParams.Add (new ReturnParam ("ping", "alive", @"xsd:string"));

			// retrieve the Messaging config version folder and put it into a return value.
			response.ReturnParams.Add (new ReturnParam ("VersionFolderPath", MessagingConfigLocator.VersionFolderPath, @"xsd:string"));

			return response.Xml;
		}
	}
}
