namespace VelraZo.DMServiceManager
{
	using System;
	using System.IO;
	using System.Xml;
    using System.Xml.XPath;

	using VelraZo.DMCommon;
	using Sage.Messaging;
    using Sage.IO;

	/// <summary>
	/// Summary description for ServiceManager.
	/// </summary>
	public class ServiceManager : IDisposable
    {
		#region Fields
		/// <summary>
		/// Attribute name matched by the XPath in GetServiceId.
		/// </summary>
		private const string _serviceIdStr = "ServiceID";
		private IMessageBoard _mb = null;
		#endregion

		private readonly ServiceState _serviceState = new ServiceState();

        /// <summary>
        /// Creates the message board; without it every send method does nothing and replies read
        /// only what is already in the state.
        /// </summary>
        public ServiceManager()
		{
			InitializeMessageBoard();
		}

		public ServiceManager(bool initMessageBoard)
		{
			if (initMessageBoard)
			{
				InitializeMessageBoard();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_serviceState != null)
				{
					_serviceState.Dispose();
				}
			}
		}

		#region Properties

		public ServiceState ServiceState
		{
			get
			{
				return _serviceState;
			}
		}

		public bool HasServiceId
		{
			get
			{
                return (GetServiceId() != null);
			}
		}

		#endregion
		#region Methods

		private void InitializeMessageBoard()
		{
			_mb = ClientLocator.CreateExtendedServiceMessageBoard();
		}

		/// <summary>
		/// use xpath to find the serviceId declares in the
		/// contextXml
		/// </summary>
		/// <returns>ServiceID string value, or null if not ID found</returns>
		private string GetServiceId()
		{
			string serviceID = null;
			string contextXml  = _serviceState[LocalKeys.ContextXml] as string;

			if (contextXml != null)
			{
                // Takes the first ServiceID attribute anywhere in the document; later ones are
                // ignored.
                XPathNavigator navigator = new XPathDocument(new StringReader(contextXml)).CreateNavigator();
				XPathNodeIterator nodeIterator = navigator.Select("//*/@ServiceID");
				if ( nodeIterator.MoveNext() )
				{
					serviceID = nodeIterator.Current.Value;
				}
			}
			return serviceID;
		}

		/// <summary>
		/// This method sends the message to the service for processing (where the ContextXml must include a ServiceId
		/// that the Service Manager knows how to process).  Then casts the return value as a boolean.  If there was no
		/// reponse, assumes false.
		/// </summary>
		/// <returns>Boolean of the return value set by the service being called. </returns>
		public bool GetBooleanResponse()
		{
			// The casts below throw InvalidCastException if the service stored a value of another
			// type under ReturnValue.
			bool blnReturnVal = false;

			SendServiceMessage();
			object objReturnVal = ReturnValue;
			if (objReturnVal != null)
			{
				blnReturnVal = (bool)objReturnVal;
			}

			return blnReturnVal;
		}

		/// <summary>
		/// This method sends the message to the service for processing (where the ContextXml must include a ServiceId
		/// that the Service Manager knows how to process).  Then returns the response as a string.  If there is no response,
		/// returns the empty string.
		/// </summary>
		/// <returns>String of the return value set by the service being called.</returns>
		public string GetStringResponse()
		{
			string strReturnVal = string.Empty;

			SendServiceMessage();
			object objReturnVal = ReturnValue;
			if (objReturnVal != null)
			{
				strReturnVal = (string)objReturnVal;
			}

			return strReturnVal;
		}

		/// <summary>
		/// This method sends the message to the service for processing (where the ContextXml must include a ServiceId
		/// that the Service Manager knows how to process).  The reponse is cast and returned as an integer.  If there
		/// was no reponse, assumes 0.
		/// </summary>
		/// <returns>Integer of the return value set by the service being called.</returns>
		public int GetIntegerResponse()
		{
			int intReturnVal = 0;

			SendServiceMessage();
			object objReturnVal = ReturnValue;
			if (objReturnVal != null)
			{
				intReturnVal = (int)objReturnVal;
			}
			return intReturnVal;
		}

		/// <summary>
		/// This method sends the message to the service for processing (where the ContextXml must include a ServiceId
		/// that the Service Manager knows how to process).  The service is expected to set a ReturnValue on the service
		/// state, which is in turn returned from this method.
		/// </summary>
		/// <returns>The service state is returned from the service and added to the current service state.  The 
		/// 'ReturnValue' is pulles from the State and returned.</returns>
		public object GetObjectResponse()
		{
            SendServiceMessage();
			return ReturnValue;
		}

        /// <summary>
        /// General purpose API that you can call whenever you would like to broadcast 
        /// rather than route: particlarly affective for issuing post client notifications
        /// (for example admins logged in concurrently etc)
        /// </summary>
        /// <param name="msgId"></param>
        public void SendServiceEvent(string msgId)
        {
            if ( _mb != null )
            {
                MessageTypeDescriptor messageDesc = new MessageTypeDescriptor(msgId);
                // The whole service state goes with the message, so the receiver can read its
                // inputs and set ReturnValue in it.
                string response = _mb.SendMessage(messageDesc.Xml, _serviceState);
                MessageResponseCollection mrc = new MessageResponseCollection(response);
                // Errors reported by receivers surface here as exceptions.
                mrc.ThrowExceptionIfErrorExists();
            }
        }

        private void SendServiceMessage()
		{
			if ( _mb != null )
			{
                // If ContextXml is missing or has no ServiceID, a null id is passed on.
                string serviceId = GetServiceId();
                MessageTypeDescriptor messageDesc = new MessageTypeDescriptor(serviceId);
				string response = _mb.SendMessage(messageDesc.Xml, _serviceState);
				MessageResponseCollection mrc = new MessageResponseCollection(response);
				mrc.ThrowExceptionIfErrorExists();
			}
		}
		#endregion
		#region Private Properties

		//Properties
		private object ReturnValue
		{
			// Read through the indexer so a missing ReturnValue gives null, not an exception.
			get{return _serviceState[LocalKeys.ReturnValue];}
		}

        /// <summary>
        /// WARNING: This must be injected appropriately in a run time context (otherwise its simple a MessageBoard with 
        /// a default undynamic in-domain implementation that will route the message to a null target causing the syslog to annotate the exception.
        /// </summary>
        public Sage.Messaging.ITargetCache TargetCache
        {
            get
            {
                if (_mb == null)
                    return null;
                return _mb.TargetCache;
            }
        }

		#endregion
    }
}
