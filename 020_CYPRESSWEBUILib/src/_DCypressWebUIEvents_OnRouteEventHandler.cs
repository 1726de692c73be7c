/*
 * Handler signature with a single out VARIANT return code that every handler must assign.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnRouteEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvRetCode);
}
