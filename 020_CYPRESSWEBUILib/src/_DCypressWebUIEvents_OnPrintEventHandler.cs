/*
 * Handler signature whose only parameter is an out VARIANT return code the handler must set.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnPrintEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvRetCode);
}
