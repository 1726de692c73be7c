/*
 * Exposes Windows Installer functions from msi.dll to managed code, with named values for their
 * return codes, install states and product property names, plus one helper that reads an installer
 * property as a string. The helper may call MsiGetProperty twice: first with an empty buffer to
 * learn the value's length, then with a buffer sized from that length. Callers must pass a valid
 * installer session handle, because every property and feature call acts on that session.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace TsMsiApiAssembly
{
	/// <summary>
	/// Every member is static and the class holds no state, so the extern functions and constants
	/// are used directly through the type name.
	/// </summary>
	public class TsMsiApi
	{		
		// Win32 API functions
		[DllImport("msi.dll")]
		public static extern int MsiSetProperty(uint hInstall, string szName, string szValue);

		/// <summary>
		/// Returns a Win32 error code. The StringBuilder's capacity limits how many characters are
		/// written, and pchValueBuf comes back holding the value's length in characters.
		/// </summary>
		[DllImport("msi.dll")]
		public static extern int MsiGetProperty(uint hInstall, string szName, StringBuilder szValueBuf, out int pchValueBuf);

		/// <summary>
		/// iState takes one of the INSTALLSTATE values below and applies to the feature named by
		/// szName in the session hInstall.
		/// </summary>
		[DllImport("msi.dll")]
		public static extern int MsiSetFeatureState(uint hInstall, string szName, int iState);

		/// <summary>
		/// The three imports above use the default ANSI string marshaling, but this one sets
		/// CharSet.Auto, so the runtime picks the ANSI or Unicode entry point for the platform.
		/// szProperty takes one of the INSTALLPROPERTY names below.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Auto)]
		public static extern uint MsiGetProductInfo(string szProduct, string szProperty, StringBuilder szValueBuf, ref int pchValueBuf);

		// Win32 API constants
		public static readonly int ERROR_SUCCESS = 0;
		/// <summary>
		/// These are static readonly fields rather than const, so they cannot be used as switch
		/// case labels or attribute arguments; compare against them with if statements instead.
		/// </summary>
		public static readonly int ERROR_INVALID_FUNCTION = 1;
		public static readonly int ERROR_FILE_NOT_FOUND = 2;
		public static readonly int ERROR_PATH_NOT_FOUND = 3;
		public static readonly int ERROR_TOO_MANY_OPEN_FILES = 4;
		public static readonly int ERROR_ACCESS_DENIED = 5;
		public static readonly int ERROR_INVALID_HANDLE = 6;
		public static readonly int ERROR_ARENA_TRASHED = 7;
		public static readonly int ERROR_NOT_ENOUGH_MEMORY = 8;
		public static readonly int ERROR_INVALID_BLOCK = 9;
		public static readonly int ERROR_BAD_ENVIRONMENT = 10;
		public static readonly int ERROR_BAD_FORMAT = 11;
		public static readonly int ERROR_INVALID_ACCESS = 12;
		public static readonly int ERROR_INVALID_DATA = 13;
		public static readonly int ERROR_OUTOFMEMORY = 14;
		public static readonly int ERROR_INVALID_DRIVE = 15;
		public static readonly int ERROR_CURRENT_DIRECTORY = 16;
		public static readonly int ERROR_NOT_SAME_DEVICE = 17;
		public static readonly int ERROR_NO_MORE_FILES = 18;
		public static readonly int ERROR_WRITE_PROTECT = 19;
		public static readonly int ERROR_BAD_UNIT = 20;
		public static readonly int ERROR_NOT_READY = 21;
		public static readonly int ERROR_BAD_COMMAND = 22;
		public static readonly int ERROR_CRC = 23;
		public static readonly int ERROR_BAD_LENGTH = 24;
		public static readonly int ERROR_SEEK = 25;
		public static readonly int ERROR_NOT_DOS_DISK = 26;
		public static readonly int ERROR_SECTOR_NOT_FOUND = 27;
		public static readonly int ERROR_INVALID_PARAMETER = 87;
		public static readonly int ERROR_CALL_NOT_IMPLEMENTED = 120;
		public static readonly int ERROR_MORE_DATA = 234;
		public static readonly int ERROR_APPHELP_BLOCK = 1259;
		public static readonly int ERROR_INSTALL_SERVICE_FAILURE = 1601;
		public static readonly int ERROR_INSTALL_USEREXIT = 1602;
		public static readonly int ERROR_INSTALL_FAILURE = 1603;
		public static readonly int ERROR_INSTALL_SUSPEND = 1604;
		public static readonly int ERROR_UNKNOWN_PRODUCT = 1605;
		public static readonly int ERROR_UNKNOWN_FEATURE = 1606;
		public static readonly int ERROR_UNKNOWN_COMPONENT = 1607;
		public static readonly int ERROR_UNKNOWN_PROPERTY = 1608;
		public static readonly int ERROR_INVALID_HANDLE_STATE = 1609;
		public static readonly int ERROR_BAD_CONFIGURATION = 1610;
		public static readonly int ERROR_INDEX_ABSENT = 1611;
		public static readonly int ERROR_INSTALL_SOURCE_ABSENT = 1612;
		public static readonly int ERROR_INSTALL_PACKAGE_VERSION = 1613;
		public static readonly int ERROR_PRODUCT_UNINSTALLED = 1614;
		public static readonly int ERROR_BAD_QUERY_SYNTAX = 1615;
		public static readonly int ERROR_INVALID_FIELD = 1616;
		public static readonly int ERROR_DEVICE_REMOVED = 1617;
		public static readonly int ERROR_INSTALL_ALREADY_RUNNING = 1618;
		public static readonly int ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
		public static readonly int ERROR_INSTALL_PACKAGE_INVALID = 1620;
		public static readonly int ERROR_INSTALL_UI_FAILURE = 1621;
		public static readonly int ERROR_INSTALL_LOG_FAILURE = 1622;
		public static readonly int ERROR_INSTALL_LANGUAGE_UNSUPPORTED = 1623;
		public static readonly int ERROR_INSTALL_TRANSFORM_FAILURE = 1624;
		public static readonly int ERROR_INSTALL_PACKAGE_REJECTED = 1625;
		public static readonly int ERROR_FUNCTION_NOT_CALLED = 1626;
		public static readonly int ERROR_FUNCTION_FAILED = 1627;
		public static readonly int ERROR_INVALID_TABLE = 1628;
		public static readonly int ERROR_DATATYPE_MISMATCH = 1629;
		public static readonly int ERROR_UNSUPPORTED_TYPE = 1630;
		public static readonly int ERROR_CREATE_FAILED = 1631;
		public static readonly int ERROR_INSTALL_TEMP_UNWRITABLE = 1632;
		public static readonly int ERROR_INSTALL_PLATFORM_UNSUPPORTED = 1633;
		public static readonly int ERROR_INSTALL_NOTUSED = 1634;
		public static readonly int ERROR_PATCH_PACKAGE_OPEN_FAILED = 1635;
		public static readonly int ERROR_PATCH_PACKAGE_INVALID = 1636;
		public static readonly int ERROR_PATCH_PACKAGE_UNSUPPORTED = 1637;
		public static readonly int ERROR_PRODUCT_VERSION = 1638;
		public static readonly int ERROR_INVALID_COMMAND_LINE = 1639;
		public static readonly int ERROR_INSTALL_REMOTE_DISALLOWED = 1640;
		public static readonly int ERROR_SUCCESS_REBOOT_INITIATED = 1641;
		public static readonly int ERROR_PATCH_TARGET_NOT_FOUND = 1642;
		public static readonly int ERROR_PATCH_PACKAGE_REJECTED = 1643;
		public static readonly int ERROR_INSTALL_TRANSFORM_REJECTED = 1644;
		public static readonly int ERROR_INSTALL_REMOTE_PROHIBITED = 1645;
        /// <summary>
        /// Values from -7 to 5 used as the iState argument of MsiSetFeatureState.
        /// </summary>
        public static readonly int INSTALLSTATE_NOTUSED = -7;
		public static readonly int INSTALLSTATE_BADCONFIG = -6;
		public static readonly int INSTALLSTATE_INCOMPLETE = -5;
		public static readonly int INSTALLSTATE_SOURCEABSENT = -4;
		public static readonly int INSTALLSTATE_MOREDATA = -3;
		public static readonly int INSTALLSTATE_INVALIDARG = -2;
		public static readonly int INSTALLSTATE_UNKNOWN = -1;
		public static readonly int INSTALLSTATE_BROKEN = 0;
		public static readonly int INSTALLSTATE_ADVERTISED = 1;
		/// <summary>
		/// Shares the value 1 with INSTALLSTATE_ADVERTISED, so an int compared against either name
		/// matches both.
		/// </summary>
		public static readonly int INSTALLSTATE_REMOVED = 1;
		public static readonly int INSTALLSTATE_ABSENT = 2;
		public static readonly int INSTALLSTATE_LOCAL = 3;
		public static readonly int INSTALLSTATE_SOURCE = 4;
		public static readonly int INSTALLSTATE_DEFAULT = 5;
		/// <summary>
		/// Property names for the szProperty argument of MsiGetProductInfo; the native call sees
		/// only the string values, not the field names.
		/// </summary>
		public static readonly string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
		public static readonly string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
		public static readonly string INSTALLPROPERTY_HELPLINK = "HelpLink";
		public static readonly string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";
		public static readonly string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
		public static readonly string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";
		public static readonly string INSTALLPROPERTY_INSTALLDATE = "InstallDate";
		public static readonly string INSTALLPROPERTY_PUBLISHER = "Publisher";
		public static readonly string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
		public static readonly string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";
		public static readonly string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";
		public static readonly string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";
		public static readonly string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";

		/// <summary>
		/// Reads a named property from the installer session and returns its text, or throws if it
		/// cannot be read.
		/// </summary>
		public static string tsMsiGetProperty(uint hInstall, string szName)
		{
			int cchBuf;
			// With zero capacity, any non-empty value is too large for the buffer, so this first
			// call is expected to return ERROR_MORE_DATA with cchBuf holding the value's length.
			StringBuilder sbBuf = new StringBuilder(0);
			int iResult = MsiGetProperty(hInstall, szName, sbBuf, out cchBuf);
			// Only ERROR_MORE_DATA leads to the retry; any other failure goes straight to the
			// check below.
			if (iResult == ERROR_MORE_DATA)
			{
				// The reported length leaves out the terminating null, so it is raised by one
				// before sizing the buffer; for a value of 5 characters, cchBuf becomes 6.
				sbBuf = new StringBuilder(++cchBuf);
				iResult = MsiGetProperty(hInstall, szName, sbBuf, out cchBuf);
			}
			// There is only one retry. If the second call still fails, including a second
			// ERROR_MORE_DATA, a plain Exception naming the property is thrown and the native
			// error code is not kept.
			if (iResult != ERROR_SUCCESS)
				throw new Exception(String.Format (
					"Could not retrieve property info for {0}", szName));
			// ToString returns the characters the call wrote, up to the terminating null.
			return sbBuf.ToString();
		}
	}
}	
