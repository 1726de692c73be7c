/*
 * Handler signature with an int stamp type and a VARIANT return code passed both in and out.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnInactiveStampClickedEventHandler(int lStampType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvlRetCode);
}
