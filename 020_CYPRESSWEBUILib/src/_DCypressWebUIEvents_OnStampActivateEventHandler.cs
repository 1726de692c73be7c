/*
 * Handler signature with three inputs (a BSTR-marshalled name string, a document ID and a stamp
 * type) and a VARIANT return code given back through an out parameter; hidden from COM.
 */
namespace CYPRESSWEBUILib {
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DCypressWebUIEvents_OnStampActivateEventHandler([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.In()] int lDocID, [System.Runtime.InteropServices.In()] int lStampType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlRetCode);
}
