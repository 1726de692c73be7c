using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

using Sage.Diagnostics;

namespace RulesBasedRoutingSupport
{
	/// <summary>
	/// Handles all aspects of sending mail for routing functionality.
	/// </summary>
	public static class RoutingSendMail
	{
        /// <summary>
        /// Send the email specified with the specified config machine.
        /// </summary>
        /// <param name="sendToAddresses">A list of email addresses to send to.</param>
        /// <param name="subject">The email subject.</param>
        /// <param name="body">The email body.</param>
        /// <param name="link">The route detail link.</param>
        /// <param name="linkDisplay">The display text of the link.</param>
        /// <param name="documentSource">The document that is the source of the message.</param>
        public static void Send(List<string> sendToAddresses, string subject, string body, string link, string linkDisplay, string documentSource)
        {
            string host;
            int port;
            string userName;
            string password;
            string from;

            VerboseTrace.WriteLine(null, "RoutingSendMail.Send - begin");

            // Get the needed SMTP settings, and if not there, then nothing we can do.
            IRoutingPlugIn routingObject = RoutingPlugInFactory.CreateRoutingPlugInObject(documentSource);
            // There is no null check here. An unknown documentSource returns a null plug-in, and
            // this call throws before the try block.
            routingObject.GetSendingCredentials(out host, out port, out userName, out password, out from);

            // An empty host means mail is not configured. The method only traces and returns, and
            // does not count this as an error.
            if (!string.IsNullOrEmpty(host))
            {
                try
                {
                    // Create the SMTP client 
                    SmtpClient client = new SmtpClient(host, port);
                    // A malformed or empty from address throws here. An empty one lands in the
                    // ArgumentException-derived catches, and a malformed one in the general catch.
                    MailAddress fromAddress = new MailAddress(from);

                    // Use the given credentials when a password is set,
                    // otherwise fall back to the default credentials.
                    if (!string.IsNullOrEmpty(password))
                    {
                        // Explicit credentials are used only when a password is configured. A user
                        // name without a password falls back to the process's default credentials.
                        client.UseDefaultCredentials = false;
                        client.Credentials = new NetworkCredential(userName, password);
                    }
                    else
                    {
                        client.UseDefaultCredentials = true;
                    }
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;

                    // Create the email message to send
                    MailMessage message = new MailMessage();

                    // An empty address list gets through here, and the send then fails with "no
                    // recipients".
                    foreach (string addr in sendToAddresses)
                    {
                        message.To.Add(addr);
                    }
                    message.From = fromAddress;
                    // Fills the template's message, link href and link text in that order. The
                    // body is inserted as HTML without encoding.
                    message.Body = string.Format(Resources.HtmlEmailBody, body, link, linkDisplay);
                    message.BodyEncoding = Encoding.UTF8;
                    message.IsBodyHtml = true;
                    message.Subject = subject;
                    message.SubjectEncoding = Encoding.UTF8;

                    // The client and message are not disposed, because SendAsync still uses them
                    // after this method returns.
                    client.SendCompleted += new SendCompletedEventHandler(client_SendCompleted);
                    // The subject is passed as the user state so the completion handler can name
                    // the failed mail in its log.
                    client.SendAsync(message, subject);
                }
                catch (ArgumentNullException ex)
                {
                    Logger.Warn("From, To, or message is a null reference.", ex);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Logger.Warn("There are no recipients in To, CC, and Bcc.", ex);
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Warn("This SmtpClient has a SendAsync call in progress. -or- Host is  null reference. -or- Host is equal to the empty string.-or- Port is zero", ex);
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    Logger.Warn("The message could not be delivered to one or more of the recipients in To, CC, or Bcc.", ex);
                }
                catch (SmtpException ex)
                {
                    // A socket failure underneath means the port is blocked.
                    if (ex.InnerException != null && ex.InnerException.InnerException != null && ex.InnerException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                    {
                        Logger.Warn(Resources.PortBlockWarning, ex);
                    }
                    else
                    {
                        Logger.Warn("The connection to the SMTP server failed. -or- Authentication failed. -or- The operation timed out. Exception: " + ex);
                    }
                }
                catch (Exception ex)
                {
                    // Anything else is logged through both the message board and the event log.
                    Logger.Error(ex.Message);
                    EventLogger.LogException(ex);
                }
            }
            else
            {
                VerboseTrace.WriteLine(null, "RoutingSendMail.Send - No SMTP Host provided so email not sent");
            }
            
            
            System.Diagnostics.Trace.WriteLine(string.Format("RoutingSendMail.Send - end"));
        }

        /// <summary>
        /// Handler for the SendAsync, callback when done sending mail.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments</param>
        private static void client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // if sending mail failed then log.
            if (e.Error != null)
            {
                VerboseTrace.WriteLine(null, "SMTP Email failed to send due to the following error: {0}", e.Error.ToString());

                // Uses the same blocked-port check as the synchronous path, because a failure
                // during the async send only shows up here.
                if (e.Error.InnerException != null && e.Error.InnerException.InnerException != null && e.Error.InnerException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                {
                    Logger.Warn(Resources.PortBlockWarning, e.Error);
                }
                else
                {
                    // The cast is valid only because Send always passes the subject string as the
                    // user state.
                    Logger.Warn("SMTP Email with subject '" + (string)e.UserState + "' failed to send due to the following error:", e.Error);
                }
            }
        }
    }
}
