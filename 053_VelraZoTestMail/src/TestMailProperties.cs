/*
 * Holds the SMTP settings and a destination address in process-wide static fields, behind plain
 * get/set properties with no validation. The test dialog writes these values and the routing
 * plug-in reads them, so both always see one shared set.
 */
using System;

namespace VelraZo.TestMail
{
  static class TestMailProperties
  {
    static string serverName = String.Empty;
    /// <summary>
    /// The default is the standard SMTP port, 25. It is the only non-empty default.
    /// </summary>
    static int port = 25;
    static string accountName = String.Empty;
    static string password = String.Empty;
    static string fromAddress = String.Empty;
    /// <summary>
    /// The destination address is used only by the dialog and is not among the values that
    /// GetSendingCredentials hands out.
    /// </summary>
    static string toAddress = String.Empty;

    public static string ServerName
    {
      get { return serverName; }
      set { serverName = value; }
    }

    public static int Port
    {
      get { return port; }
      set { port = value; }
    }

    public static string AccountName
    {
      get { return accountName; }
      set { accountName = value; }
    }

    public static string Password
    {
      get { return password; }
      set { password = value; }
    }

    public static string FromAddress
    {
      get { return fromAddress; }
      set { fromAddress = value; }
    }

    public static string ToAddress
    {
      get { return toAddress; }
      set { toAddress = value; }
    }
  }
}
