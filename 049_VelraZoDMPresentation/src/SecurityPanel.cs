/*
 * Lets the user pick a kind of securable object, lists that kind's items and shows the matching
 * SecurityItem in the SecurityControl for editing. InitReferenceCache must run first with a
 * DocumentManager: it fills the caches, builds the two securable object types and selects the
 * first one in the combo. Changing the combo selection fills the list, and changing the list
 * selection or showing the panel pushes the item's security into the control. _selectedIndex
 * carries the highlighted user row across these refreshes, so the same operator stays highlighted
 * when the item changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager;

using Sage.UI.Help;

namespace VelraZo.DMPresentation
{
   public partial class SecurityPanel : DMSettingsWizardPanelBase
   {
      /// <summary>
      /// Backing list for the combo, rebuilt on each PopulateSecurableObjectTypes with the
      /// operator-level entry first and the document-type entry second.
      /// </summary>
      private List<ISecurableDmObject> _securableObjectTypes = new List<ISecurableDmObject>();
      /// <summary>
      /// -1 until the SecurityControl reports a selection, then reapplied after every refresh of
      /// the control.
      /// </summary>
      private int _selectedIndex = -1;

      /// <summary>
      /// These references stay null until InitReferenceCache, and InitOrRefreshSecurity does
      /// nothing while any of them is missing.
      /// </summary>
      private DocumentTypeCollection _docTypesCache;
      private OperatorList _operatorListCache;
      private SecurableObjects _security;
      private SecurableDmObjectOperatorLevel _secureObjectTypeOperatorLevel;  //this is used for operator security and document and batch security settings
      private SecurableDmObjectDocumentTypeSecurity _secureObjectTypeDocumentTypes;
      private SageRoleCollection _allSageRoles = null;

      private Sage.UI.Help.HelpProvider _helpProvider;

      public SecurityPanel()
      {
         InitializeComponent();

         InitializeContextHelp();
      }


      /// <summary>
      /// The caches are assigned before the document-type securable object is built, because it
      /// takes _docTypesCache. They are also set before PopulateSecurableObjectTypes, whose combo
      /// selection immediately reads _docTypesCache and _security to fill the list and control.
      /// </summary>
      public void InitReferenceCache(DocumentManager dm)
      {
         Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(dm, "dm", "SecurityPanel.InitReferenceCache");

         _docTypesCache = dm.Settings.DocumentTypeList.DocTypeCollection;
         _operatorListCache = dm.Settings.OperatorList;
         _security = dm.Settings.Security;

         _secureObjectTypeOperatorLevel = new SecurableDmObjectOperatorLevel();
         _secureObjectTypeDocumentTypes = new SecurableDmObjectDocumentTypeSecurity(_docTypesCache);

         _allSageRoles = SageSecurityCache.GetSageRoles( RoleCacheType.Setup );

         PopulateSecurableObjectTypes();

         EnableOrDisableForCurrentOperator();
      }


      /// <summary>
      /// Re-reads the setup roles before rebuilding security, so role changes made elsewhere show
      /// up in the user list and permissions.
      /// </summary>
      public void UpdateSecurity()
      {
         _allSageRoles = SageSecurityCache.GetSageRoles( RoleCacheType.Setup );
 
         EnableOrDisableForCurrentOperator();
 
         InitOrRefreshSecurity(); // sets up masks and checkbox values
         RefreshUserList();
      }


      /// <summary>
      /// Work is done only when the panel becomes visible, so each visit rebuilds masks and
      /// checkboxes from the current settings.
      /// </summary>
      void On_VisibleChanged(object sender, EventArgs e)
      {
         if (this.Visible == true)
         {
            this.ScrollControlIntoView(lblHeader);
            InitOrRefreshSecurity(); // sets up masks and checkbox values
            RefreshUserList();
         }
      }


      /// <summary>
      /// The list is cleared first, so a combo item that is not an ISecurableDmObject leaves the
      /// list empty and the control unchanged.
      /// </summary>
      private void cboSecurableObjectTypes_SelectedIndexChanged(object sender, EventArgs e)
      {
         lstSecurableObjects.Items.Clear();

         if (cboSecurableObjectTypes.SelectedItem != null)
         {
            ISecurableDmObject selectedSecurableObject = GetSelectedSecurableObjectType();
            if (selectedSecurableObject == null)
            {
               return;
            }

            List<string> acctList = selectedSecurableObject.GetSecurableItems();

            foreach (string acct in acctList)
            {
               lstSecurableObjects.Items.Add(acct);
            }

            if (lstSecurableObjects.Items.Count > 0)
            {
               // Setting index 0 also raises the list's SelectedIndexChanged, which refreshes the
               // control for that first item.
               lstSecurableObjects.SelectedIndex = 0;
            }


            //update the content of the security control on the right side with the hightlighted security item
            securityControl.Security = GetSecurityItemForSecurableObjectType( selectedSecurableObject );
            securityControl.SetSelectedIndex(_selectedIndex);
         }
      }


      void lstSecurableObjects_OnSelectedIndexChanged(object sender, EventArgs e)
      {
         RefreshUserList();
      }


      /// <summary>
      /// A null SelectedItem leaves _selectedIndex at its last value rather than resetting it.
      /// </summary>
      void SecurityControl_SelectedItemsChangedEvent( object sender, SelectedSecurityItemsEventArgs e )
      {
         //we only care about the selected user index, because in this panel selected roles don't have any meaning
         if (e.SelectedItem != null)
         {
            _selectedIndex = securityControl.GetSelectedIndex();
         }
      }


      /// <summary>
      /// Returns the list entry's display text, or null when nothing is selected; document types
      /// are later looked up by this text as a description.
      /// </summary>
      private string GetSelectedSecurableItemName()
      {
         string secureableItemName = null;

         if (lstSecurableObjects.SelectedItem != null)
         {
            secureableItemName = lstSecurableObjects.SelectedItem.ToString();
         }

         return secureableItemName;
      }


      private ISecurableDmObject GetSelectedSecurableObjectType()
      {
         ISecurableDmObject securableObjectType = null;

         if (cboSecurableObjectTypes.SelectedItem != null)
         {
            securableObjectType = cboSecurableObjectTypes.SelectedItem as ISecurableDmObject;
         }

         return securableObjectType;
      }

      /// <summary>
      /// Only asks the control to refresh once the security settings have been loaded by
      /// InitReferenceCache.
      /// </summary>
      private void PopulateUserList(ISecurableDmObject securableObjectType)
      {
         if (_security != null)
         {
            securityControl.RefreshUserList();
         }
      }


      /// <summary>
      /// With exactly two entries the count check always passes, so index 0, the operator-level
      /// type, becomes the default and fires the combo handler.
      /// </summary>
      void PopulateSecurableObjectTypes()
      {
         _securableObjectTypes.Clear();
         _securableObjectTypes.Add(_secureObjectTypeOperatorLevel);
         _securableObjectTypes.Add(_secureObjectTypeDocumentTypes);

         cboSecurableObjectTypes.Items.Clear();
         foreach (ISecurableDmObject securableObjectType in _securableObjectTypes)
         {
            cboSecurableObjectTypes.Items.Add(securableObjectType);
         }

         if (cboSecurableObjectTypes.Items.Count > 0)
         {
            cboSecurableObjectTypes.SelectedIndex = 0;
         }
      }


      /// <summary>
      /// The panel is disabled in two cases. Outside setup mode, it is disabled when there is no
      /// operator cache or no current user. It is also disabled when the current user is a power
      /// operator who is not privileged. For example, a current user with IsPowerOp true and
      /// IsPrivileged false gets a disabled panel even in setup mode.
      /// </summary>
      void EnableOrDisableForCurrentOperator()
      {
         bool enablePanel = true;
         //if setup mode is false, then it means that the panel was instantiated within the operator screen not 
         //with the wizard, because in that case the cache would not have been yet initialized at all with a reference
         //to the doc manager to load the operator list for example
         if ((!SetupMode && (_operatorListCache == null || _operatorListCache.CurrentUser == null))
            || (_operatorListCache.CurrentUser != null && _operatorListCache.CurrentUser.IsPowerOp && !_operatorListCache.CurrentUser.IsPrivileged))
         {
            enablePanel = false;
         }
         this.Enabled = enablePanel;
      }


      /// <summary>
      /// Uses the combo's current type and the list's current item, then restores the remembered
      /// user row.
      /// </summary>
      void RefreshUserList()
      {
         ISecurableDmObject securableObjectType = GetSelectedSecurableObjectType();
         PopulateUserList(securableObjectType);

         //update the content of the security control on the right side with the hightlighted security item
         securityControl.Security = GetSecurityItemForSecurableObjectType( securableObjectType );
         securityControl.SetSelectedIndex(_selectedIndex);
      }


      /// <summary>
      /// Both types are initialised with the same operators and roles. The operator-level type is
      /// given the stored operator-level SecurityItem, and the document-type type is given the
      /// document type collection and null.
      /// </summary>
      void InitOrRefreshSecurity()
      {
         if (_operatorListCache != null && _allSageRoles != null && _secureObjectTypeOperatorLevel != null && _security != null
            && _docTypesCache != null && _secureObjectTypeDocumentTypes != null)
         {
            DmSecurityHelper.InitSecurityForSecurableObjectType(_operatorListCache, _allSageRoles, null, _secureObjectTypeOperatorLevel, true, _security.OperatorLevelSecurity.DocSecurity.Security);
            DmSecurityHelper.InitSecurityForSecurableObjectType(_operatorListCache, _allSageRoles, _docTypesCache, _secureObjectTypeDocumentTypes, true, null);
         }
      }


      /// <summary>
      /// Yields null for any other type, for no list selection, for a description that matches no
      /// document type and for a document type that is not securable. In each of these cases the
      /// control receives null security.
      /// </summary>
      private SecurityItem GetSecurityItemForSecurableObjectType( ISecurableDmObject securableObjectType )
      {
         SecurityItem securityItem = null;

         if (securableObjectType is SecurableDmObjectDocumentTypeSecurity)
         {
            string securableObjectName = GetSelectedSecurableItemName();
            DocumentType selectedDocType = _docTypesCache.GetDocumentTypeByDescription(securableObjectName);
            //just to be safe, since the lookup is based on the localized description, the selected doc type might not be found
            if ((selectedDocType != null) && (SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType( selectedDocType ) == true))
            {
               securityItem = selectedDocType.Security;
            }
         }
         else if (securableObjectType is SecurableDmObjectOperatorLevel)
         {
            // Every operator-level selection maps to the single operator-level SecurityItem,
            // whatever list item is highlighted.
            securityItem = _security.OperatorLevelSecurity.DocSecurity.Security;
         }

         return securityItem;
      }


      /// <summary>
      /// The label and the combo share one help page, and the list has its own. The control's two
      /// inner boxes get their pages through its own properties.
      /// </summary>
      void InitializeContextHelp()
      {
         _helpProvider = new Sage.UI.Help.HelpProvider();
         _helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
         _helpProvider.Parent = FindForm();

         _helpProvider.SetHelpFile(this, null);
         _helpProvider.SetHelpPage(this, String.Empty);

         _helpProvider.SetHelpFile(lblSecurableObjects, null);
         _helpProvider.SetHelpPage(lblSecurableObjects, "SettingsSecurity_Securable_ObjectsDropDownBox.htm");

         _helpProvider.SetHelpFile(cboSecurableObjectTypes, null);
         _helpProvider.SetHelpPage(cboSecurableObjectTypes, "SettingsSecurity_Securable_ObjectsDropDownBox.htm");

         _helpProvider.SetHelpFile(lstSecurableObjects, null);
         _helpProvider.SetHelpPage(lstSecurableObjects, "SettingsSecurity_SecurableObjects.htm");

         securityControl.ContextHelpOperatorsAndRoles = "SettingsSecurity_OperatorsAndRolesBox.htm";
         securityControl.ContextHelpPermissions = "SettingsSecurity_PermissionsBox.htm";
      }
   }
}
