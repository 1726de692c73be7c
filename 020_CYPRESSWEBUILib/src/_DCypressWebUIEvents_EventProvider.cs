/*
 * Turns .NET event subscriptions into COM connection-point advisories on the object passed to the
 * constructor, which must implement IConnectionPointContainer. The first handler added to any
 * event looks up the connection point for a single outgoing interface. Every add then advises a
 * new sink helper, keeps its cookie, and stores the handler in the helper's field for that event.
 * Every remove unadvises the first helper holding an equal handler, and removing the last helper
 * of any kind releases the connection point so that a later add starts over. All add, remove and
 * cleanup paths lock on the provider instance itself, and Dispose or the finalizer unadvises
 * whatever is left.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
namespace CYPRESSWEBUILib
{
	internal sealed partial class _DCypressWebUIEvents_EventProvider : _DCypressWebUIEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor. Init queries it for the connection point, so it must stay
		/// usable for as long as handlers may be added.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Holds one sink helper per successful add, across all events. It is null before the first
		/// add and again after the last remove or Cleanup. It is set and cleared together with
		/// m_ConnectionPoint, which Cleanup relies on when it iterates it.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Null means not connected: every add accessor calls Init on seeing null, and remove and
		/// Cleanup set it back to null after releasing it.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point for the event interface identified by the GUID below and
		/// starts an empty helper list. It is called only from add accessors, under the lock, when
		/// m_ConnectionPoint is null, so it runs again after the last handler has been removed or
		/// after Cleanup.
		/// </summary>
		private void Init()
		{
			IConnectionPoint cp = null;
			Guid riid = new Guid("d09509fe-1827-11d3-8c15-006008b059ff");
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out cp);
			m_ConnectionPoint = cp;
			// The list is created only after the lookup returns, so if the lookup throws, both
			// fields stay null and the next add tries again.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Every event below repeats this add/remove pattern, differing only in which delegate
		/// field of the helper it sets and compares.
		/// </summary>
		public event _DCypressWebUIEvents_ReadyStateChangeEventHandler ReadyStateChange
		{
			add
			{
				// Locks on this, the same monitor that remove and Cleanup take, so the list and
				// the connection point only change under one lock. Outside code that locks the
				// provider instance shares this monitor too.
				Monitor.Enter(this);
				try
				{
					// The connection is made lazily: nothing is advised until the first handler of
					// any event is added.
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					// Each handler gets a fresh helper, so adding the same handler twice gives two
					// advisories and two cookies, and one remove undoes only one of them.
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					// Advise hands the helper to the COM object as a sink and returns the cookie
					// that Unadvise needs later. If Advise throws, the helper never reaches the
					// list and finally still releases the lock.
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					// Only this event's field is set and the helper's other delegate fields stay
					// null. That is how remove tells apart helpers that belong to different
					// events.
					sinkHelper.m_ReadyStateChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					// The list is null before any add and after the connection has been torn down;
					// removing then does nothing.
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					// count is read before any removal and is the total across all events, not
					// just this one.
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						// Skips helpers of other events, whose field is null, and helpers holding
						// a different handler. Delegate Equals compares target and method, so a
						// new delegate built from the same method on the same object still
						// matches. If no helper matches, nothing changes.
						if (obj.m_ReadyStateChangeDelegate == null || !obj.m_ReadyStateChangeDelegate.Equals(value))
						{
							continue;
						}
						// Only the first match is removed, and the loop exits right after, so
						// RemoveAt never shifts an index the loop would still read.
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						// Example: with one OnPrint and one OnFax helper, removing the OnPrint
						// handler sees count 2 and keeps the connection. Removing OnFax afterwards
						// sees count 1 and falls through to the release.
						if (1 < count)
						{
							break;
						}
						// The last helper is gone, so the runtime wrapper for the connection point
						// is released and both fields are cleared. The next add then looks the
						// connection point up again through Init.
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnButtonClicked uses the same scheme, keyed on the helper's OnButtonClicked field.
		/// Removing this handler from another event never finds it, because each remove checks only
		/// its own field.
		/// </summary>
		public event _DCypressWebUIEvents_OnButtonClickedEventHandler OnButtonClicked
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnButtonClickedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnButtonClickedDelegate == null || !obj.m_OnButtonClickedDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnRoute follows the same scheme with its own helper field and shares the single helper
		/// list and connection point with every other event.
		/// </summary>
		public event _DCypressWebUIEvents_OnRouteEventHandler OnRoute
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnRouteDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnRouteDelegate == null || !obj.m_OnRouteDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						// The cookie passed here is the one stored when this handler was added;
						// the COM side is not searched for the handler.
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnEmail helpers count toward the total checked in every remove, so a remaining OnEmail
		/// handler keeps the connection open while other events' handlers are removed.
		/// </summary>
		public event _DCypressWebUIEvents_OnEmailEventHandler OnEmail
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnEmailDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnEmailDelegate == null || !obj.m_OnEmailDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnPrint uses the same scheme, finding its helpers by m_OnPrintDelegate.
		/// </summary>
		public event _DCypressWebUIEvents_OnPrintEventHandler OnPrint
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnPrintDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnPrintDelegate == null || !obj.m_OnPrintDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// BeforeDocumentChange uses the same scheme; each added handler costs one Advise call on
		/// the COM object.
		/// </summary>
		public event _DCypressWebUIEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_BeforeDocumentChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_BeforeDocumentChangeDelegate == null || !obj.m_BeforeDocumentChangeDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// AfterDocumentChange uses the same scheme. If this is the only subscription, removing it
		/// releases the connection point for all events.
		/// </summary>
		public event _DCypressWebUIEvents_AfterDocumentChangeEventHandler AfterDocumentChange
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_AfterDocumentChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_AfterDocumentChangeDelegate == null || !obj.m_AfterDocumentChangeDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnStampActivate uses the same scheme with m_OnStampActivateDelegate.
		/// </summary>
		public event _DCypressWebUIEvents_OnStampActivateEventHandler OnStampActivate
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnStampActivateDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnStampActivateDelegate == null || !obj.m_OnStampActivateDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// AfterPageChange uses the same scheme with m_AfterPageChangeDelegate.
		/// </summary>
		public event _DCypressWebUIEvents_AfterPageChangeEventHandler AfterPageChange
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_AfterPageChangeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_AfterPageChangeDelegate == null || !obj.m_AfterPageChangeDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnFax uses the same scheme. Its add can be the one that calls Init, if no other event
		/// has a handler yet.
		/// </summary>
		public event _DCypressWebUIEvents_OnFaxEventHandler OnFax
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnFaxDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnFaxDelegate == null || !obj.m_OnFaxDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnInactiveStampDblClicked uses the same scheme with its own helper field, separate from
		/// OnInactiveStampClicked below.
		/// </summary>
		public event _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnInactiveStampDblClickedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnInactiveStampDblClickedDelegate == null || !obj.m_OnInactiveStampDblClickedDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnStampAllowed uses the same scheme with m_OnStampAllowedDelegate.
		/// </summary>
		public event _DCypressWebUIEvents_OnStampAllowedEventHandler OnStampAllowed
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnStampAllowedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnStampAllowedDelegate == null || !obj.m_OnStampAllowedDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// RequestActivatingStamp uses the same scheme with m_RequestActivatingStampDelegate.
		/// </summary>
		public event _DCypressWebUIEvents_RequestActivatingStampEventHandler RequestActivatingStamp
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_RequestActivatingStampDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_RequestActivatingStampDelegate == null || !obj.m_RequestActivatingStampDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// OnInactiveStampClicked uses the same scheme. Its helpers are matched only on
		/// m_OnInactiveStampClickedDelegate, never on the double-click field.
		/// </summary>
		public event _DCypressWebUIEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_DCypressWebUIEvents_SinkHelper sinkHelper = new _DCypressWebUIEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_OnInactiveStampClickedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					for (int num = 0; count > num; num++)
					{
						_DCypressWebUIEvents_SinkHelper obj = (_DCypressWebUIEvents_SinkHelper)m_aEventSinkHelpers[num];
						if (obj.m_OnInactiveStampClickedDelegate == null || !obj.m_OnInactiveStampClickedDelegate.Equals(value))
						{
							continue;
						}
						m_aEventSinkHelpers.RemoveAt(num);
						// Unadvise runs after the helper has left the list; if it throws, the
						// helper stays removed while its advisory may remain.
						m_ConnectionPoint.Unadvise(obj.m_dwCookie);
						if (1 < count)
						{
							break;
						}
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if container does not implement
		/// IConnectionPointContainer. No connection is made here, only on the first add.
		/// </summary>
		public _DCypressWebUIEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		/// <summary>
		/// After a Cleanup that completed, a later call finds m_ConnectionPoint null and does
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			// Runs the finalizer's work now. SuppressFinalize then stops the garbage collector
			// from calling it a second time for this object.
			Cleanup();
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only if Dispose was not called, and takes the same lock on the finalizer thread.
		/// </summary>
		~_DCypressWebUIEvents_EventProvider()
		{
			Cleanup();
		}

		/// <summary>
		/// Unadvises every sink still connected and releases the connection point. Failures are
		/// ignored, as the control may already be gone.
		/// </summary>
		private void Cleanup()
		{
			// Uses the same lock as add and remove, so teardown cannot interleave with a
			// subscription change.
			Monitor.Enter(this);
			try
			{
				// Null means nothing is connected, either because no handler was ever added or
				// because the last one was removed.
				if (m_ConnectionPoint != null)
				{
					// Unadvises helpers of every event in list order, using their stored cookies.
					// The list is non-null here because it is set and cleared together with
					// m_ConnectionPoint.
					foreach (_DCypressWebUIEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					// The fields are cleared only after every Unadvise and the release have
					// returned. An exception before that point jumps to the empty catch and leaves
					// both fields as they were.
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The lock is released even when an exception was swallowed.
				Monitor.Exit(this);
			}
		}
	}
}
