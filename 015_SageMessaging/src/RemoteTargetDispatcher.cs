/*
 * Acts as the remote target service's dispatcher: a message channel whose board is loaded from the
 * RemoteTargetService catalog folder, and which also receives messages as an
 * IMessageTargetWithReturn. Each incoming message first passes through HandleCallbackTarget, which
 * turns RemoteTargetCache messages into routing catalog edits. The message is then sent on through
 * the local board, and that board's reply is returned to the caller.
 */
using System;
using System.Runtime.InteropServices;
using Sage.Diagnostics;

namespace Sage.Messaging
{
	/// <summary>
	/// Represents the remote target dispatcher.
	/// </summary>
	[ComVisible(false)]
	public class RemoteTargetDispatcher : RemoteMessageChannel, IMessageTargetWithReturn
	{
		/// <summary>
		/// Creates the Messaging catalog folder method.
		/// </summary>
		/// <returns></returns>
		protected override IMessageBoard CreateCatalogFactoryMethod()
		{
			string configPath = MessagingConfigLocator.RoutingCatalogFoldersPath;
			// The folder is the RemoteTargetService subfolder of the configured routing catalog
			// folders path.
			return Sage.Messaging.MessageBoardFactory.CreateMessageBoardFromCatalogFolder(configPath+"\\RemoteTargetService");
		}

		string IMessageTargetWithReturn.ReceiveMessage (string xmlTypeDescriptor, object argument)
		{
			MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
			// The catalog is updated before the message is forwarded through the local board.
			HandleCallbackTarget(reader);

			// Only the first 100 characters are traced, and Math.Min keeps Substring in range for
			// shorter strings.
			VerboseTrace.WriteLine(this, "in RTS:ReceiveMessage mtd={0}[...]", xmlTypeDescriptor.Substring(0, Math.Min(xmlTypeDescriptor.Length,100)));
			string response = this.LocalMessageBoard.SendMessage(xmlTypeDescriptor, argument);
			VerboseTrace.WriteLine(this, "in RTS:ReceiveMessage response={0}[...]", response.Substring(0, Math.Min(response.Length, 100)));
			return response;
		}		

		private void HandleCallbackTarget(MessageTypeDescriptorReader reader)
		{
			// Only descriptors whose message id is RemoteTargetCache change the catalog. Any other
			// message, or any Method value other than the two handled here, passes through
			// untouched.
			if (reader.MessageId==@"RemoteTargetCache")
			{
				string method = reader["Method"];
				string tgtMsgId = reader["TargetMsgId"];
				string tgtId = reader["TargetId"];
				string tgtUrl = reader["Url"];

				string id = ((IMessageBoardIdentifier)this.LocalMessageBoard).Id;
				VerboseTrace.WriteLine(this, "Handle Target MB Identity ={0}", id);

				IRoutingCatalog catalog = this.LocalMessageBoard.RoutingCatalog;
				// The message entry is created if needed, and a target is added only when its id
				// is not already listed, so a repeated AddRunningTarget leaves the catalog
				// unchanged.
				if (method=="AddRunningTarget")
				{
					IRoutingCatalogMessage catlogMsg = catalog.RoutingCatalogMessages.Find (tgtMsgId);
					if (catlogMsg==null)
					{
						catlogMsg = new RoutingCatalogMessage();
						catlogMsg.MessageId = tgtMsgId;
						catalog.RoutingCatalogMessages.Add(catlogMsg);
					}

					IRoutingCatalogTarget catlogTarget = catlogMsg.RoutingCatalogTargets.Find (tgtId);
					if (catlogTarget==null)
					{
						catlogTarget = new RoutingCatalogTarget();
						catlogTarget.Assembly = "Sage.LS1.Messaging.Interfaces,Version=1.0.2.0,Culture=neutral,PublicKeyToken=3e78b2cabf12f868";
						catlogTarget.CacheTarget = "false";
						catlogTarget.ExecutionEnvironment = "managed";
						catlogTarget.HasReturnParams = "true";
						catlogTarget.Location = "remote";
						catlogTarget.QualifiedTypeName = "Sage.Messaging.IMessageTargetWithReturn";
						catlogTarget.TargetId = tgtId;
						// The URI is the target URL sent by the client container, so later
						// messages with this id are routed straight to the published object.
						catlogTarget.URI = tgtUrl;
						catlogMsg.RoutingCatalogTargets.Add(catlogTarget);

						VerboseTrace.WriteLine(this, Strings.AddingTargetFormat, catlogTarget.Xml);
					}
				}
				else if (method=="RemoveRunningTarget")
				{
					IRoutingCatalogMessage catlogMsg = catalog.RoutingCatalogMessages.Find (tgtMsgId);
					if (catlogMsg != null)
					{
						// A message entry left with no targets is removed together with its last
						// target, and unknown message ids are ignored.
						catlogMsg.RoutingCatalogTargets.Remove(tgtId);
						if (catlogMsg.RoutingCatalogTargets.Count == 0)
						{
							catalog.RoutingCatalogMessages.Remove(tgtMsgId);
						}
					}
				}
			}
		}
	}
}
