/*
 * Keeps reference counts per resource key and client, each held by a lease that expires unless
 * kept alive. The service runs as a single instance, so one ResourceLeaseList is shared by every
 * call. AddRef creates or increments a client's lease, KeepAlive refreshes it, and Release
 * decrements it and drops it at zero. Count sums the counts for a key and UserNames lists its
 * holders. Each ResourceLease runs its own background thread that wakes on a kill event or after
 * its interval, then calls back LeaseExpired, which takes it out of the shared list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.ServiceModel;
using System.Threading;

using Sage.Messaging;
using VelraZo.DMCommon;
using STO.LinkedSourceCodeFiles;

namespace DocuVaultServices
{
  /// <summary>
  /// A WCF reference count service.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ReleaseServiceInstanceOnTransactionComplete = false)]
  public class RefCount : IRefCount
  {
    #region IRefCount Members

    /// <summary>
    /// Shared by all callers because of InstanceContextMode.Single; its own locking guards the map.
    /// </summary>
    private ResourceLeaseList _refCountList = new ResourceLeaseList();

    /// <summary>
    /// Add a reference.
    /// </summary>
    [OperationBehavior(TransactionScopeRequired = true)]
    public string AddRef(string key, string machine, string user, string clientId, long leaseInterval)
    {
      // A client holds at most one lease per key because a new one is only added when this lookup
      // finds none.
      ResourceLease lease = _refCountList.Find(key, clientId);
      if (null == lease)
      {
        // The add will create a new lease with a one reference count.
        _refCountList.Add(new ResourceLease(key, machine, user, clientId, leaseInterval, new LeaseExpiredDelegate(LeaseExpired)));
      }
      else
      {
        // For an existing lease only the count grows; the machine, user and leaseInterval passed
        // now are ignored.
        lease.AddRef();
      }

      SuccessResponse successResult = new SuccessResponse();
      return successResult.Xml;
    }

    /// <summary>
    /// Updates the lease.
    /// </summary>
    [OperationBehavior(TransactionScopeRequired = true)]
    public string KeepAlive(string key, string clientId)
    {
      // Refreshing happens before the impersonation check, so the lease is renewed even when an
      // error reply follows; a missing lease gives 0.
      int refCount = _refCountList.UpdateLease(key, clientId);

      if (!DVImpersonator.CanImpersonate())
        return new ErrorResponse("ImpersonationFailure", new MessageTargetException("DV Impersonation failed")).Xml;

      SuccessResponse successTesult = new SuccessResponse();
      // This is the calling client's own count, not the total for the key.
      ReturnParam returnParam = new ReturnParam("IdentityCount", System.Convert.ToString(refCount, CultureInfo.InvariantCulture), 
        "xsd:integer");
      successTesult.ReturnParams.Add(returnParam);
      return successTesult.Xml;
    }

    /// <summary>
    /// Releases the reference.
    /// </summary>
    [OperationBehavior(TransactionScopeRequired = true)]
    public string Release(string key, string clientId)
    {
      // Gives 0 both when no lease matched and when this call released the last reference.
      int refCount = _refCountList.Release(key, clientId);

      SuccessResponse successResult = new SuccessResponse();
      ReturnParam returnParam = new ReturnParam("IdentityCount", System.Convert.ToString(refCount, CultureInfo.InvariantCulture), 
        "xsd:integer");
      successResult.ReturnParams.Add(returnParam);
      return successResult.Xml;
    }

    /// <summary>
    /// Gets the reference count.
    /// </summary>
    [OperationBehavior(TransactionScopeRequired = true)]
    public string Count(string key)
    {
      // Sums over all clients, e.g. client A with 2 references and client B with 1 give 3.
      int refCount = _refCountList.Count(key);

      SuccessResponse successResult = new SuccessResponse();
      ReturnParam returnParam = new ReturnParam("Count", System.Convert.ToString(refCount, CultureInfo.InvariantCulture), 
        "xsd:integer");
      successResult.ReturnParams.Add(returnParam);
      return successResult.Xml;
    }

    /// <summary>
    /// Gets the reference user names.
    /// </summary>
    [OperationBehavior(TransactionScopeRequired = true)]
    public string UserNames(string key)
    {
      SuccessResponse successResult = new SuccessResponse();
      // One entry per client lease, so a user holding the key from two clients appears twice; an
      // unknown key gives an empty reply.
      ResourceLease[] leases = _refCountList.Find(key);
      if (leases.Length > 0)
      {
        foreach (ResourceLease lease in leases)
        {
          ReturnParam returnParam = new ReturnParam("UserName", lease.User, "xsd:string");
          successResult.ReturnParams.Add(returnParam);
        }
      }
      return successResult.Xml;
    }
    #endregion

    /// <summary>
    /// How to handle lease expirations.
    /// </summary>
    void LeaseExpired(string key, string clientId)
    {
      // Runs on the lease's own timer thread, not on a service call.
      _refCountList.Remove(key, clientId);
    }
  }

  
  /// <summary>
  /// List of all reference counted resources.
  /// </summary>
  class ResourceLeaseList : System.IDisposable
  {
    /// <summary>
    /// Maps resource id to an ArrayList of that resource's leases; an entry exists only while its
    /// list is non-empty.
    /// </summary>
    private ListDictionary _LeaseMap = new ListDictionary();

    /// <summary>
    /// Constructor.
    /// </summary>
    internal ResourceLeaseList()
    {
    }

    /// <summary>
    /// Returns the total count of leases for a specified resourceId.
    /// </summary>
    internal int Count(string resourceId)
    {
      int count = 0;
      lock (_LeaseMap)
      {
        // ListDictionary returns null for an unknown key, which counts as zero.
        ArrayList leasesList = (ArrayList)this._LeaseMap[resourceId];
        if (leasesList != null)
        {
          foreach (ResourceLease lease in leasesList)
          {
            count += lease.RefCount;
          }
        }
      }

      return count;
    }

    /// <summary>
    /// Add a lease.
    /// </summary>
    internal void Add(ResourceLease lease)
    {
      lock (_LeaseMap)
      {
        // The first lease for a resource creates its list.
        ArrayList leasesList = (ArrayList)this._LeaseMap[lease.Id];
        if (leasesList == null)
        {
          leasesList = new ArrayList();
          _LeaseMap[lease.Id] = leasesList;
        }
        leasesList.Add(lease);
      }
    }

    /// <summary>
    /// Find a lease with the given resource id and client id. 
    /// </summary>
    internal ResourceLease Find(string resourceId, string clientId)
    {
      ResourceLease lease = null;
      lock (_LeaseMap)
      {
        ArrayList leasesList = (ArrayList)this._LeaseMap[resourceId];
        if (leasesList != null)
        {
          foreach (ResourceLease curLease in leasesList)
          {
            // Ordinal string equality; client ids are case-sensitive.
            if (curLease.ClientId == clientId)
            {
              lease = curLease;
              break;
            }
          }
        }
      }

      return lease;
    }

    /// <summary>
    /// Find all leases with the matching resource id.
    /// </summary>
    internal ResourceLease[] Find(string resourceId)
    {
      ResourceLease[] leases;
      lock (_LeaseMap)
      {
        ArrayList leasesList = (ArrayList)this._LeaseMap[resourceId];
        if (leasesList != null)
        {
          // Copies into a new array so callers can iterate after the lock is released.
          leases = (ResourceLease[])leasesList.ToArray(typeof(ResourceLease));
        }
        else
        {
          leases = new ResourceLease[0];
        }
      }
      return leases;
    }

    /// <summary>
    /// Find all leases.
    /// </summary>
    internal ResourceLease[] FindAll()
    {
      ResourceLease[] leases = new ResourceLease[0];

      lock (_LeaseMap)
      {
        ArrayList arrayList = new ArrayList();

        // Flattens every resource's list into one snapshot taken under the lock.
        foreach (string key in _LeaseMap.Keys)
        {
          ArrayList leasesList = (ArrayList)this._LeaseMap[key];
          foreach (ResourceLease lease in leasesList)
          {
            arrayList.Add(lease);
          }
        }

        if (arrayList.Count > 0)
        {
          leases = (ResourceLease[])arrayList.ToArray(typeof(ResourceLease));
        }
      }

      return leases;
    }

    /// <summary>
    /// Updates the lease interval for the specified resource id and client id.
    /// </summary>
    internal int UpdateLease(string resourceId, string clientId)
    {
      int refCount = 0;
      // Find takes the lock itself; the timestamp update happens outside it.
      ResourceLease lease = Find(resourceId, clientId);
      if (lease != null)
      {
        lease.Update();
        refCount = lease.RefCount;
      }
      return refCount;
    }

    /// <summary>
    /// Decrement the resource count.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] // the lease thread removes an expired lease concurrently
    internal int Release(string resourceId, string clientId)
    {
      int refCount = 0;
      lock (_LeaseMap)
      {
        // Find locks _LeaseMap again, which is allowed because Monitor locks are re-entrant on the
        // same thread.
        ResourceLease lease = Find(resourceId, clientId);
        if (null != lease)
        {
          refCount = lease.Release();
          // At zero, Release has already signalled the lease thread; the lease is dropped here, so
          // the Remove that thread later triggers normally finds nothing.
          if (refCount <= 0)
          {
            ArrayList leasesList = (ArrayList)this._LeaseMap[resourceId];
            leasesList.Remove(lease);
            if (leasesList.Count == 0)
            {
              // Dropping the empty list lets Count and Find treat the key as unknown.
              _LeaseMap.Remove(resourceId);
            }
          }
        }
      }

      return refCount;
    }

    /// <summary>
    /// Remove the specified lease.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] // the lease thread removes an expired lease concurrently
    internal void Remove(string resourceId, string clientId)
    {
      lock (_LeaseMap)
      {
        ResourceLease lease = Find(resourceId, clientId);
        if (lease != null)
        {
          // Signals the lease thread, which then calls LeaseExpired again; by then this lease is
          // already out of the list.
          lease.Dispose();
          ArrayList leasesList = (ArrayList)this._LeaseMap[resourceId];
          leasesList.Remove(lease);
          if (leasesList.Count == 0)
          {
            _LeaseMap.Remove(resourceId);
          }
        }
      }
    }
    #region IDisposable Members

    /// <summary>
    /// Dispose worker.
    /// </summary>
    public void Dispose()
    {
      // Snapshots all leases first; each Dispose wakes a thread that calls back into Remove, which
      // needs the lock.
      ResourceLease[] leases = FindAll();

      if (leases.Length > 0)
      {
        foreach (ResourceLease lease in leases)
        {
          lease.Dispose();
        }
        // The map is cleared only when leases were found; an empty map is left as it is.
        _LeaseMap.Clear();
      }
    }
    #endregion
  }

  /// <summary>
  /// A lease quard on a given resource, identified with a key, a machine name and user name.
  /// </summary>
  class ResourceLease : System.IDisposable
  {
    #region Data Members

    private string _resourceId;
    private string _machine;
    private string _user;
    private string _clientId;
    /// <summary>
    /// Milliseconds; 0 means the lease never expires by time and ends only when signalled.
    /// </summary>
    private long _leaseInterval; 
    /// <summary>
    /// Last time the lease was created or refreshed, from the local clock.
    /// </summary>
    private System.DateTime _timeOfLock;
    /// <summary>
    /// Starts at 1, because creating a lease counts as the first reference.
    /// </summary>
    private int _refCount;
    private LeaseExpiredDelegate _leaseExpiredDelegate;
    /// <summary>
    /// Set by Release at zero or by Dispose; it ends the timer thread.
    /// </summary>
    private AutoResetEvent _leaseThreadKillEvent = new AutoResetEvent(false);

    #endregion

    #region Construction/Destruction

    /// <summary>
    /// Constructor.
    /// </summary>
    private ResourceLease() { }

    /// <summary>
    /// Create the lease.
    /// </summary>
    /// <param name="resourceId">The id of the resource.</param>
    /// <param name="machine">The name of the machine.</param>
    /// <param name="user">The user name.</param>
    /// <param name="clientId">The id of the client.</param>
    /// <param name="leaseInterval">The number of milliseconds the lease is to be keept alive.</param>
    /// <param name="leaseExpiredDelegate">The method to be invoked when the lease interval expires.</param>
    internal ResourceLease(string resourceId, string machine, string user, string clientId,
      long leaseInterval, LeaseExpiredDelegate leaseExpiredDelegate)
    {
      this._resourceId = resourceId;
      this._machine = machine;
      this._user = user;
      this._clientId = clientId;
      this._leaseInterval = leaseInterval;
      this._leaseExpiredDelegate = leaseExpiredDelegate;

      this._timeOfLock = System.DateTime.Now;
      this._refCount = 1;

      // Each lease gets a dedicated background thread, so it never keeps the process alive on
      // shutdown.
      System.Threading.Thread leaseTimerThread = new System.Threading.Thread(new ThreadStart(CheckLeaseThreadFunc));
      leaseTimerThread.Priority = System.Threading.ThreadPriority.BelowNormal;
      leaseTimerThread.IsBackground = true;
      leaseTimerThread.Start();
    }
    #endregion

    #region Internals

    /// <summary>
    /// The resource identifier.
    /// </summary>
    internal string Id
    {
      get
      {
        return _resourceId;
      }
    }

    /// <summary>
    /// The machine name.
    /// </summary>
    internal string Machine
    {
      get
      {
        return _machine;
      }
    }

    /// <summary>
    /// The user name.
    /// </summary>
    internal string User
    {
      get
      {
        return _user;
      }
    }

    /// <summary>
    /// The clientId.
    /// </summary>
    internal string ClientId
    {
      get
      {
        return _clientId;
      }
    }

    /// <summary>
    /// Update this lease.
    /// </summary>
    internal void Update()
    {
      // This does not wake the timer thread; the new time is seen at its next timeout.
      _timeOfLock = System.DateTime.Now;
    }

    /// <summary>
    /// Add a reference to this lease.
    /// </summary>
    internal int AddRef()
    {
      // Returns the new count.
      return ++_refCount;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Close down the lease thread.
    /// </summary>
    public void Dispose()
    {
      _leaseThreadKillEvent.Set();
    }
    #endregion

    /// <summary>
    /// Release a reference to this lease.
    /// </summary>
    internal int Release()
    {
      // Reaching zero or below signals the timer thread, which then reports expiry.
      if (--_refCount <= 0)
      {
        // No one is relying on this lease, so cleanup.
        _leaseThreadKillEvent.Set();
      }

      // After the last release this returns 0 or less.
      return _refCount;
    }

    /// <summary>
    /// The total reference count.
    /// </summary>
    internal int RefCount
    {
      get
      {
        return _refCount;
      }
    }

    /// <summary>
    /// Container method for lease thread.
    /// </summary>
    void CheckLeaseThreadFunc()
    {
      long curtTicks, elapseTick;

      do
      {
        // Waits for the kill event or one interval; with interval 0 it waits only for the event.
        if (_leaseThreadKillEvent.WaitOne(_leaseInterval == 0 ? Timeout.Infinite : (int)_leaseInterval, false)) // 0: no lease interval
        {
          // signaled, so expire the lease and exit and leave the lease removal to the caller.
          _leaseExpiredDelegate(_resourceId, _clientId); 
          // Removal itself is left to the callback, which runs on this thread.
          return;
        }

        // timed out, so check the lease interval.
        curtTicks = System.DateTime.Now.Ticks;
        // Elapsed ms since the last refresh, e.g. interval 30000 with a KeepAlive at 20 s: the 30
        // s wake sees 10000 and loops, the 60 s wake sees 40000 and expires, so expiry comes
        // between one and two intervals after the last refresh.
        elapseTick = (curtTicks - this._timeOfLock.Ticks) / System.TimeSpan.TicksPerMillisecond;
      } while (elapseTick <= this._leaseInterval);

      // Reached only by timeout, so the callback removes this lease from the list.
      _leaseExpiredDelegate(_resourceId, _clientId); // lease expired waiting for a reacquire, so call expired with self.
    }

  }
}
