/*
 * A WPF window for sending a test email with SMTP settings the user enters. Its properties forward
 * to the static TestMailProperties store, so the values outlive the window and are the same ones
 * the routing plug-in reports. On load, the controls are filled from that store. On Send, the port
 * is checked, every field is stored, and the message goes either through RoutingSendMail or
 * straight out through an SmtpClient. Failures are shown in message boxes and, mostly, written to
 * the trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using VelraZo.TestMail.Properties;
using RulesBasedRoutingSupport;

namespace VelraZo.TestMail
{
  /// <summary>
  /// Interaction logic for TestSMTPDialog.xaml
  /// </summary>
  public partial class TestSMTPDialog : Window
  {
    /// <summary>
    /// Each property reads and writes the shared static store rather than a field of this window,
    /// so separate dialog instances and the plug-in see one set of values.
    /// </summary>
    public string ServerName
    {
      get
      {
        return TestMailProperties.ServerName;
      }
      set
      {
        TestMailProperties.ServerName = value;
      }
    }

    public int Port
    {
      get
      {
        return TestMailProperties.Port;
      }
      set
      {
        TestMailProperties.Port = value;
      }
    }

    public string AccountName
    {
      get
      {
        return TestMailProperties.AccountName;
      }
      set
      {
        TestMailProperties.AccountName = value;
      }
    }

    public string Password
    {
      get
      {
        return TestMailProperties.Password;
      }
      set
      {
        TestMailProperties.Password = value;
      }
    }

    public string FromAddress
    {
      get
      {
        return TestMailProperties.FromAddress;
      }
      set
      {
        TestMailProperties.FromAddress = value;
      }
    }

    public string ToAddress
    {
      get
      {
        return TestMailProperties.ToAddress;
      }
      set
      {
        TestMailProperties.ToAddress = value;
      }
    }


    /// <summary>
    /// The window icon is resolved from a configured path and set before the XAML content is
    /// loaded.
    /// </summary>
    public TestSMTPDialog()
    {
      SetDMApplicationIcon();

      InitializeComponent();
    }

    private void btnSend_Click(object sender, RoutedEventArgs e)
    {
      // All fields are written to the shared static store before sending, so the routing plug-in's
      // GetSendingCredentials sees the same values.
      // A blank or non-numeric port is reported before any field is stored.
      int port;
      if (!Int32.TryParse(this.txtSMTPServerPort.Text, out port))
      {
        MessageBox.Show(String.Format("SMTP Server Port must be a number."));
        return;
      }
      ServerName = this.txtSMTPServerName.Text;
      Port = port;
      AccountName = this.txtUserName.Text;
      Password = this.txtPassword.Password;
      // When the From field is empty, a sender is built from the server name, keeping what follows
      // its first dot; for example, server "smtp.a.b" gives domain "a.b". This default is stored
      // like any other value.
      FromAddress = String.IsNullOrEmpty(this.txtFromAddress.Text) ? String.Format("DoNotReply@{0}", GetDomain(ServerName)) : this.txtFromAddress.Text;
      ToAddress = this.txtDestinationEmailAddress.Text;

      // The check box picks the route. Checked sends through RoutingSendMail. Unchecked sends
      // directly using the values stored just above.
      if (this.chkSendFromServer.IsChecked.Value)
      {
        SendFromServer();
      }
      else
      {
        Send();
      }
    }

    /// <summary>
    /// Because the controls are filled from the shared store, values from an earlier send reappear;
    /// on first use the port box shows 25.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      txtSMTPServerName.Text = ServerName;
      txtSMTPServerPort.Text = Port.ToString();
      txtUserName.Text = AccountName;
      txtPassword.Password = Password;
      txtFromAddress.Text = FromAddress;
      txtDestinationEmailAddress.Text = ToAddress;
    }

    private void SetDMApplicationIcon()
    {
      string iconpath = Sage.Configuration.Paths.ResolveUrl("tsPath://Accounting.System/DM.ico");
      Uri uri = new Uri(iconpath);
      Icon = BitmapFrame.Create(uri);
    }

    private void SendFromServer()
    {
      // Only the destination is checked on this path. The server and sender are left to
      // RoutingSendMail.Send, which gets the same subject and body resources as the direct send.
      if (!String.IsNullOrEmpty(ToAddress))
      {
        List<string> recipents = new List<string>();
        recipents.Add(ToAddress);

        RoutingSendMail.Send(recipents, Properties.Resources.EmailHeader, Properties.Resources.EmailBody, "", "", "TestMail");
      }
      else
      {
        Trace.WriteLine(String.Format("TestSMTPDialog.Send - No destination address provided so email not sent"));
        MessageBox.Show(String.Format("Destination email address must not be blank."));
      }
    }

    private void Send()
    {
      Trace.WriteLine(String.Format("TestSMTPDialog.Send - begin"));

      // The server, sender and destination must all be non-empty, while the account name may be
      // blank. Address format errors surface later as FormatException.
      if (!String.IsNullOrEmpty(ServerName) &&
          !String.IsNullOrEmpty(FromAddress) &&
          !String.IsNullOrEmpty(ToAddress))
      {
        try
        {
          SmtpClient client = new SmtpClient(ServerName, Port);
          MailAddress from = new MailAddress(FromAddress);
          
          // A non-empty password switches to explicit credentials built with the account name. An
          // empty password uses the default credentials of the current user.
          if (!String.IsNullOrEmpty(Password))
          {
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential(AccountName, Password);
          }
          else
          {
            client.UseDefaultCredentials = true;
          }
          client.DeliveryMethod = SmtpDeliveryMethod.Network;
          MailAddress to = new MailAddress(ToAddress);
          MailMessage mail = new MailMessage(from, to);
          mail.Body = Properties.Resources.EmailBody;
          mail.BodyEncoding = Encoding.UTF8;
          mail.Subject = Properties.Resources.EmailHeader;
          mail.SubjectEncoding = Encoding.UTF8;
          // Send is synchronous, so the window waits until the server answers or the client times
          // out.
          client.Send(mail);
        }
        catch (ArgumentNullException e)
        {
          Trace.WriteLine(String.Format("From, To, or message is a null reference. Exception: {0}", e));
          MessageBox.Show(String.Format("From, To, or message is a null reference. Exception: {0}", e));
        }
        catch (ArgumentOutOfRangeException r)
        {
          Trace.WriteLine(String.Format("There are no recipients in To, CC, and Bcc. Exception: {0}", r));
          MessageBox.Show(String.Format("There are no recipients in To, CC, and Bcc. Exception: {0}", r));
        }
        catch (InvalidOperationException i)
        {
          Trace.WriteLine(String.Format("This SmtpClient has a SendAsync call in progress. -or- Host is  null reference. -or- Host is equal to the empty string.-or- Port is zero. Exception: {0}", i));
          MessageBox.Show(String.Format("This SmtpClient has a SendAsync call in progress. -or- Host is  null reference. -or- Host is equal to the empty string.-or- Port is zero. Exception: {0}", i));
        }
        catch (FormatException fe)
        {
          Trace.WriteLine(String.Format("From or To email address is not in a recognized format. Exception: {0}", fe));
          MessageBox.Show(String.Format("From or To email address is not in a recognized format. Exception: {0}", fe));
        }
        catch (SmtpFailedRecipientsException f)
        {
          // SmtpFailedRecipientsException derives from SmtpException, so this handler must come
          // before the general SmtpException handler below or it would never be reached.
          Trace.WriteLine(String.Format("The message could not be delivered to one or more of the recipients in To, CC, or Bcc. Exception: {0}", f));
          MessageBox.Show(String.Format("The message could not be delivered to one or more of the recipients in To, CC, or Bcc. Exception: {0}", f));
        }
        catch (SmtpException x)
        {
          // A SocketException two levels down means the TCP connection itself failed, and that
          // case shows the port warning resource filled with the socket message. The check
          // compares exact types, so subclasses fall to the generic message, and this branch
          // writes no trace line.
          if (x.InnerException != null && x.InnerException.InnerException != null && x.InnerException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
          {
            MessageBox.Show(String.Format(Properties.Resources.PortBlockWarning, x.InnerException.InnerException.Message));
          }
          else
          {
            Trace.WriteLine(String.Format("The connection to the SMTP server failed. -or- Authentication failed. -or- The operation timed out. Exception: {0}", x));
            MessageBox.Show(String.Format("The connection to the SMTP server failed. -or- Authentication failed. -or- The operation timed out. Exception: {0}", x));
          }
        }
      }
      else
      {
        Trace.WriteLine(String.Format("TestSMTPDialog.Send - No SMTP Host provided so email not sent"));
        MessageBox.Show(String.Format("SMTP Server Name, Destination email address, and From email address must not be blank"));
      }

      Trace.WriteLine(String.Format("TestSMTPDialog.Send - end"));
    }

    private string GetDomain(string serverName)
    {
      // Returns the text after the first dot. With no dot, IndexOf gives -1 and Substring(0)
      // returns the whole name, so "mailhost" stays "mailhost", and an empty name yields an empty
      // domain.
      int indexOfFirstDot = serverName.IndexOf(".", 0);
      return serverName.Substring(indexOfFirstDot + 1);
    }
  }
}
