/*
 * Looks up the list-provider entity extensions registered for an entity and turns the first match
 * into an IListProvider. Both public paths go through GetListProvider. It asks an entity service
 * for the EntityExtension entity, filtered by entity id and a fixed extension category, and reads
 * the first table of the result. HasListProvider only checks whether that table has rows.
 * CreateListProvider instantiates the component named in the first row. It either uses the
 * component directly or asks it, as a factory, for a provider built from the view name and the
 * field's section number.
 */
using System;
using System.Collections;
using System.Data;
using Sage.Activation;
using Sage.AOF;
using Sage.Data.MetaData; //IDataField
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    /// <summary>
    /// Creates the list providers registered as entity extensions for data fields.
    /// </summary>
    public static class ListProviderService 
    {
        #region Methods...

        public static bool HasListProvider(ISession session, Guid EntityId)
        {
            // A null session or an empty id returns false without querying the entity service.
            if ((session != null) && (EntityId != Guid.Empty))
            {
                DataTable dtExt = GetListProvider(session, EntityId);
                return dtExt.Rows.Count > 0;
            }
            else
                return false;
        }

        public static IListProvider CreateListProvider(ISession session, IDataField field) //IListProvider
        {
            return CreateListProvider(session, field, string.Empty);
        }

        public static IListProvider CreateListProvider(ISession session, IDataField field, string viewName) //IListProvider
        {
            if (session == null)
            {
                return null;
            }
            
            if (field.EntityId == Guid.Empty)
            {
                return null;
            }

            DataTable dtExt = GetListProvider(session, field.EntityId);

            DataRow extRow = null;
            // Only the first matching row is used; any further registered extensions are ignored.
            if (dtExt.Rows.Count >= 1)
            {
                extRow = dtExt.Rows[0];
            }

            IListProvider listProvider = null;

            if (extRow != null)
            {
                // there is a service; create it...
                try
                {
                    // Need related setting of component type that will use
                    object oTypeNew = ComponentFactory.CreateEntityExtension((Guid) extRow["ComponentId"]);

                    // A component that is neither a provider nor a factory leaves listProvider
                    // null, so the caller sees the same result as when nothing is registered.
                    if (oTypeNew is IListProvider)
                    {
                        listProvider = oTypeNew as IListProvider;
                    }
                    else if (oTypeNew is IListProviderFactory)
                    {
                        IListProviderFactory listProviderFactory = oTypeNew as IListProviderFactory;
                        listProvider = (IListProvider)listProviderFactory.Create(new ListProviderFactoryParams(viewName, field.SectionNumber));
                    }
                }
                catch (TypeFactoryException factoryEx)
                {
                    throw factoryEx;
                }
            }

            return listProvider;
        }

        private static DataTable GetListProvider(ISession session, Guid entityId)
        {
            IEntityService templateService = EntityServiceFactory.Create(session);
            
            Hashtable parameters = new Hashtable();
            // These parameter keys must match the ones the entity builder reads, as
            // ListProviderServiceBuilder does.
            parameters.Add("@EntityId", entityId);
            parameters.Add("@EntityExtensionCategoryId", new Guid("5b79b09f-5e43-49b6-bdfc-40e4639cb1bc")); // EntityCategoryID for List Providers
            DataSet dsExt = templateService.GetEntity("EntityExtension", "ExtensionsByEntityIDCategoryID", parameters);
            return dsExt.Tables[0];
        }

        #endregion
    }
}
