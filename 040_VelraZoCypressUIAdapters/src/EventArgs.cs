/*
 * Defines the data objects passed with the adapter's document, page, batch, stamp, toolbar, output
 * and scan-tree events, each one a subclass of System.EventArgs. Every class takes its values
 * through a constructor, keeps them in private fields and exposes each through a property whose
 * setter stores the new value without any check. An args object is a reference type, so any code
 * holding the same instance sees a value a handler writes back. That is how the object-typed
 * ReturnCode and int-typed CanCancel members can carry an answer from a handler. No class
 * validates or converts its inputs, so null names and any integer are stored exactly as given.
 */
using System;

using static VelraZo.CypressUIAdapters.CypressAdapter;

namespace VelraZo.CypressUIAdapters
{
    #region Ouch

    /// <summary>
    /// Provides data for the DocumentChanged event.
    /// </summary>
    public class DocumentChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Database name for the changed document, kept as passed, null included, since neither
        /// constructor checks it.
        /// </summary>
        private string _dbName;
        private int _docId;
        private bool _forceRefresh;
        /// <summary>
        /// Only the four-argument constructor fills this field, so after the three-argument
        /// constructor it stays null until QueueName is assigned.
        /// </summary>
        private string _qName;

        /// <summary>
        /// Use this form when no queue applies. For example, new DocumentChangedEventArgs("db", 42,
        /// true) yields DocId 42, ForceRefresh true and QueueName null.
        /// </summary>
        public DocumentChangedEventArgs(string dbName, int docId, bool forceRefresh)
        {
            _dbName = dbName;
            _docId = docId;
            _forceRefresh = forceRefresh;
        }

        /// <summary>
        /// Repeats the three-argument body instead of chaining to it, so a field added to one
        /// constructor must also be assigned in the other or it will differ between the two forms.
        /// </summary>
        public DocumentChangedEventArgs(string dbName, int docId, bool forceRefresh, string qName)
        {
            _dbName = dbName;
            _docId = docId;
            _forceRefresh = forceRefresh;
            _qName = qName;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            // Every setter here only overwrites the field, so a handler that changes DBName
            // changes it for any later reader of the same instance.
            set
            {
                _dbName = value;
            }
        }

        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }
        }

        /// <summary>
        /// A plain flag carried to handlers; nothing in this class reads or acts on it.
        /// </summary>
        public bool ForceRefresh
        {
            get
            {
                return _forceRefresh;
            }
            set
            {
                _forceRefresh = value;
            }
        }

        public string QueueName
        {
            get
            {
                return _qName;
            }
            set
            {
                _qName = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the PageChanged event.
    /// </summary>
    public class PageChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Fields without an access modifier are private by default in C#, the same as the
        /// explicitly private fields in the other classes.
        /// </summary>
        string _dbName;
        int _docId;
        int _pageNum;

        /// <summary>
        /// The page number is stored as given; no lower bound and no zero- or one-based convention
        /// is enforced here.
        /// </summary>
        public PageChangedEventArgs(string dbName, int docId, int pageNum)
        {
            _dbName = dbName;
            _docId = docId;
            _pageNum = pageNum;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }
        }

        public int PageNum
        {
            get
            {
                return _pageNum;
            }
            set
            {
                _pageNum = value;
            }
        }

    }

    /// <summary>
    /// Provides data for the DocumentChanging event.
    /// </summary>
    public class DocumentChangingEventArgs : System.EventArgs
    {
        /// <summary>
        /// An int rather than a bool, so no set of allowed values is enforced; whatever the raiser
        /// passes comes back unchanged from CanCancel.
        /// </summary>
        string _dbName;
        int _canCancel;
        int _docId;
        /// <summary>
        /// Typed as object so it can hold any result; assigning an int or other value type boxes
        /// it, and readers must cast it back to the right type.
        /// </summary>
        object _retCode;

        /// <summary>
        /// The parameters run dbName, docId, canCancel, retCode, which is not the field order.
        /// Since docId and canCancel are both int, swapping them at a call site still compiles:
        /// passing ("db", 1, 9, null) gives DocId 9 and CanCancel 1 if the caller meant the
        /// reverse.
        /// </summary>
        public DocumentChangingEventArgs(string dbName, int docId, int canCancel, object retCode) 
        {
            _dbName = dbName;
            _docId = docId;
            _canCancel = canCancel;
            _retCode = retCode;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int CanCancel
        {
            get
            {
                return _canCancel;
            }
            set
            {
                _canCancel = value;
            }
        }

        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }
        }

        /// <summary>
        /// This is the read-write slot through which a handler can hand a result back to whoever
        /// holds this instance. It starts as the retCode given to the constructor.
        /// </summary>
        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }   
    }

    /// <summary>
    /// Provides data for the OnButtonClicked event.
    /// </summary>
    public class OnButtonClickedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Identifies which toolbar button raised the event; the value is stored and returned with
        /// no mapping.
        /// </summary>
        private ToolbarButtonVals _tlbrButton;

        /// <summary>
        /// Stores the button value as passed; the setter below lets a handler replace it on the
        /// shared instance.
        /// </summary>
        public OnButtonClickedEventArgs(ToolbarButtonVals tlbrButton) 
        {
            _tlbrButton = tlbrButton;
        }

        public ToolbarButtonVals ToolbarButton
        {
            get
            {
                return _tlbrButton;
            }
            set
            {
                _tlbrButton = value;
            }
        }     
    }

    /// <summary>
    /// Provides data for the OnEmail event.
    /// </summary>
    public class OnEmailEventArgs : System.EventArgs
    {
        /// <summary>
        /// The OnEmail, OnFax, OnPrint, OnRoute and OnReleased classes share this exact shape: one
        /// object ReturnCode set by the constructor. They differ only in their type name.
        /// </summary>
        private object _retCode;

        public OnEmailEventArgs(object retCode)
        {
            _retCode = retCode;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            // Assigning here replaces the initial code passed to the constructor; the last handler
            // to write wins if several handlers share the instance.
            set
            {
                _retCode = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the OnFax event.
    /// </summary>
    public class OnFaxEventArgs : System.EventArgs
    {
        /// <summary>
        /// Same single result slot as the email args, kept as a separate type for the fax event.
        /// </summary>
        private object _retCode;

        public OnFaxEventArgs(object retCode)
        {
            _retCode = retCode;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }    
    }

    /// <summary>
    /// Provides data for the OnPrint event.
    /// </summary>
    public class OnPrintEventArgs : System.EventArgs
    {
        /// <summary>
        /// Same single result slot, kept as a separate type for the print event.
        /// </summary>
        private object _retCode;

        public OnPrintEventArgs(object retCode)
        {
            _retCode = retCode;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }   
    }

    /// <summary>
    /// Provides data for the OnRoute event.
    /// </summary>
    public class OnRouteEventArgs : System.EventArgs
    {
        /// <summary>
        /// Same single result slot, kept as a separate type for the route event.
        /// </summary>
        private object _retCode;

        public OnRouteEventArgs(object retCode)
        {
            _retCode = retCode;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        } 
    }
    

    /// <summary>
    /// Provides data for the OnInactiveStampDblClicked event.
    /// </summary>
    public class OnInactiveStampDblClickedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Holds both a result slot and the stamp type. The stamp type is a raw int with no range
        /// check here.
        /// </summary>
        object _retCode;
        int _stampType;

        /// <summary>
        /// Takes retCode first and stampType second, the reverse of OnStampActivatedEventArgs and
        /// RequestActivatingStampEventArgs. Because an int converts to object, a wrong order still
        /// compiles: new OnInactiveStampDblClickedEventArgs(3, 0) gives ReturnCode as boxed 3 and
        /// StampType 0.
        /// </summary>
        public OnInactiveStampDblClickedEventArgs(object retCode, int stampType) 
        {
            _retCode = retCode;
            _stampType = stampType;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }

        public int StampType
        {
            get
            {
                return _stampType;
            }
            set
            {
                _stampType = value;
            }
        }
    }
    
    /// <summary>
    /// Has the same members and the same retCode-then-stampType constructor order as the
    /// double-click class; the two differ only in type.
    /// </summary>
    public class OnInactiveStampClickedEventArgs : System.EventArgs
    {

        object _retCode;
        int _stampType;

        /// <summary>
        /// Same argument order trap as the double-click constructor: the object parameter comes
        /// first and silently accepts a boxed stamp type.
        /// </summary>
        public OnInactiveStampClickedEventArgs(object retCode, int stampType)
        {
            _retCode = retCode;
            _stampType = stampType;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }

        public int StampType
        {
            get
            {
                return _stampType;
            }
            set
            {
                _stampType = value;
            }

        }
    }

    /// <summary>
    /// Carries one int and no result slot. Any int value, including negatives, is stored, since
    /// nothing limits it to a yes/no value.
    /// </summary>
    public class OnStampAllowedEventArgs : System.EventArgs
    {
        private int _stampAllowed;

        public OnStampAllowedEventArgs(int stampAllowed)
        {
            _stampAllowed = stampAllowed;
        }

        /// <summary>
        /// Settable like the other members, so a handler can change StampAllowed on the shared
        /// instance.
        /// </summary>
        public int StampAllowed
        {
            get
            {
                return _stampAllowed;
            }
            set
            {
                _stampAllowed = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the OnStampActivated event.
    /// </summary>
    public class OnStampActivatedEventArgs : System.EventArgs
    {
        private string _dbName;
        private int _docId;
        private int _stampType;
        private object _retCode;

        /// <summary>
        /// Takes stampType before retCode, unlike the two inactive-stamp classes above; callers
        /// moving between these types must reorder their arguments.
        /// </summary>
        public OnStampActivatedEventArgs(string dbName, int docId, int stampType,
            object retCode)
        {
            _dbName = dbName;
            _docId = docId;
            _stampType = stampType;
            _retCode = retCode;
        }

        /// <summary>
        /// Gets a string of the current active database.
        /// </summary>
        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        /// <summary>
        /// Gets the ID number of the document that is being stamped.
        /// </summary>
        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }
        }

        /// <summary>
        /// Gets the stamp type value that corresponds to the stamp being applied.
        /// </summary>
        public int StampType
        {
            get
            {
                return _stampType;
            }
            set
            {
                _stampType = value;
            }
        }

        /// <summary>
        /// Gets the return code value that you will set based on the results of your own processing of the event.
        /// </summary>
        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the OnSelectionChanged event.
    /// </summary>
    public class OnSelectionChangedEventArgs : System.EventArgs
    {

        /// <summary>
        /// The selection type is a plain int with no enum behind it in this class.
        /// </summary>
        private int _currSelType;
        private string _dbName;
        private int _docId;

        /// <summary>
        /// Puts the selection type first and the database name second, unlike most classes here,
        /// which start with dbName. A call written in the usual order will not compile, since a
        /// string cannot go into the first int parameter.
        /// </summary>
        public OnSelectionChangedEventArgs(int currSelType, string dbName, int docId) 
        {
            _currSelType = currSelType;
            _dbName = dbName;
            _docId = docId;
        }

        public int CurrentSelectionType
        {
            get
            {
                return _currSelType;
            }
            set
            {
                _currSelType = value;
            }
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }

        }

    }

    /// <summary>
    /// Provides data for the BatchChanged event.
    /// </summary>
    public class BatchChangedEventArgs : System.EventArgs
    {
        private string _dbName;
        private int _batchId;
        private string _queueName;

        /// <summary>
        /// Assigns through the properties rather than the fields. Each setter only stores the
        /// value, so the result is the same as direct assignment today, but any logic later added
        /// to a setter would also run during construction.
        /// </summary>
        public BatchChangedEventArgs(string dbName, int batchId, string queueName)
        {
            DBName = dbName;
            BatchId = batchId;
            QueueName = queueName;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }

        }

        public string QueueName
        {
            get
            {
                return _queueName;
            }
            set
            {
                _queueName = value;
            }

        }
    }

    /// <summary>
    /// Provides data for the BatchPageChanged event.
    /// </summary>
    public class BatchPageChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Two page numbers are kept side by side, and nothing here relates or checks them against
        /// each other.
        /// </summary>
        private string _dbName;
        private int _batchId;
        private int _displayPageNum;
        private int _logicalPageNum;

        /// <summary>
        /// For example, ("db", 7, 2, 5) gives BatchId 7, DisplayPageNum 2 and LogicalPageNum 5, and
        /// no check requires the two page numbers to agree.
        /// </summary>
        public BatchPageChangedEventArgs(string dbName, int batchId, 
            int displayPageNum, int logicalPageNum)
        {
            _dbName = dbName;
            _batchId = batchId;
            _displayPageNum = displayPageNum;
            _logicalPageNum = logicalPageNum;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }

        }

        public int DisplayPageNum
        {
            get
            {
                return _displayPageNum;
            }
            set
            {
                _displayPageNum = value;
            }
        }

        public int LogicalPageNum
        {
            get
            {
                return _logicalPageNum;
            }
            set
            {
                _logicalPageNum = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the BatchChanging event.
    /// </summary>
    public class BatchChangingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Mirrors DocumentChangingEventArgs with a batch id in place of a document id, with the
        /// same int CanCancel and object ReturnCode.
        /// </summary>
        string _dbName;
        int _batchId;
        int _canCancel;
        object _retCode;

        /// <summary>
        /// Same parameter order as the document form. batchId and canCancel are both int, so
        /// swapping them compiles without error.
        /// </summary>
        public BatchChangingEventArgs(string dbName, int batchId, int canCancel, 
            object retCode) 
        {
            _dbName = dbName;
            _batchId = batchId;
            _canCancel = canCancel;
            _retCode = retCode;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }
        }

        public int CanCancel
        {
            get
            {
                return _canCancel;
            }
            set
            {
                _canCancel = value;
            }
        }  
      
        /// <summary>
        /// A handler's result for the batch change goes here; the initial value is the retCode
        /// given to the constructor.
        /// </summary>
        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }  
    }

    /// <summary>
    /// Provides data for the OnReleased event.
    /// </summary>
    public class OnReleasedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Single result slot for the released event, with the same shape as the other output args.
        /// </summary>
        private object _retCode;

        public OnReleasedEventArgs(object retCode) 
        {
            _retCode = retCode;
        }

        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }  
    }

    /// <summary>
    /// Provides data for the RequestActivatingStamp event.
    /// </summary>
    public class RequestActivatingStampEventArgs : System.EventArgs
    {
        /// <summary>
        /// The stamp type that is being requested, kept as a raw int.
        /// </summary>
        private int _stampType;
        private object _retCode;

        /// <summary>
        /// stampType comes first and retCode second, matching OnStampActivatedEventArgs but not the
        /// inactive-stamp classes.
        /// </summary>
        public RequestActivatingStampEventArgs(int stampType, 
            object retCode)
        {
            _stampType = stampType;
            _retCode = retCode;
        }

        public int StampType
        {
            get
            {
                return _stampType;
            }
            set
            {
                _stampType = value;
            }
        }
     
        public object ReturnCode
        {
            get
            {
                return _retCode;
            }
            set
            {
                _retCode = value;
            }
        }    
    }

    /// <summary>
    /// Provides data for the PageCountChanged event.
    /// </summary>
    public class PageCountChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The page count is stored as given, so zero or a negative number passes through
        /// unchanged.
        /// </summary>
        private string _dbName;
        private int _batchId;
        private int _pageCount;

        /// <summary>
        /// Takes a batch id, not a document id, even though the count refers to pages.
        /// </summary>
        public PageCountChangedEventArgs(string dbName, int batchId, int pageCount) 
        {
            _dbName = dbName;
            _batchId = batchId;
            _pageCount = pageCount;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }
        }

        public int PageCount
        {
            get
            {
                return _pageCount;
            }
            set
            {
                _pageCount = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the PageMoving event.
    /// </summary>
    public class PageMovingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries only the database name and batch id; no page number or position is included.
        /// </summary>
        private string _dbName;
        private int _batchId;

        public PageMovingEventArgs(string dbName, int batchId) 
        {
            _dbName = dbName;
            _batchId = batchId;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the PageMoved event.
    /// </summary>
    public class PageMovedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Has the same members as PageMovingEventArgs, so the two can only be told apart by their
        /// type.
        /// </summary>
        private string _dbName;
        private int _batchId;

        public PageMovedEventArgs(string dbName, int batchId)
        {
            _dbName = dbName;
            _batchId = batchId;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the DocStatusChanged event.
    /// </summary>
    public class DocStatusChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The status is a raw int, and no mapping to named states exists in this class.
        /// </summary>
        private string _dbName;
        private int _docId;
        private int _docStatus;

        /// <summary>
        /// Stores the status code as given, with no check against any known list.
        /// </summary>
        public DocStatusChangedEventArgs(string dbName, int docId, int docStatus)
        {
            _dbName = dbName;
            _docId = docId;
            _docStatus = docStatus;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int DocId
        {
            get
            {
                return _docId;
            }
            set
            {
                _docId = value;
            }
        }

        public int DocumentStatus
        {
            get
            {
                return _docStatus;
            }
            set
            {
                _docStatus = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the BatchNameChanged event.
    /// </summary>
    public class BatchNameChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Despite the event it serves, this class holds no name string, only the database and
        /// batch id, so a handler must look up the new name elsewhere.
        /// </summary>
        private string _dbName;
        private int _batchId;

        public BatchNameChangedEventArgs(string dbName, int batchId)
        {
            _dbName = dbName;
            _batchId = batchId;
        }

        public string DBName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public int BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                _batchId = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the TicketViewChange event.
    /// </summary>
    public class TicketViewChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// View type is a plain int, stored and returned unchanged.
        /// </summary>
        private int _viewType;

        public TicketViewChangeEventArgs(int viewType) 
        {
            _viewType = viewType;
        }

        public int ViewType
        {
            get
            {
                return _viewType;
            }
            set
            {
                _viewType = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the PageViewChanged event.
    /// </summary>
    public class PageViewChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The page view is a plain int with no range check.
        /// </summary>
        private int _pageView;

        public PageViewChangedEventArgs(int pageView)
        {
            _pageView = pageView;
        }

        public int PageView
        {
            get
            {
                return _pageView;
            }
            set
            {
                _pageView = value;
            }
        }
    }

    /// <summary>
    /// Provides data for the OnSelChanged event.
    /// </summary>
    public class OnSelChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Holds the kind of tree item now selected; there is no item name, unlike
        /// OnApplyEventArgs.
        /// </summary>
        private ScanTreeItemType _itemType;

        public OnSelChangedEventArgs(ScanTreeItemType itemType)
        {
            _itemType = itemType;
        }

        public ScanTreeItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                _itemType = value;
            }
        }  
    }

    /// <summary>
    /// Provides data for the OnApply event.
    /// </summary>
    public class OnApplyEventArgs : System.EventArgs
    {
        /// <summary>
        /// May be null or empty, since the constructor stores whatever it is given.
        /// </summary>
        private string _itemName;
        private ScanTreeItemType _itemType;

        /// <summary>
        /// The name comes before the type; both are stored directly into the fields.
        /// </summary>
        public OnApplyEventArgs(string itemName, ScanTreeItemType itemType)
        {
            _itemName = itemName;
            _itemType = itemType;
        }

        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
            }
        }

        public ScanTreeItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                _itemType = value;
            }
        }   
    }

    #endregion
}
