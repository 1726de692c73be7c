/*
 * Wraps a shared COM suite manager, which also serves as the object factory, to create, load and
 * list routing settings. Initialize must run first: it stores the developer key, and its read of
 * DataConnection triggers the one-time creation of the suite manager, which applies the library
 * keys and that key and then initializes security. Both COM references live in static fields, so
 * every helper instance shares them, and Dispose on any instance releases them for all.
 * GetAllRoutingSettings sorts the stored set and copies each object into a RoutingSettingListData.
 */
using System;
using Interop.Sage.Business.STO.RulesBasedRouting;
using System.Collections.Generic;
using Interop.tsMiddleLayerBusiness;
using Interop.tsMiddleLayer;
using Sage.Data.CRE;
using Interop.tsGoldSuiteManager;
using Interop.tsDataConnection;
using Interop.tsObjectFactory;
using Interop.tsComUtils;
using System.Runtime.InteropServices;

namespace RulesBasedRoutingSupport
{
    //Class to manage Routing Setting.
    public class RoutingSettingHelper : IDisposable
    {
        #region Private members
        /// <summary>
        /// Shared by every instance; it is created lazily by the SuiteManager property and cleared
        /// by Dispose.
        /// </summary>
        private static SuiteManagerClass suiteManager;

        /// <summary>
        /// Holds the same object as suiteManager, because both lazy getters assign the suite
        /// manager to it.
        /// </summary>
        private static IObjectFactory objectFactory;

        /// <summary>
        /// Read only when the shared factory is first built, so a key passed to a later Initialize
        /// call does not reach a factory that already exists.
        /// </summary>
        private string _devId = string.Empty;
        #endregion

        public void Initialize(string key)
        {
            _devId = key;
            // If no AccountingConnectionInfo is returned, the method does nothing and leaves any
            // existing data connection in place.
            AccountingConnectionInfo accConnInfo = CurrentConnectionInfo.GetAccountingInfo() as AccountingConnectionInfo;
            if (accConnInfo != null)
            {
                string database = accConnInfo.Database;
                bool createConn = true;
                // Reading DataConnection goes through SuiteManager, so on the first call this is
                // where the shared suite manager is created, using the key stored just above.
                if (DataConnection != null)
                    createConn = SuiteManager.DataConnection.ConnectionString != database;
                if (createConn)
                {
                    // The connection is created through the factory and connected before it is
                    // assigned, so this path never hands the suite manager a connection that is
                    // not yet connected.
                    IDataConnection dataConn = (IDataConnection)ObjectFactory.CreateObjectEx(COMGuids.GoldDataConnection_clsid, COMGuids.IUnknown_riid);
                    dataConn.Connect(database);
                    SuiteManager.DataConnection = dataConn;
                }
            }
        }

        #region Public Methods
        /// <summary>
        /// Method to get Routing Setting by Id.
        /// </summary>
        public RoutingSetting GetRoutingSettingById(Guid id)
        {
            // Creates an empty setting through the factory and then loads it by the id's default
            // string form, the hyphenated form that Guid.ToString produces.
            RoutingSetting outRoutingSetting = (RoutingSetting)ObjectFactory.CreateObjectEx(typeof(RoutingSettingClass).GUID, typeof(IRoutingSetting).GUID);
            outRoutingSetting.Load(id.ToString());

            return outRoutingSetting;
        }

        //Method to get a new blank Routing Recipient Setting.
        public RoutingRecipientSetting GetNewRoutingRecipientSetting()
        {
            RoutingRecipientSetting recRoutingSetting = (RoutingRecipientSetting)ObjectFactory.CreateObjectEx(typeof(RoutingRecipientSettingClass).GUID, typeof(IRoutingRecipientSetting).GUID);
            // The object is set up with New rather than Load, so no stored id is read into it.
            recRoutingSetting.New();

            return recRoutingSetting;
        }

        /// <summary>
        /// Method to create a new blank Routing Setting.
        /// </summary>
        public RoutingSetting GetNewRoutingSetting()
        {
            RoutingSetting routingSetting = (RoutingSetting)ObjectFactory.CreateObjectEx(typeof(RoutingSettingClass).GUID, typeof(IRoutingSetting).GUID);
            routingSetting.New();

            return routingSetting;
        }
        #endregion

        /// <summary>
        /// Method to get all Routing Setting.
        /// </summary>
        public List<RoutingSettingListData> GetAllRoutingSettings()
        {
            List<RoutingSettingListData> outRoutingSettingList = new List<RoutingSettingListData>();
            try
            {
                RoutingSettingSet routingSetSet = (RoutingSettingSet)ObjectFactory.CreateObjectEx(typeof(RoutingSettingSetClass).GUID, typeof(IRoutingSettingSet).GUID);
                if (routingSetSet != null)
                {
                    // Sorting is applied only if the set supports ISupportSorting. Results are
                    // ordered by InActive first, then Name, with RoutingSettingId as the last
                    // tie-breaker.
                    ISupportSorting sortSet = routingSetSet as ISupportSorting;
                    if (sortSet != null)
                    {
                        StringCollectionClass sortProps = new StringCollectionClass();
                        sortProps.Add("InActive");
                        sortProps.Add("Name");
                        sortProps.Add("RoutingSettingId");

                        sortSet.Sort = sortProps;
                    }

                    IPersistentObjectSet dataSet = routingSetSet as IPersistentObjectSet;
                    if (dataSet != null)
                    {
                        BeginEndResult resultIterator;
                        IPersistentObjectIterator objIterator = dataSet.Begin(out resultIterator);
                        // The loop starts only when Begin returns berFirstPerformed, so an empty
                        // set or any other result gives an empty list. After that, the loop
                        // continues only while Next returns true.
                        for (bool iteratorResultFlag = (resultIterator == BeginEndResult.berFirstPerformed); (objIterator != null) && (iteratorResultFlag != false); iteratorResultFlag = objIterator.Next())
                        {
                            RoutingSetting rsObj = (RoutingSetting)objIterator.Object;
                            if (rsObj != null)
                            {
                                Guid _final = Guid.Empty;
                                // A missing owner id becomes Guid.Empty instead of failing. The
                                // setting's own RoutingSettingId has no such check, so it must
                                // parse.
                                if (!string.IsNullOrEmpty(rsObj.FinalOwnerId))
                                {
                                    _final = new Guid(rsObj.FinalOwnerId);
                                }

                                Guid _altFinal = Guid.Empty;
                                if (!string.IsNullOrEmpty(rsObj.AlternateFinalOwnerId))
                                {
                                    _altFinal = new Guid(rsObj.AlternateFinalOwnerId);
                                }
                                // The argument order must match the RoutingSettingListData
                                // constructor. Several neighbouring parameters share a type (four
                                // long day counts, two owner Guids), so swapping them would still
                                // compile.
                                outRoutingSettingList.Add(new RoutingSettingListData(new Guid(rsObj.RoutingSettingId), rsObj.Name, rsObj.Sequential, rsObj.InActive, rsObj.DocumentType, rsObj.ThresholdField, rsObj.DueAlertDays, rsObj.ExpireAlertDays, rsObj.DueDays, rsObj.ExpireDays, _final, _altFinal, rsObj.AllowRecipientsToForward, rsObj.AdvancedFilterCriteria));
                            }
                        }
                    }
                }
            }
            catch (FormatException exFormatEx)
            {
                // A malformed id ends the loop here, and the settings read before it are still
                // returned.
                string errorMsg = exFormatEx.Message;
            }
            catch (System.Runtime.InteropServices.COMException coEx)
            {
                // COM errors go to the caller instead of producing a partial list.
                throw coEx;
            }

            return outRoutingSettingList;
        }

        #region Private members
        /// <summary>
        /// On first use, the call to SuiteManager already assigns objectFactory and sets the keys,
        /// and this getter then sets the keys and DeveloperID again on the same object.
        /// </summary>
        private IObjectFactory ObjectFactory
        {
            get
            {
                if (objectFactory == null)
                {
                    objectFactory = SuiteManager;
                    objectFactory.SetLibraryKey(LibraryLicenses.SuiteMgr.Name, LibraryLicenses.SuiteMgr.License);
                    objectFactory.SetLibraryKey(LibraryLicenses.DataConnection.Name, LibraryLicenses.DataConnection.License);
                    objectFactory.DeveloperID = _devId;
                }
                return objectFactory;
            }
        }

        private IDataConnection DataConnection
        {
            get
            {
                return SuiteManager.DataConnection;
            }
        }

        private SuiteManagerClass SuiteManager
        {
            get
            {
                if (suiteManager == null)
                {
                    suiteManager = new SuiteManagerClass();

                    objectFactory = suiteManager;
                    objectFactory.SetLibraryKey(LibraryLicenses.SuiteMgr.Name, LibraryLicenses.SuiteMgr.License);
                    objectFactory.SetLibraryKey(LibraryLicenses.DataConnection.Name, LibraryLicenses.DataConnection.License);
                    objectFactory.DeveloperID = _devId;
                    // The keys and developer id are set before InitializeSecurity; _devId is still
                    // empty at this point if Initialize has not run first.
                    suiteManager.InitializeSecurity();
                }
                return suiteManager;
            }
        }
        #endregion

        public void Dispose()
        {
            if (suiteManager != null)
            {
                // Both statics hold the same object, so it is released once and both are cleared.
                // Only a runtime callable wrapper has a COM reference to release.
                if (Marshal.IsComObject(suiteManager))
                    Marshal.ReleaseComObject(suiteManager);
                suiteManager = null;
                objectFactory = null;
            }
            // The block above already clears both fields when the suite manager exists, so this
            // block covers only a factory held without one.
            if (objectFactory != null)
            {
                if (Marshal.IsComObject(objectFactory))
                    Marshal.ReleaseComObject(objectFactory);
                objectFactory = null;
            }
            GC.Collect();
        }
    }
}
