/*
 * Handler signature with an input-only stamp type and an out VARIANT return code, so the handler
 * must assign it.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler([System.Runtime.InteropServices.In()] int lStampType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlRetCode);
}
