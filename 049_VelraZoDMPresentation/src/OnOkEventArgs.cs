/*
 * Carries the chosen security item, whether the object is secured through document class security,
 * its securable object type, and a Cancel flag.
 */
using System;
using VelraZo.DMItems;
using VelraZo.DMBusiness;
using VelraZo.DMData;

namespace VelraZo.DMPresentation
{
	public class OnOkEventArgs : EventArgs
	{
		/// <summary>
		/// Starts false, since the constructor never sets it; all four properties are read-write,
		/// so a handler can cancel or swap any value.
		/// </summary>
		private bool _cancel;
		private SecurityItem _security;
		private bool _secureUsingDocumentSecurity;
		private SecurableObjectType _secType;

		public OnOkEventArgs(SecurityItem security,bool secureUsingDocumentSecurity,SecurableObjectType secType)
		{
			this._security = security;
			this._secureUsingDocumentSecurity = secureUsingDocumentSecurity;
			this._secType = secType;
		}


		public bool Cancel
		{
			get { return this._cancel; }
			set { this._cancel = value; }
		}

		public SecurityItem Security
		{
			get{return this._security;}
			set{this._security = value;}
		}

		/// <summary>
		/// True if object will be securable through a document class security set
		/// </summary>
		public bool SecureUsingDocumentSecurity
		{
			get{return this._secureUsingDocumentSecurity;}
			set{this._secureUsingDocumentSecurity = value;}
		}

		public SecurableObjectType SecurableObjectType
		{
			get{return this._secType;}
			set{this._secType = value;}
		}
	}
}
