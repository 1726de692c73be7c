/*
 * Grants one user right to one account in the local security policy. The account name is resolved
 * to a SID, the local policy is opened, and the right is added as a counted Unicode string. The
 * native string memory and the policy handle are then released. Native failures come back as
 * Windows error codes rather than exceptions, and a missing advapi32 is reported as
 * ERROR_NOT_SUPPORTED.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace dmUses
{
	/// <summary>
	/// Grants an account a user right (such as "SeServiceLogonRight") in the local security policy
	/// through the LSA functions of advapi32 (Windows only).
	/// </summary>
	internal static class LsaUtility
	{
		private const int POLICY_CREATE_ACCOUNT = 0x00000010;
		private const int POLICY_LOOKUP_NAMES = 0x00000800;
		private const long ERROR_NOT_SUPPORTED = 50;

		/// <summary>
		/// Counted Unicode string laid out for LSA; Length and MaximumLength are byte counts, not
		/// character counts.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct LSA_UNICODE_STRING
		{
			public ushort Length;
			public ushort MaximumLength;
			public IntPtr Buffer;
		}

		/// <summary>
		/// Passed to LsaOpenPolicy zero-filled; none of its fields are ever set here.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct LSA_OBJECT_ATTRIBUTES
		{
			public int Length;
			public IntPtr RootDirectory;
			public IntPtr ObjectName;
			public int Attributes;
			public IntPtr SecurityDescriptor;
			public IntPtr SecurityQualityOfService;
		}

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool LookupAccountName(string systemName, string accountName, byte[] sid, ref int sidSize,
			StringBuilder domainName, ref int domainSize, out int use);

		[DllImport("advapi32.dll")]
		private static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES attributes, int access, out IntPtr policy);

		[DllImport("advapi32.dll")]
		private static extern uint LsaAddAccountRights(IntPtr policy, byte[] sid, LSA_UNICODE_STRING[] rights, int count);

		[DllImport("advapi32.dll")]
		private static extern int LsaNtStatusToWinError(uint status);

		[DllImport("advapi32.dll")]
		private static extern uint LsaClose(IntPtr policy);

		/// <summary>Returns 0 on success, else the Windows error code.</summary>
		public static long SetRight(string accountName, string privilegeName)
		{
			try
			{
				int sidSize = 0, domainSize = 0, use;
				// This first call has null buffers, so it only reports the SID and domain sizes
				// needed, and its result is ignored. If the account is unknown, the second call
				// fails too and its last error is returned.
				LookupAccountName(null, accountName, null, ref sidSize, null, ref domainSize, out use);
				byte[] sid = new byte[sidSize];
				StringBuilder domain = new StringBuilder(domainSize);
				if (!LookupAccountName(null, accountName, sid, ref sidSize, domain, ref domainSize, out use))
					return Marshal.GetLastWin32Error();

				LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES();
				IntPtr policy;
				// The policy is opened only after the SID is found, so the earlier return cannot
				// leave a handle open. From here on the finally block closes it.
				uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_CREATE_ACCOUNT | POLICY_LOOKUP_NAMES, out policy);
				if (status != 0)
					return LsaNtStatusToWinError(status);

				LSA_UNICODE_STRING[] rights = new LSA_UNICODE_STRING[1];
				rights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
				// These are byte lengths. For "SeServiceLogonRight" (19 characters), Length is 38
				// and MaximumLength is 40; the extra two bytes cover the terminator that
				// StringToHGlobalUni writes.
				rights[0].Length = (ushort)(privilegeName.Length * UnicodeEncoding.CharSize);
				rights[0].MaximumLength = (ushort)(rights[0].Length + UnicodeEncoding.CharSize);
				try
				{
					// A success status of 0 converts to Windows error 0, which matches the
					// documented success return.
					return LsaNtStatusToWinError(LsaAddAccountRights(policy, sid, rights, 1));
				}
				finally
				{
					Marshal.FreeHGlobal(rights[0].Buffer);
					LsaClose(policy);
				}
			}
			catch (DllNotFoundException)
			{
				// no advapi32: not Windows
				return ERROR_NOT_SUPPORTED;
			}
		}
	}
}
