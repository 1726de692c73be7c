using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Sage.PInvoke;

namespace Sage.Network
{
    /// <summary>A failure of a network lookup; NativeErrorCode holds the network API's error code.</summary>
    [Serializable]
    public class tsNetworkException : Exception
    {
        public tsNetworkException(string message) : base(message) { }
        /// <summary>
        /// The code is appended to the message, so message "X" with code 53 reads "X (53)".
        /// </summary>
        public tsNetworkException(string message, int nativeErrorCode) : base(message + " (" + nativeErrorCode + ")") { NativeErrorCode = nativeErrorCode; }
        protected tsNetworkException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public int NativeErrorCode { get; private set; }
    }

    public interface IServer { string Name { get; } }
    public interface IUser { string Name { get; } }

    public interface IServerCollection : IEnumerable
    {
        int Count { get; }
        void Populate();
    }

    public interface IUserCollection : IEnumerable
    {
        int Count { get; }
        void Populate(string domain);
    }

    public interface INetworkInfo
    {
        IServerCollection Servers { get; }
        IUserCollection Users { get; }
    }

    public class NetworkInfo : INetworkInfo
    {
        /// <summary>
        /// Each property always returns the same instance, so a Populate through either one updates
        /// what every holder sees.
        /// </summary>
        private readonly ServerCollection _servers = new ServerCollection();
        private readonly UserCollection _users = new UserCollection();
        public IServerCollection Servers { get { return _servers; } }
        public IUserCollection Users { get { return _users; } }

        /// <summary>
        /// Only Win32NT counts as Windows; every other platform takes the fallback paths.
        /// </summary>
        internal static bool IsWindows { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

        /// <summary>
        /// -1 tells the netapi32 enumerations to allocate as much buffer as all entries need.
        /// </summary>
        internal const int MaxPreferredLength = -1;

        /// <summary>Reads an array of netapi32 structures and frees the buffer.</summary>
        internal static List<T> ReadBuffer<T>(IntPtr buffer, int count)
        {
            // The structures lie end to end and p advances by the marshaled size each time: with a
            // 16-byte structure, item 3 starts 48 bytes in.
            List<T> items = new List<T>();
            try
            {
                IntPtr p = buffer;
                for (int i = 0; i < count; i++)
                {
                    items.Add((T)Marshal.PtrToStructure(p, typeof(T)));
                    p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(T)));
                }
            }
            finally
            {
                // The buffer is freed in finally even when marshaling throws, so callers must not
                // free it again; a zero buffer with count 0 gives an empty list.
                if (buffer != IntPtr.Zero) NetApi.NetApiBufferFree(buffer);
            }
            return items;
        }
    }

    public class Server : IServer
    {
        public Server(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class User : IUser
    {
        public User(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// The servers of the current domain (netapi32 NetServerEnum). Where that API is absent (Mono on Linux), the only
    /// server known is the local machine.
    /// </summary>
    public class ServerCollection : IServerCollection
    {
        private const uint SV_TYPE_SERVER = 0x00000002;
        private readonly List<IServer> _servers = new List<IServer>();

        public int Count { get { return _servers.Count; } }
        public IEnumerator GetEnumerator() { return _servers.GetEnumerator(); }

        public void Populate()
        {
            // Clearing first makes a repeated Populate replace the list rather than append to it.
            _servers.Clear();
            if (!NetworkInfo.IsWindows)
            {
                _servers.Add(new Server(Dns.GetHostName()));
                return;
            }
            IntPtr buffer;
            int read, total;
            // Level 100 returns SERVER_INFO_100 entries, and a null server and domain query from
            // the local computer.
            int rc = NetApi.NetServerEnum(null, 100, out buffer, NetworkInfo.MaxPreferredLength, out read, out total, SV_TYPE_SERVER, null, IntPtr.Zero);
            // 234 means more data was available; it is accepted, and the entries already returned
            // are kept. Any other nonzero code frees the buffer and throws.
            if (rc != 0 && rc != 234) { if (buffer != IntPtr.Zero) NetApi.NetApiBufferFree(buffer); throw new tsNetworkException("The servers of the network could not be listed", rc); }
            foreach (SERVER_INFO_100 info in NetworkInfo.ReadBuffer<SERVER_INFO_100>(buffer, read)) _servers.Add(new Server(info.sv100_name));
        }
    }

    /// <summary>
    /// The user accounts of a domain (netapi32 NetUserEnum on the domain's controller; an empty domain means the local
    /// machine). Where that API is absent (Mono on Linux), the local machine's login accounts from /etc/passwd
    /// (root and uid 1000 and up with a login shell) are listed.
    /// </summary>
    public class UserCollection : IUserCollection
    {
        /// <summary>
        /// Limits the enumeration to normal user accounts.
        /// </summary>
        private const int FILTER_NORMAL_ACCOUNT = 0x0002;
        private readonly List<IUser> _users = new List<IUser>();

        public int Count { get { return _users.Count; } }
        public IEnumerator GetEnumerator() { return _users.GetEnumerator(); }

        public void Populate(string domain)
        {
            _users.Clear();
            if (!NetworkInfo.IsWindows)
            {
                PopulateFromPasswd("/etc/passwd");
                return;
            }
            string server = null;
            // An empty domain, or one equal to this machine's name ignoring case, keeps server
            // null and so queries the local machine.
            if (!string.IsNullOrEmpty(domain) && !string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                IntPtr dc;
                // The controller name comes back in an API buffer; it is copied to a managed
                // string and the buffer freed at once.
                int rc = NetApi.NetGetDCName(null, domain, out dc);
                if (rc != 0) throw new tsNetworkException("No domain controller found for " + domain, rc);
                server = Marshal.PtrToStringUni(dc);
                NetApi.NetApiBufferFree(dc);
            }
            // resume carries the position between calls; the loop repeats while the result is 234,
            // and ReadBuffer frees each batch's buffer.
            int resume = 0, result;
            do
            {
                IntPtr buffer;
                int read, total;
                result = NetApi.NetUserEnum(server, 0, FILTER_NORMAL_ACCOUNT, out buffer, NetworkInfo.MaxPreferredLength, out read, out total, ref resume);
                if (result != 0 && result != 234) { if (buffer != IntPtr.Zero) NetApi.NetApiBufferFree(buffer); throw new tsNetworkException("The users of " + domain + " could not be listed", result); }
                foreach (USER_INFO_0 info in NetworkInfo.ReadBuffer<USER_INFO_0>(buffer, read)) _users.Add(new User(info.usri0_name));
            } while (result == 234);
        }

        private void PopulateFromPasswd(string file)
        {
            try
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    // A passwd line has seven colon-separated fields,
                    // name:password:uid:gid:info:home:shell; shorter lines and non-numeric uids
                    // are skipped.
                    string[] f = line.Split(':');
                    int uid;
                    if (f.Length < 7 || !int.TryParse(f[2], out uid)) continue;
                    // A shell ending in "nologin" or "false" marks an account that cannot log in.
                    bool login = !f[6].EndsWith("nologin", StringComparison.Ordinal) && !f[6].EndsWith("false", StringComparison.Ordinal);
                    // uid 0 and uids 1000 to 65533 are kept, so
                    // "user1:x:1000:1000::/home/user1:/bin/bash" adds user1, while uid 65534 and
                    // system uids such as 2 are left out.
                    if (login && (uid == 0 || (uid >= 1000 && uid < 65534))) _users.Add(new User(f[0]));
                }
            }
            catch (IOException ex)
            {
                // IO failures are rethrown as tsNetworkException that keeps only the original
                // message.
                throw new tsNetworkException("The local users could not be listed: " + ex.Message);
            }
        }
    }

    /// <summary>Checks a server name before it is used.</summary>
    public interface IServerValidation
    {
        /// <summary>
        /// Returns false and sets ErrorMessage when the name is rejected.
        /// </summary>
        bool Validate(string serverName);
        string ErrorMessage { get; }
    }

    /// <summary>A server name is valid when it is a well-formed host name (a leading \\ allowed) that resolves on the network.</summary>
    public class ServerValidation : IServerValidation
    {
        public string ErrorMessage { get; private set; }

        public bool Validate(string serverName)
        {
            // Cleared on every call, so ErrorMessage describes only the latest failure and is null
            // after a success.
            ErrorMessage = null;
            // Null counts as empty, and leading backslashes are removed: "\\srv" becomes "srv".
            string name = (serverName ?? "").Trim().TrimStart('\\');
            // CheckHostName accepts DNS names and IPv4 or IPv6 literals; a name such as "bad
            // name!" is Unknown and rejected before any lookup.
            if (name.Length == 0 || Uri.CheckHostName(name) == UriHostNameType.Unknown)
            {
                ErrorMessage = string.Format("'{0}' is not a valid server name.", serverName);
                return false;
            }
            try
            {
                // The addresses are discarded; only whether resolution succeeds matters, and a
                // SocketException means the host was not found.
                Dns.GetHostAddresses(name);
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                ErrorMessage = string.Format("The server '{0}' could not be found on the network.", name);
                return false;
            }
        }
    }

    /// <summary>Splits and joins DOMAIN\user names.</summary>
    public static class DomainUserUtility
    {
        /// <summary>DOMAIN\user; the user name alone when there is no domain.</summary>
        public static string FullUserNameFromUserAndDomain(string domainName, string userName)
        {
            return string.IsNullOrEmpty(domainName) ? userName : domainName + "\\" + userName;
        }

        /// <summary>The part before the backslash; "" when there is none.</summary>
        public static string DomainNameFromFullUserName(string fullUserName)
        {
            int i = fullUserName == null ? -1 : fullUserName.IndexOf('\\');
            return i < 0 ? "" : fullUserName.Substring(0, i);
        }

        /// <summary>The part after the backslash; the whole name when there is none.</summary>
        public static string UserNameFromFullUserName(string fullUserName)
        {
            // Null stays null, unlike the empty string the domain part returns. The split is at
            // the first backslash, so "a\b\c" gives "b\c".
            if (fullUserName == null) return null;
            int i = fullUserName.IndexOf('\\');
            return i < 0 ? fullUserName : fullUserName.Substring(i + 1);
        }
    }
}
