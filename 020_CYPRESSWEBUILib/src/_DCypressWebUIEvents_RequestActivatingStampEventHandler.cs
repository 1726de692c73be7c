/*
 * Handler signature with an int stamp type and a by-reference VARIANT return code the handler may
 * read and replace.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_RequestActivatingStampEventHandler(int lStampType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvlRetCode);
}
