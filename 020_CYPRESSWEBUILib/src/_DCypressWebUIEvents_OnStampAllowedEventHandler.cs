/*
 * Handler signature that receives one input-only int and returns nothing.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnStampAllowedEventHandler([System.Runtime.InteropServices.In()] int lStampAllowed);
}
