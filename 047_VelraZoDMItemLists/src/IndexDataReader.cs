using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Summary description for IndexDataReader.
	/// </summary>
	public class IndexDataReader
	{
		#region private variables

		private Index _index;
		private ServiceManager _serviceManager;

		/// <summary>
		/// Added to support calculated/job value (8.1.5)
		/// </summary>
		private Object _dmDoc = null;

		#endregion private variables

		#region constructors

		private IndexDataReader() {;}
		/// <param name="index"></param>
		/// <param name="sm"></param>
		public IndexDataReader(Index index, ServiceManager sm)
			: this(index, sm, null)
		{;}
		/// <param name="index"></param>
		/// <param name="sm"></param>
		/// <param name="doc"></param>
		public IndexDataReader(
			Index index, ServiceManager sm, Object doc)

		{
			ArgumentValidator.ValidateNonNullReference
				(
				sm,
				"sm",
				"IndexDataReader.IndexDataReader"
				);

			_index = index;
			_serviceManager = sm;
			_dmDoc = doc;
			// Request-scoped state is cleared up front so values left by an earlier caller do not
			// leak into this reader's service calls.
			_serviceManager.ServiceState.Clear(ServiceStateScope.Request);
		}

		#endregion constructors

		#region public properties

		/// <summary>
		/// Retrieves the data display field (description attr/child)
		/// </summary>
		/// <returns></returns>
		public String GetDescription()
		{
			// First try what is in our display specification (in the index.xml file)
			String retVal = GetDisplaySpecification();
			// A service result of null or empty falls back to the static Description Value
			// attribute, and then to an empty string, so this never returns null.
			if (String.IsNullOrEmpty(retVal))
			{
				XPathNavigator displaySpecDescriptionNode = _index.IndexXml.CreateNavigator().SelectSingleNode("./DisplaySpecification/Description/@Value");

				if (displaySpecDescriptionNode != null)
				{
					retVal = displaySpecDescriptionNode.Value;
				}
				else
				{
					// Just use the empty string...
					retVal = String.Empty;
				}
			}

			return retVal;
		}
		public String GetCustomDescription()
		{
			// First try what is in our display specification (in the index.xml file)
			String retVal = GetCustomDisplaySpecification();
			if (String.IsNullOrEmpty(retVal))
			{
				XPathNavigator customDisplaySpecDescriptionNode = _index.IndexXml.CreateNavigator().SelectSingleNode("./CustomDisplaySpecification/Description/@Value");

				if (customDisplaySpecDescriptionNode != null)
				{
					retVal = customDisplaySpecDescriptionNode.Value;
				}
				else
				{
					// Just use the empty string...
					retVal = String.Empty;
				}
			}

			return retVal;
		}
		/// <summary>
		/// Retrieves the data display filed length (display spec'n length attr/child)
		/// </summary>
		/// <returns></returns>
		public Int32 GetFieldLength()
		{
			// first try what is in our display specification (in the index.xml file)
			Int32 serviceLength = GetLengthSpecification();

			// When a static Length exists, the larger of it and the service length wins, for
			// example a static 20 and a service 35 give 35; without it the service result is
			// discarded and the index's own Length is used.
			XPathNavigator displaySpecLengthNode =
				_index.IndexXml.CreateNavigator().SelectSingleNode("./DisplaySpecification/Length/@Value");
			if (displaySpecLengthNode != null)
			{
				Int32 displaySpecLength = XmlConvert.ToInt32(displaySpecLengthNode.Value);

				return Math.Max(displaySpecLength, serviceLength);
			}

			serviceLength = _index.Length;
			return serviceLength;
		}
		public Int32 GetCustomFieldLength()
		{
			// first try what is in our display specification (in the index.xml file)
			Int32 serviceprompt = GetCustomLengthSpecification();
			// Zero from the service means no answer, so the static length or the index Length is
			// used; unlike GetFieldLength, a non-zero service value wins outright.
			if (serviceprompt == 0)
			{
				XPathNavigator customDisplaySpecLengthNode =
					_index.IndexXml.CreateNavigator().SelectSingleNode("./CustomDisplaySpecification/Length/@Value");
				if (customDisplaySpecLengthNode != null)
				{
					// XmlConvert throws on a non-numeric or out-of-range Length value rather than
					// defaulting.
					serviceprompt = XmlConvert.ToInt32(customDisplaySpecLengthNode.Value);
				}
				else
				{
					serviceprompt = _index.Length;
				}
			}
			return serviceprompt;
		}
		/// <summary>
		/// Return the data list to use for this index.  If the list is for simple list
		/// return an IList, for data list, returns an IDataProvider (8.1.1)
		/// </summary>
		public Object GetListData()
		{
			return GetListData(null);
		}

		/// <summary>
		/// Return the data list to use for this index.  If the list is for simple list
		/// return an IList, for data list, returns an IDataProvider (8.1.1)
		/// 9.3.0 - added DMIndexesCollection parameter
		/// </summary>
		public Object GetListData(DMIndexesCollection param)
		{
			// get the specification - then check for simple list/data list
			// in index itself
			Object dataList = GetDataSpecification(param);
			switch (_index.DisplayType)
			{
				// The selection list is stored in the Index class and is set 
				// by the Group property (pull-down for select list views).  The 
				// DMA.UI component (opener combox) will set this object so there 
				// is no need to set it here.
				case Index.IndexDisplayType.NonForeign:

					// Index.SelectList
					if (dataList == null)
					{
						// With no service result, the select list held on the index is returned,
						// which may be whatever the UI assigned.
						return _index.SelectList;
					}

					// is it already an IList
					DisplayItemCollection itemList = dataList as DisplayItemCollection;
					if (itemList != null)
					{
						// it's the right type - just return it
						return itemList;
					}

					// not the right type, but can it be converted to IList?
					IList displayItems = dataList as IList;
					if (displayItems != null)
					{
						// Right type - but cast it
						DisplayItemCollection diItems = new DisplayItemCollection(displayItems);
						return diItems;
					}

					// else if we got here, we couldn't retrieve it
					throw new NotSupportedException(Resources.msgUnableToRetrieveSimpleListData);

				case Index.IndexDisplayType.ForeignWindow:
					// ForeignWindow results pass through unchanged and may be null.
					return dataList;

				default:
					// 5.2
					// Make sure we got what we expected so we don't get errors
					// below - looks like all this code assumes a type of SimpleList or ForeignIndex
					throw new NotSupportedException(Resources.msgOnlySupportedForSimpleListAndDataList);
			}
		}

		/// <returns></returns>
		public String GetListDataDisplayMember()
		{
			return _index.DisplayMember;
		}

		/// <returns></returns>
		public String GetListDataValueMember()
		{
			// get the value descriptor (where the value is found)
			String valueDescriptor = _index.ColumnMap[_index.ValueMember];

			// The column map translates the value member into the column name the data source
			// actually returns; simple lists have no mapping.
			if (!String.IsNullOrEmpty(valueDescriptor))
			{
				// valueDescriptor = "expr1001" (e.g.)
				return valueDescriptor;
			}
			else
			{
				// if no value descriptor (maybe simple list) - then just
				// return the value member
				return _index.ValueMember;
			}
		}

		/// <returns></returns>
		public Boolean IsNoCache()
		{
			return _index.NoCache;
		}

		#endregion public properties

		#region private methods

		private Object GetDataSpecification()
		{
			return GetDataSpecification(null);
		}
		private Object GetDataSpecification(DMIndexesCollection param)
		{
			this.InitStateForSpecification("./DataSpecification", param);

			// Each specification call asks the service manager only after
			// InitStateForSpecification has set the context; with no ServiceID the caller's
			// fallback applies.
			if (_serviceManager.HasServiceId)
			{
				return _serviceManager.GetObjectResponse();
			}

			return null;
		}
		private String GetDisplaySpecification()
		{
			String retVal = null;

			this.InitStateForSpecification("./DisplaySpecification/Description");
			if (_serviceManager.HasServiceId)
			{
				retVal = _serviceManager.GetStringResponse();
			}

			return retVal;
		}
		private String GetCustomDisplaySpecification()
		{
			String retVal = null;

			this.InitStateForSpecification("./CustomDisplaySpecification/Description");
			if (_serviceManager.HasServiceId)
			{
				retVal = _serviceManager.GetStringResponse();
			}

			return retVal;
		}
		private Int32 GetLengthSpecification()
		{
			Int32 retVal = 0;

			this.InitStateForSpecification("./DisplaySpecification/Length");
			if (_serviceManager.HasServiceId)
			{
				retVal = _serviceManager.GetIntegerResponse();
			}

			return retVal;
		}
		private Int32 GetCustomLengthSpecification()
		{
			Int32 retVal = 0;

			this.InitStateForSpecification("./CustomDisplaySpecification/Length");
			if (_serviceManager.HasServiceId)
			{
				retVal = _serviceManager.GetIntegerResponse();
			}

			return retVal;
		}
		private String GetDefaultSpecification()
		{
			String retVal = null;

			this.InitStateForSpecification("./DisplaySpecification/DefaultDisplayValue");
			if (_serviceManager.HasServiceId)
			{
				// convert the service result to a string
				object defaultVal = _serviceManager.GetObjectResponse();
				// Non-string service results are turned into text with the invariant culture so
				// numbers and dates do not depend on the user's locale.
				retVal = defaultVal as string;

				if (retVal == null)
				{
					retVal = Convert
						.ToString(defaultVal, CultureInfo.InvariantCulture);
				}
			}

			return retVal;
		}

		/// <summary>
		/// This method sets the context nodes and informationfor a particular service based on 
		/// what is in the index node itself.
		/// 
		/// The expectation is that the index node contains a service node that it wants 
		/// called, and we will then set the context to the node that contains the call to 
		/// this service.
		/// </summary>
		private void InitStateForSpecification(String xpath)
		{
			InitStateForSpecification(xpath, null);
		}

		/// <summary>
		/// 9.3.0 - added DMIndexesCollection parameter
		/// </summary>
		private void InitStateForSpecification(String xpath, DMIndexesCollection param)
		{
			// set the context to pull context around the node that contains the a data specification
			XPathNavigator contextNav = _index.IndexXml.CreateNavigator().SelectSingleNode(xpath);

			if (contextNav != null)
			{
				// Set the very core items to the service state
				_serviceManager.ServiceState["ContextXml"] = contextNav.OuterXml;
				if (_dmDoc != null)
				{
					_serviceManager.ServiceState["Document"] = _dmDoc;
				}
				else
				{
					// make sure it gets removed since this object persists
					// for the life of the item (rather than the extent of 
					// each service call).
					_serviceManager.ServiceState.RemoveValue
						("Document", ServiceStateScope.Request);
				}
				if (_index != null)
				{
					_serviceManager.ServiceState["Index"] = _index;
				}
				else
				{
					_serviceManager.ServiceState.RemoveValue
						("Index", ServiceStateScope.Request);
				}
			}
			else
			{
				// When the specification node is absent, Document and Index are left as they were;
				// only ContextXml is removed.
				_serviceManager.ServiceState.RemoveValue
					("ContextXml", ServiceStateScope.Request);
			}

			// 9.3.0 - Set in the service state
			if (param != null)
			{
				_serviceManager.ServiceState["Parameters"] = param;
			}
			else
			{
				// make sure it's cleared out between passes
				_serviceManager.ServiceState.RemoveValue
					("Parameters", ServiceStateScope.Request);
			}
		}

		#region Needed for calc'd/job value


		public Boolean HasDefaultIndexValue
		{
			get
			{
				XPathNavigator node = this.GetDefaultIndexValueNode();
				return (node != null);
			}
		}

		/// <summary>
		/// Originally intended to help support calculated/job value:
		/// 
		///	<![CDATA[
		///		<DisplaySpecification>
		///     <DefaultDisplayValue ServiceID="FormatQueryDatesFromDMDocument">[DateReceived1]</DefaultDisplayValue>
		///		</DisplaySpecification>
		///	]]>
		/// </summary>
		/// <returns></returns>
		public String GetDefaultIndexValue()
		{
			String retVal = null;

			XPathNavigator defaultIndexNode = this.GetDefaultIndexValueNode();
			if (defaultIndexNode != null)
			{
				String serviceID = defaultIndexNode.GetAttribute("ServiceID", "");
				// A DefaultDisplayValue without a ServiceID is used literally as the node's text.
				if (String.IsNullOrEmpty(serviceID))
				{
					// just grab the output...
					retVal = defaultIndexNode.Value;
				}
				else
				{
					// if a service is specified, then read it...
					retVal = this.GetDefaultSpecification();
				}
			}

			return retVal;
		}

		private XPathNavigator GetDefaultIndexValueNode()
		{
			XPathNavigator indexNode = 
				_index.IndexXml.CreateNavigator().SelectSingleNode
				("./DisplaySpecification/DefaultDisplayValue");

			return indexNode;
		}

		#endregion

		#endregion private methods
	}
}
