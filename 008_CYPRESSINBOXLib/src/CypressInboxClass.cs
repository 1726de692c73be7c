/*
 * Wraps a COM control so managed code can use its dispatch members. Creating the class creates the
 * native object through the class ID on its attributes. Every method, property and event is
 * extern, so the runtime forwards each call to the control by its DispId. Many methods take a
 * bsDBName string together with an lDocID int. Most return their data through object out or ref
 * parameters that carry VARIANTs. Methods keep the control's int return, properties do not, and
 * events connect through the source interface named on the class.
 */
namespace CYPRESSINBOXLib {
    /// <summary>
    /// ComImport together with the Guid makes new CypressInboxClass() create the registered COM
    /// class, not an ordinary managed object. ComSourceInterfaces names the outgoing interface that
    /// the event members at the end are wired to; its string ends in null characters, as that
    /// attribute's list format requires. The short casts are the numeric forms of TypeLibTypeFlags
    /// and ClassInterfaceType. The ClassInterfaceType value is 0, which is None, so no extra class
    /// interface is generated and callers reach the members through the declared interfaces or this
    /// class.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComSourceInterfaces("CYPRESSINBOXLib._DCypressInboxEvents\0\0")]
    [System.Runtime.InteropServices.Guid("9F73A958-3084-11D3-8C1B-006008B059FF")]
    [System.Runtime.InteropServices.TypeLibType(((short)(34)))]
    [System.Runtime.InteropServices.ClassInterface(((short)(0)))]
    public class CypressInboxClass : CYPRESSINBOXLib._DCypressInbox, CYPRESSINBOXLib.CypressInbox, CYPRESSINBOXLib._DCypressInboxEvents_Event {
        
        /// <summary>
        /// Both arguments are plain ints passed by value, and nothing here checks them. PreserveSig
        /// keeps the int the control returns, so whatever status it reports comes back as this
        /// value instead of being turned into a COMException by the runtime. That value has to be
        /// checked here and in every method below that carries the same attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        public virtual extern int ShowButton([System.Runtime.InteropServices.InAttribute()] int lButtonID, [System.Runtime.InteropServices.InAttribute()] int lShow);
        
        /// <summary>
        /// Takes the same two-int shape as ShowButton. Out-of-range lButtonID or lState values
        /// reach the control unchanged, so any range rule lives in the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        public virtual extern int SetButtonState([System.Runtime.InteropServices.InAttribute()] int lButtonID, [System.Runtime.InteropServices.InAttribute()] int lState);
        
        /// <summary>
        /// Takes no arguments, so anything it acts on comes from the control's own state, set
        /// through the properties and Set calls in this class; the int is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        public virtual extern int InvokeRoute();
        
        /// <summary>
        /// Parameters marshaled as Struct arrive as VARIANTs converted to object, and their runtime
        /// types are whatever the control stores. Cast or convert them instead of assuming string
        /// and int. Because they are out parameters, no value is sent in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        public virtual extern int GetActiveDocument([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbsDBName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlDocID);
        
        /// <summary>
        /// The bitmap and data arguments travel as VARIANTs, so any object the marshaler can
        /// convert is accepted, and only the control judges the contents. A byte[], for example,
        /// becomes a SAFEARRAY of bytes. The same three leading arguments appear in GetStamp,
        /// ClearStamp, SetStampActive, StampExists and GetStampTextData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern int SetStamp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] int lStampType, [System.Runtime.InteropServices.InAttribute()] int lTransparent, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vbaStampBitmap, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vbaStampData);
        
        /// <summary>
        /// Returns the two payloads that SetStamp sends, through out VARIANTs. A SAFEARRAY arrives
        /// as a managed array, and an empty VARIANT arrives as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        public virtual extern int GetStamp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbaStampBitmap, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbaStampData);
        
        /// <summary>
        /// BStr marshaling copies each string into a native BSTR for the duration of the call, and
        /// a null string goes over as a null BSTR; this holds for every BStr parameter in the
        /// class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        public virtual extern int ClearStamp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] int lStampType);
        
        /// <summary>
        /// lSetActive is an int, not a bool, so zero and nonzero values are passed exactly as
        /// given, and the control decides which value means active.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        public virtual extern int SetStampActive([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] int lStampType, [System.Runtime.InteropServices.InAttribute()] int lSetActive);
        
        /// <summary>
        /// The icon handle is declared as a 32-bit int carrying the stdole OLE_HANDLE alias, so an
        /// IntPtr handle has to be converted to int before the call. lIconSize is forwarded
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern int SetApplicationIcon([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] int hIcon, [System.Runtime.InteropServices.InAttribute()] int lIconSize);
        
        /// <summary>
        /// The int return already carries the status, so the page number comes back separately as
        /// an object. JumpToPage takes a plain int, so convert this value before passing it back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        public virtual extern int GetCurrPageNum([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlPageNum);
        
        /// <summary>
        /// The page number is forwarded unchanged. Whether numbering starts at zero or one is up to
        /// the control, so base any target on a value GetCurrPageNum reported.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        public virtual extern int JumpToPage([System.Runtime.InteropServices.InAttribute()] int lPageNum);
        
        /// <summary>
        /// Chooses a document by index, not by database name and document ID. GetSelectedDocument
        /// takes an index under the same name, and NumDocumentsSelected returns its count as an
        /// object, so a loop has to convert that count first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        public virtual extern int SetActiveDocument([System.Runtime.InteropServices.InAttribute()] int lDocIndex);
        
        /// <summary>
        /// The count arrives boxed in a VARIANT. An empty VARIANT comes back as null, and
        /// Convert.ToInt32(null) gives 0, so converting this way treats "no value" as zero
        /// documents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        public virtual extern int NumDocumentsSelected([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlNumDocs);
        
        /// <summary>
        /// Gives the same pair of out values as GetActiveDocument, but for the entry chosen by
        /// lDocIndex. The index is not checked against NumDocumentsSelected here, so an
        /// out-of-range value goes to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        public virtual extern int GetSelectedDocument([System.Runtime.InteropServices.InAttribute()] int lDocIndex, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbsDBName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlDocID);
        
        /// <summary>
        /// Names and values come back as two separate VARIANTs; SAFEARRAYs become managed arrays.
        /// Nothing in the signature ties element i of one to element i of the other, so matching
        /// them up is left to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public virtual extern int GetDocumentIndexes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexNames, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexValues);
        
        /// <summary>
        /// Names and values go in as two parallel objects marshaled to VARIANTs; two string[]
        /// arrays, for example, become SAFEARRAYs of BSTR. Their lengths are not compared here, so
        /// a mismatch is passed to the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        public virtual extern int SetDocumentIndexes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexNames, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexValues);
        
        /// <summary>
        /// All three ints are forwarded unchanged; their meaning lives in the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        public virtual extern int PropertyTabsDisplay([System.Runtime.InteropServices.InAttribute()] int lDlgID, [System.Runtime.InteropServices.InAttribute()] int lTabID, [System.Runtime.InteropServices.InAttribute()] int lDisplay);
        
        /// <summary>
        /// The count and the names array come back as two independent VARIANTs, and this signature
        /// does not link one to the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        public virtual extern int GetSecurityRoles([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlNumOfRoles, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaRoleNameArray);
        
        /// <summary>
        /// ClearDocumentSecurityRole takes the identical three arguments in the same order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        public virtual extern int SetDocumentSecurityRole([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDocDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsRoleName);
        
        /// <summary>
        /// Under PreserveSig, the int result is the only sign of whether the delete succeeded,
        /// because an error is not raised as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        public virtual extern int DeleteDocument([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [System.Runtime.InteropServices.InAttribute()] int lDocID);
        
        /// <summary>
        /// Two BSTR arguments; the status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        public virtual extern int ShowIndexInCreatorColumn([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsIndexName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsColumnName);
        
        /// <summary>
        /// Unlike the document-level index calls, this takes no database name or document ID, only
        /// a key, a value and an int page option. What it applies to therefore comes from the
        /// control's current state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        public virtual extern int DoDataIndex([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string IndexKey, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string IndexValue, [System.Runtime.InteropServices.InAttribute()] int PageOption);
        
        /// <summary>
        /// These parameters have no InAttribute, but by-value arguments are in-only by default, so
        /// they marshal the same way as in the methods that have it. Passing null for vIndexValue
        /// sends an empty VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        public virtual extern int ClearDocumentIndex([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsIndexName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vIndexValue);
        
        /// <summary>
        /// The result is a ref parameter, not out, so C# requires the variable to be assigned
        /// before the call, and its current value is marshaled in as well as read back.
        /// Initializing it to null sends an empty VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        public virtual extern int StampExists([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvlExists);
        
        /// <summary>
        /// Same three arguments as SetDocumentSecurityRole. The missing InAttribute makes no
        /// difference for by-value parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        public virtual extern int ClearDocumentSecurityRole([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDocDBName, int lDocID, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsRoleName);
        
        /// <summary>
        /// The metadata is a single BSTR rather than a VARIANT, so only text goes through this
        /// call. GetMetaData hands it back wrapped in an object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        public virtual extern int SetMetaData([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsMetaData);
        
        /// <summary>
        /// Reads through a ref VARIANT, so as with StampExists the variable must be assigned first
        /// and its incoming value is sent too. Convert the result to string before using it as
        /// text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        public virtual extern int GetMetaData([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvbsMetaData);
        
        /// <summary>
        /// Takes only the document key and returns only the status.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        public virtual extern int ClearMetaData([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID);
        
        /// <summary>
        /// lTimeOutSec is forwarded unchanged, so zero or negative values reach the control as
        /// given. Nothing in this class records that a lock is held, so pairing each successful
        /// acquire with ReleaseDocLock, including on exception paths, is the caller's job.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        public virtual extern int AcquireDocLock(int lTimeOutSec);
        
        /// <summary>
        /// Takes no arguments, so from managed code nothing ties a release to a particular
        /// AcquireDocLock call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        public virtual extern int ReleaseDocLock();
        
        /// <summary>
        /// No argument says what this acts on, so its target comes from the control's state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        public virtual extern int DeleteSelectedDTIC();
        
        /// <summary>
        /// InvokePrint, InvokeEmail and InvokeFax take no arguments and return only a status. The
        /// events OnPrint, OnEmail and OnFax near the end are separate members that handlers
        /// subscribe to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        public virtual extern int InvokePrint();
        
        /// <summary>
        /// No arguments; the status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(64)]
        public virtual extern int InvokeEmail();
        
        /// <summary>
        /// No arguments; the status is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        public virtual extern int InvokeFax();
        
        /// <summary>
        /// Takes the same key and transparency arguments as SetStamp, but passes a file name and
        /// the data as two BSTRs instead of VARIANT payloads. The path string is forwarded
        /// unchanged, so the control, not this class, interprets relative paths.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(66)]
        public virtual extern int SetStampWithFile([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, int lStampType, int lTransparent, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsFileName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsData);
        
        /// <summary>
        /// Another ref VARIANT, so assign the variable before the call. The text comes back as an
        /// object that needs converting to string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        public virtual extern int GetStampTextData([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, int lDocID, int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvbsData);
        
        /// <summary>
        /// Two BSTR names and no database or document argument, so what gets routed comes from the
        /// control's state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(69)]
        public virtual extern int RouteToInbox([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string recipName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string inboxName);
        
        /// <summary>
        /// No out parameter, so the int the control returns is the whole answer, passed back
        /// unchanged under PreserveSig.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        public virtual extern int GetDocumentType();
        
        /// <summary>
        /// Takes the same parallel names and values VARIANTs as SetDocumentIndexes, but no database
        /// name or document ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        public virtual extern int SetCurrPageIndexes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexNames, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexValues);
        
        /// <summary>
        /// Returns two parallel out VARIANTs, the same shape GetDocumentIndexes uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        public virtual extern int GetCurrPageIndexes([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexNames, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexValues);
        
        /// <summary>
        /// The value travels as a VARIANT next to the BSTR name; null sends an empty VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        public virtual extern int ClearCurrPageIndex([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsIndexName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vIndexValue);
        
        /// <summary>
        /// -552 is the standard OLE dispatch ID for an about box. This is the only method that
        /// returns void, so no status reaches the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-552)]
        public virtual extern void AboutBox();
        
        /// <summary>
        /// The control's properties and events, forwarded by the runtime like the methods above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern string RecipDbase { get; set; }
        /// <summary>
        /// Properties carry no PreserveSig, so the runtime turns a failing get or set into an
        /// exception instead of a return value, the opposite of the methods above. Methods and
        /// properties share one DispId numbering, and each number appears only once in the class.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern int RecipID { get; set; }
        /// <summary>
        /// FolderID and DticID are doubles while RecipID is an int, so these values need explicit
        /// conversion wherever an int is expected.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern double FolderID { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern double DticID { get; set; }
        /// <summary>
        /// ShowAllRecip, ShowStickyNote and ShowRecentDTIC are short, not bool, so they take
        /// numbers; ShowBrowserTree is the only bool property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern short ShowAllRecip { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern short ShowStickyNote { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern short ShowRecentDTIC { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern string LogonDomain { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern string DticLink { get; set; }
        /// <summary>
        /// The control parses this string's format; this class passes it through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern string ToolbarButtons { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern string DocuVault { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern short FontLoading { get; set; }
        /// <summary>
        /// The three background colors are strings, so converting to or from any color type is up
        /// to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern string TreeBGColor { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern string ListBGColor { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern string DocBGColor { get; set; }
        /// <summary>
        /// The four column header strings are set independently, and no member here links them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern string ColHdrCreator { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern string ColHdrCreated { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        public virtual extern string ColHdrTitle { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern string ColHdrSubject { get; set; }
        /// <summary>
        /// Forwarded as a plain int; nothing here checks its range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern int ImageQuality { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern string LogonDlgTitle { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        public virtual extern string LogoffDlgTitle { get; set; }
        /// <summary>
        /// Both ToolbarPos and EmailClient are short, so int values need a cast when assigned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        public virtual extern short ToolbarPos { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        public virtual extern short EmailClient { get; set; }
        /// <summary>
        /// DispIds 44 and 45 fall between method IDs because the numbering is shared. Each ID must
        /// match the control's type library for a call to reach the right member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        public virtual extern short LogoffOnLeave { get; set; }
        /// <summary>
        /// ToolbarVisible is an int while LogoffOnLeave is a short, so the two take different
        /// numeric types.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        public virtual extern int ToolbarVisible { get; set; }
        /// <summary>
        /// Forwarded as a plain int with no range check here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        public virtual extern int RefreshInterval { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        public virtual extern string InitOutputRecipCrit { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        public virtual extern string DocumentTitle { get; set; }
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        public virtual extern string DocumentTicketTitle { get; set; }
        /// <summary>
        /// Typed int, not bool, so any integer value is passed to the control unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        public virtual extern int EnableDocLevelMetaData { get; set; }
        /// <summary>
        /// In COM interop, bool marshals as VARIANT_BOOL by default, so true and false map to the
        /// control's own true and false values.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        public virtual extern bool ShowBrowserTree { get; set; }
        /// <summary>
        /// Events have no DispId here. Adding or removing a handler goes through the runtime, which
        /// connects it to the control's outgoing interface named by ComSourceInterfaces on the
        /// class.
        /// </summary>
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEventHandler OnButtonClicked;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnRouteEventHandler OnRoute;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnEmailEventHandler OnEmail;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnPrintEventHandler OnPrint;
        /// <summary>
        /// Each handler's parameters are set by its delegate type, so handler code depends on those
        /// signatures, not on anything in this class.
        /// </summary>
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
        /// <summary>
        /// OnStampActivate, OnStampAllowed and RequestActivatingStamp are separate events, each
        /// with its own delegate type, so subscribing to one does not attach a handler to the
        /// others.
        /// </summary>
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEventHandler OnStampActivate;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEventHandler AfterPageChange;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnFaxEventHandler OnFax;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEventHandler OnSelectionChanged;
        /// <summary>
        /// The clicked and double-clicked inactive-stamp events are separate members, so a handler
        /// on one does not receive the other.
        /// </summary>
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEventHandler OnStampAllowed;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
        /// <summary>
        /// The last event member; like the others it has no body, and the runtime supplies the add
        /// and remove behavior.
        /// </summary>
        public virtual extern event CYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEventHandler AfterTicketViewChange;
    }
}
