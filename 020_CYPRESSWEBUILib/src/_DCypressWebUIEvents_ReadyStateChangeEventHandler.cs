/*
 * Handler signature with no parameters and no return value, hidden from COM.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_ReadyStateChangeEventHandler();
}
