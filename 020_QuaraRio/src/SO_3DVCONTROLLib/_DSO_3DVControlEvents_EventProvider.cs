/*
 * Connects .NET event subscriptions to a COM object's connection point. The constructor casts the
 * wrapped COM object to IConnectionPointContainer, and the first add on any of the thirteen events
 * calls Init to look up one connection point by a fixed interface ID. Each add creates a sink
 * helper, advises it on that shared connection point, and stores the returned cookie and the one
 * delegate it carries in a list shared by all events. A remove unadvises the first helper whose
 * delegate for that event matches; when that helper was the last one, the connection point is
 * released and the next add starts over with Init. Every accessor, and Cleanup from Dispose or the
 * finalizer, runs under a lock on the instance.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Collections;
using QuaraRio;
namespace SO_3DVCONTROLLib
{
	internal sealed partial class _DSO_3DVControlEvents_EventProvider : _DSO_3DVControlEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor. Init queries it whenever no connection point is held, so it
		/// must stay valid for the provider's whole life.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Holds one sink helper per successful add, mixed across all events. It is null before the
		/// first add and again after the last helper is removed or Cleanup runs, which is why
		/// remove and Cleanup guard against null.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Init sets this together with the list, and release clears both together. The add
		/// accessors test this field, not the list, to decide whether Init must run first.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Called only from an add accessor, under the lock, when no connection point is held. It
		/// fetches the connection point and starts an empty helper list. If it ran while a
		/// connection point was held, it would overwrite the list and lose the cookies needed for
		/// Unadvise.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			// The 16 bytes are read in Guid's byte order. They must name the event interface the
			// COM object exposes for the lookup below to succeed.
			Guid guid = new Guid(new byte[16]
			{
				3,
				150,
				85,
				139,
				231,
				100,
				103,
				79,
				154,
				59,
				56,
				64,
				246,
				93,
				166,
				201
			});
			// The guid is passed by ref only because the IConnectionPointContainer signature
			// requires it.
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			// A fresh list means helpers advised on an earlier, already released connection point
			// are never mixed with helpers on the new one.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Each add creates its own sink helper and COM advise, even for a delegate already added.
		/// Adding the same handler twice gives two helpers and two cookies, and each remove drops
		/// only one of them.
		/// </summary>
		public event _DSO_3DVControlEvents_ReadyStateChangeEventHandler ReadyStateChange
		{
			add
			{
				// The helper is only reachable through the list after the Add below succeeds, so a
				// failing Advise leaves no stale entry behind.
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					// The lock covers Init, Advise and the list update so two threads cannot both
					// see a null connection point and run Init twice.
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					// Advise hands the new helper to the COM object as a sink and returns the
					// cookie that identifies this one subscription. Unadvise later needs that
					// cookie.
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					// Only this event's delegate field is set on the helper; all its other event
					// fields stay null, so the other events' remove loops skip it.
					sinkHelper.m_ReadyStateChangeDelegate = value;
					// The Add comes last, so Advise must succeed before the helper is recorded.
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					// A null list means nothing is subscribed, for example after the last remove
					// or Cleanup. Removing a handler then does nothing.
					if (m_aEventSinkHelpers != null)
					{
						// The count is read before RemoveAt. After a match, the loop breaks at
						// once, so the shrinking list is never indexed past its end.
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Delegate equality compares target and method. The first matching
							// helper wins, and a handler that was never added matches nothing, so
							// the remove is silently ignored.
							if (sinkHelper.m_ReadyStateChangeDelegate != null && sinkHelper.m_ReadyStateChangeDelegate.Equals(value))
							{
								// The entry leaves the list before Unadvise. If Unadvise throws,
								// the helper is still gone from the list while the COM side may
								// keep it.
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// The count is from before the removal, so a value of 1 means the
								// list is now empty. For example, with two handlers, removing the
								// first sees 2 and keeps the connection point, and removing the
								// second sees 1 and releases it.
								if (count <= 1)
								{
									// Releasing the connection point and nulling both fields
									// together brings the provider back to its first state, so the
									// next add calls Init again.
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								// Stopping after the first match removes exactly one subscription
								// per remove call.
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme as ReadyStateChange, using the helper's SelectViewDirection
		/// delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_SelectViewDirectionEventHandler SelectViewDirection
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					// A helper created here serves only SelectViewDirection; its other delegate
					// fields remain null.
					sinkHelper.m_SelectViewDirectionDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Only helpers carrying a SelectViewDirection delegate can match, even
							// though the list holds helpers for every event.
							if (sinkHelper.m_SelectViewDirectionDelegate != null && sinkHelper.m_SelectViewDirectionDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the helper's SelectObjCoords delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_SelectObjCoordsEventHandler SelectObjCoords
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_SelectObjCoordsDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							// A matching removal may release the shared connection point even if
							// it was added by a different event, because the count spans every
							// event.
							if (sinkHelper.m_SelectObjCoordsDelegate != null && sinkHelper.m_SelectObjCoordsDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the SegmentationDone delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_SegmentationDoneEventHandler SegmentationDone
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_SegmentationDoneDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_SegmentationDoneDelegate != null && sinkHelper.m_SegmentationDoneDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Here too, a count of 1 before removal means this was the last
								// helper of any event.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the ViewDirectionChanged delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_ViewDirectionChangedEventHandler ViewDirectionChanged
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					// Whichever event is added first triggers Init, and later events reuse the
					// same connection point and list.
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_ViewDirectionChangedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_ViewDirectionChangedDelegate != null && sinkHelper.m_ViewDirectionChangedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the AlignmentDone delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_AlignmentDoneEventHandler AlignmentDone
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_AlignmentDoneDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_AlignmentDoneDelegate != null && sinkHelper.m_AlignmentDoneDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								// The cookie stored at add time identifies this helper to the COM
								// side.
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the NeedleCreated delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_NeedleCreatedEventHandler NeedleCreated
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_NeedleCreatedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_NeedleCreatedDelegate != null && sinkHelper.m_NeedleCreatedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the NeedleSelected delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_NeedleSelectedEventHandler NeedleSelected
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_NeedleSelectedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_NeedleSelectedDelegate != null && sinkHelper.m_NeedleSelectedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the NeedleDeleted delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_NeedleDeletedEventHandler NeedleDeleted
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_NeedleDeletedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_NeedleDeletedDelegate != null && sinkHelper.m_NeedleDeletedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the NeedleDeselected delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_NeedleDeselectedEventHandler NeedleDeselected
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_NeedleDeselectedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_NeedleDeselectedDelegate != null && sinkHelper.m_NeedleDeselectedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the CustomKeyDown delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_CustomKeyDownEventHandler CustomKeyDown
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_CustomKeyDownDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_CustomKeyDownDelegate != null && sinkHelper.m_CustomKeyDownDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the PickPointCountChanged delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_PickPointCountChangedEventHandler PickPointCountChanged
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_PickPointCountChangedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_PickPointCountChangedDelegate != null && sinkHelper.m_PickPointCountChangedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same add/remove scheme, keyed on the CutMaskApplied delegate field.
		/// </summary>
		public event _DSO_3DVControlEvents_CutMaskAppliedEventHandler CutMaskApplied
		{
			add
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int pdwCookie = 0;
				try
				{
					Monitor.Enter(this);
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					sinkHelper = new _DSO_3DVControlEvents_SinkHelper();
					m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
					sinkHelper.m_dwCookie = pdwCookie;
					sinkHelper.m_CutMaskAppliedDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				_DSO_3DVControlEvents_SinkHelper sinkHelper = default(_DSO_3DVControlEvents_SinkHelper);
				int count;
				int index;
				try
				{
					Monitor.Enter(this);
					if (m_aEventSinkHelpers != null)
					{
						count = m_aEventSinkHelpers.Count;
						for (index = 0; index < count; index++)
						{
							sinkHelper = (_DSO_3DVControlEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_CutMaskAppliedDelegate != null && sinkHelper.m_CutMaskAppliedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// The cast queries the wrapped object for IConnectionPointContainer. An object without it
		/// makes construction throw InvalidCastException, not the first add.
		/// </summary>
		public _DSO_3DVControlEvents_EventProvider(object RCWObject)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)RCWObject;
		}

		/// <summary>
		/// Cleanup is idempotent because it checks for a null connection point, so calling Dispose
		/// several times is harmless. Suppressing finalization afterwards stops the finalizer from
		/// running Cleanup again.
		/// </summary>
		public void Dispose()
		{
			Cleanup();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer runs only if Dispose was never called. It makes the same Unadvise and
		/// release calls from the finalizer thread.
		/// </summary>
		~_DSO_3DVControlEvents_EventProvider()
		{
			Cleanup();
		}

		/// <summary>
		/// Unadvises every sink helper and releases the connection point.
		/// </summary>
		private void Cleanup()
		{
			// Any exception from Unadvise or the release is swallowed, so neither Dispose nor the
			// finalizer throws. An exception part-way leaves the fields as they were at that
			// point.
			try
			{
				Monitor.Enter(this);
				// A null connection point means nothing is advised, either never added or already
				// released, so there is nothing to undo.
				if (m_ConnectionPoint != null)
				{
					// Every remaining helper, whatever its event, is unadvised by its stored
					// cookie before the connection point is released.
					foreach (_DSO_3DVControlEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					// Clearing both fields matches the state after the last remove, so a later add
					// would call Init again.
					m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The lock is released in finally, so it is freed even when the catch has
				// swallowed an exception.
				Monitor.Exit(this);
			}
		}
	}
}
