/*
 * Defines event-argument holders and their matching handler delegates. Each class packs the values
 * of one event into public fields, and each delegate takes a sender plus one of those classes. The
 * constructors copy their parameters into the fields with no checks, so nulls, zeros and negative
 * ids pass through unchanged. Several classes also expose an object-typed return-code field, so a
 * handler can store a result in the very instance it was handed. None of the classes derive from
 * EventArgs, so handlers must match the specific delegate rather than the generic EventHandler.
 */
using System;
using System.Windows.Forms;


namespace AxCYPRESSINBOXLib
{
	//===========================================================================================================
	//- CLASSES
	
	
	//=====================================
	//- _DCypressInboxEvents_OnButtonClickedEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnButtonClickedEvent
		{
		/// <summary>
		/// Public and writable. All handlers attached to one delegate receive the same instance, so
		/// a change made by one handler is seen by the handlers that run after it.
		/// </summary>
		public System.Int32 lButtonID;
		
		/// <summary>
		/// Stores the id exactly as given, with no range check, so 0 or a negative value is kept as
		/// is.
		/// </summary>
		public _DCypressInboxEvents_OnButtonClickedEvent(System.Int32 lButtonID)
			{
			this.lButtonID = lButtonID;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnRouteEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnRouteEvent
		{
		/// <summary>
		/// Starts as null because the constructor sets nothing. A handler writes its result here,
		/// and since the class is a reference type the value stays visible to whoever created the
		/// instance.
		/// </summary>
		public System.Object pvRetCode;
		
		/// <summary>
		/// Takes no arguments and sets nothing, so a new instance holds only a null return slot.
		/// </summary>
		public _DCypressInboxEvents_OnRouteEvent()
			{
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnEmailEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnEmailEvent
		{
		/// <summary>
		/// Same pattern as the route event: it stays null until some handler assigns a value.
		/// </summary>
		public System.Object pvRetCode;
		
		/// <summary>
		/// This event carries no input values, so the constructor has nothing to copy.
		/// </summary>
		public _DCypressInboxEvents_OnEmailEvent()
			{
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnPrintEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnPrintEvent
		{
		/// <summary>
		/// Null on creation. Because the field is typed object, a handler may store any value, and
		/// readers must cast it back themselves.
		/// </summary>
		public System.Object pvRetCode;
		
		public _DCypressInboxEvents_OnPrintEvent()
			{
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_BeforeDocumentChangeEvent
	//==============================================================================================
	public class _DCypressInboxEvents_BeforeDocumentChangeEvent
		{
		/// <summary>
		/// Kept exactly as passed, including null or an empty string, because the class never
		/// inspects it.
		/// </summary>
		public System.String bsDBName;
		public System.Int32 lDocID;
		/// <summary>
		/// An int rather than a bool. The class only stores it and never acts on it, so any meaning
		/// given to particular values lies with the code that reads it.
		/// </summary>
		public System.Int32 lCanCancel;
		/// <summary>
		/// Not a constructor parameter, so it is null on every new instance until a handler sets
		/// it. Its name is pvlRetCode, unlike pvRetCode on the route, email and print classes, so
		/// code reading the two groups must use different field names.
		/// </summary>
		public System.Object pvlRetCode;
		
		/// <summary>
		/// The int parameters are copied in the same order as the fields. Swapping the last two
		/// arguments at a call site would still compile: passing (name, 1, 42) instead of (name,
		/// 42, 1) leaves lDocID at 1 and lCanCancel at 42.
		/// </summary>
		public _DCypressInboxEvents_BeforeDocumentChangeEvent(System.String bsDBName, System.Int32 lDocID, System.Int32 lCanCancel)
			{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lCanCancel = lCanCancel;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_AfterDocumentChangeEvent
	//==============================================================================================
	public class _DCypressInboxEvents_AfterDocumentChangeEvent
		{
		/// <summary>
		/// Unlike the before-change class, this one has no return field, so a handler has no slot
		/// in the instance through which to pass a result back.
		/// </summary>
		public System.String bsDBName;
		public System.Int32 lDocID;
		
		/// <summary>
		/// Copies both values with no validation. A null bsDBName stays null for every handler.
		/// </summary>
		public _DCypressInboxEvents_AfterDocumentChangeEvent(System.String bsDBName, System.Int32 lDocID)
			{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnStampActivateEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnStampActivateEvent
		{
		/// <summary>
		/// Same pair of name and document id as the document-change classes, stored the same way.
		/// </summary>
		public System.String bsDBName;
		public System.Int32 lDocID;
		/// <summary>
		/// Stored as given. The class attaches no meaning to particular values.
		/// </summary>
		public System.Int32 lStampType;
		/// <summary>
		/// Left null by the constructor, so a handler that sets nothing leaves it null.
		/// </summary>
		public System.Object pvlRetCode;
		
		/// <summary>
		/// Fills the three input fields in parameter order. The return-code field is deliberately
		/// not among the parameters.
		/// </summary>
		public _DCypressInboxEvents_OnStampActivateEvent(System.String bsDBName, System.Int32 lDocID, System.Int32 lStampType)
			{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lStampType = lStampType;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_AfterPageChangeEvent
	//==============================================================================================
	public class _DCypressInboxEvents_AfterPageChangeEvent
		{
		public System.String bsDBName;
		public System.Int32 lDocID;
		/// <summary>
		/// Stored unchecked, so a zero or negative page number is kept exactly as passed.
		/// </summary>
		public System.Int32 lPageNum;
		
		/// <summary>
		/// Takes the name first and then two ints. Passing the document id and page number in the
		/// wrong order would compile without complaint.
		/// </summary>
		public _DCypressInboxEvents_AfterPageChangeEvent(System.String bsDBName, System.Int32 lDocID, System.Int32 lPageNum)
			{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lPageNum = lPageNum;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnFaxEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnFaxEvent
		{
		/// <summary>
		/// The only field this event carries. It begins null and is meant for a handler to fill.
		/// </summary>
		public System.Object pvlRetCode;
		
		public _DCypressInboxEvents_OnFaxEvent()
			{
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnSelectionChangedEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnSelectionChangedEvent
		{
		/// <summary>
		/// Comes first in the constructor, unlike the document classes, where the database name
		/// leads.
		/// </summary>
		public System.Int32 lCurrSelType;
		public System.String bsDBName;
		public System.Int32 lDocID;
		
		/// <summary>
		/// The parameter order is type, name, id. A call written in name-first order would not
		/// compile, because a string cannot go into the first int parameter.
		/// </summary>
		public _DCypressInboxEvents_OnSelectionChangedEvent(System.Int32 lCurrSelType, System.String bsDBName, System.Int32 lDocID)
			{
			this.lCurrSelType = lCurrSelType;
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnInactiveStampDblClickedEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnInactiveStampDblClickedEvent
		{
		public System.Int32 lStampType;
		/// <summary>
		/// Null until a handler assigns it, as in the other classes whose return code is not a
		/// constructor argument.
		/// </summary>
		public System.Object pvRetCode;
		
		/// <summary>
		/// Sets only lStampType. pvRetCode keeps its default of null.
		/// </summary>
		public _DCypressInboxEvents_OnInactiveStampDblClickedEvent(System.Int32 lStampType)
			{
			this.lStampType = lStampType;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnStampAllowedEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnStampAllowedEvent
		{
		/// <summary>
		/// The single input of this event. No return field exists, so handlers can only read it or
		/// overwrite it.
		/// </summary>
		public System.Int32 lStampAllowed;
		
		public _DCypressInboxEvents_OnStampAllowedEvent(System.Int32 lStampAllowed)
			{
			// Copied as given. Any int is accepted.
			this.lStampAllowed = lStampAllowed;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_RequestActivatingStampEvent
	//==============================================================================================
	public class _DCypressInboxEvents_RequestActivatingStampEvent
		{
		public System.Int32 lStampType;
		/// <summary>
		/// Seeded from the constructor rather than left null, so the creator can supply a starting
		/// value and a handler may replace it.
		/// </summary>
		public System.Object pvlRetCode;
		
		/// <summary>
		/// One of two constructors in this file that accept the return code. Passing null here
		/// gives the same starting state as the classes that leave the field unset.
		/// </summary>
		public _DCypressInboxEvents_RequestActivatingStampEvent(System.Int32 lStampType, System.Object pvlRetCode)
			{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_OnInactiveStampClickedEvent
	//==============================================================================================
	public class _DCypressInboxEvents_OnInactiveStampClickedEvent
		{
		public System.Int32 lStampType;
		/// <summary>
		/// Like the activating-stamp class, this starts with whatever value the creator passed, not
		/// with null.
		/// </summary>
		public System.Object pvlRetCode;
		
		public _DCypressInboxEvents_OnInactiveStampClickedEvent(System.Int32 lStampType, System.Object pvlRetCode)
			{
			this.lStampType = lStampType;
			// The field holds the caller's object reference. A handler that reassigns the field
			// replaces that reference for later readers of this instance.
			this.pvlRetCode = pvlRetCode;
			}
		}
		
	
	//=====================================
	//- _DCypressInboxEvents_AfterTicketViewChangeEvent
	//==============================================================================================
	public class _DCypressInboxEvents_AfterTicketViewChangeEvent
		{
		/// <summary>
		/// The only value this event carries. It is stored without a range check.
		/// </summary>
		public System.Int32 lViewType;
		
		public _DCypressInboxEvents_AfterTicketViewChangeEvent(System.Int32 lViewType)
			{
			// Copies the view type unchanged. There is no return field, so handlers can read the
			// value but have no slot here to pass a result back.
			this.lViewType = lViewType;
			}
		}
		
	
	//===========================================================================================================
	//- EVENTS
	
	
	//=====================================
	//- _DCypressInboxEvents_AfterDocumentChangeEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_AfterDocumentChangeEventHandler(object sender, _DCypressInboxEvents_AfterDocumentChangeEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_AfterPageChangeEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_AfterPageChangeEventHandler(object sender, _DCypressInboxEvents_AfterPageChangeEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_AfterTicketViewChangeEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_AfterTicketViewChangeEventHandler(object sender, _DCypressInboxEvents_AfterTicketViewChangeEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_BeforeDocumentChangeEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_BeforeDocumentChangeEventHandler(object sender, _DCypressInboxEvents_BeforeDocumentChangeEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnButtonClickedEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnButtonClickedEventHandler(object sender, _DCypressInboxEvents_OnButtonClickedEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnEmailEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnEmailEventHandler(object sender, _DCypressInboxEvents_OnEmailEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnFaxEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnFaxEventHandler(object sender, _DCypressInboxEvents_OnFaxEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnInactiveStampClickedEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampClickedEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampDblClickedEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnPrintEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnPrintEventHandler(object sender, _DCypressInboxEvents_OnPrintEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnRouteEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnRouteEventHandler(object sender, _DCypressInboxEvents_OnRouteEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnSelectionChangedEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnSelectionChangedEventHandler(object sender, _DCypressInboxEvents_OnSelectionChangedEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnStampActivateEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnStampActivateEventHandler(object sender, _DCypressInboxEvents_OnStampActivateEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_OnStampAllowedEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_OnStampAllowedEventHandler(object sender, _DCypressInboxEvents_OnStampAllowedEvent e);
		
	
	//=====================================
	//- _DCypressInboxEvents_RequestActivatingStampEventHandler
	//==============================================================================================
	public delegate void _DCypressInboxEvents_RequestActivatingStampEventHandler(object sender, _DCypressInboxEvents_RequestActivatingStampEvent e);
		
	
}
