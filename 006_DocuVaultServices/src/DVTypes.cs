/*
 * Declares shared internal types for the DocuVault services: a callback that reports an expired
 * lease by key and client id, the add, update and delete actions for a role update, and a contract
 * for update operations.
 */
using Sage.Messaging;
using VelraZo.DMItems;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMItemLists;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMSecurityManager;
using VelraZo.DMCommon;
using System.ServiceModel;
using System.Xml.Schema;
using System.ServiceProcess;
using Cypress.DVA;
using VelraZo.CypressDVAAdapters;
using System.Security.Principal;
using System.Xml.XPath;

namespace DocuVaultServices
{
    ///<summary>event handler</summary>
    internal delegate void LeaseExpiredDelegate(string key, string clientId);

    ///<summary>
    ///update types
    ///</summary>
    internal enum UpdateRoleAction
    {
        ///<summary>add</summary>
        Add,

        ///<summary>update</summary>
        Update,

        ///<summary>delete</summary>
        Delete
    };

    interface IDVAUpdate
    {
        /// <summary>
        /// Each call receives the impersonator, the document adapter, the parsed message
        /// descriptor, an untyped argument and a configuration mediator, and returns a string
        /// result.
        /// </summary>
        string DoUpdate(STO.LinkedSourceCodeFiles.DVImpersonator impersonator, CypressDvaAdapterDocuments adapter, MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed);
    }

}
