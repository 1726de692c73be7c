/*
 * Builds the document-type descriptions for an index-pane drop-down, keeping active types whose
 * display conditions are met and that match the active document's type, are readable by the
 * current user, or are not securable. It sizes the inner control to the longest kept description
 * and refreshes sibling controls when a selection is committed.
 */
namespace VelraZo.DMPresentation
{
	#region using
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using VelraZo.DMBusiness;
	using VelraZo.DMIndex;
	using VelraZo.DMPresentation.Utils;
	#endregion

	/// <summary>
	/// Represents a control that will be used on Index Pane to select a DocType.
	/// </summary>
	public class DocTypeListIndexControl : DotNetListIndexControl
	{
		#region Construtor

		public DocTypeListIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
		}

		#endregion

		#region Methods

		protected override IList CreateListItems()
		{
			return CreateDocTypeList();
		}

		private IList CreateDocTypeList()
		{
			string processedDescDocType = string.Empty;
			// Stays empty with no active document or type, so the match test then passes only for
			// an empty description.
			if (ActiveDocument != null && ActiveDocument.DocType != null) processedDescDocType = ActiveDocument.DocType.Description;

			ArrayList alDocTypes = new ArrayList();

			string descLargestDocType = string.Empty;

			foreach (VelraZo.DMItemLists.DocumentType docType in DocumentManager.Settings.DocumentTypeList)
			{
				bool processedSuccessfully = (docType.Description == processedDescDocType);
					
				bool hasDocTypePermission = DocumentManager.Settings.DoesCurrentUserHavePermission(docType.Security.SecurityUnion, VelraZo.DMItems.DmSecurityPermissionTypes.Read);
				bool isSecurableDocType = VelraZo.DMItemLists.SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType(docType);

				// The active document's own type is listed even without read permission.
				if (processedSuccessfully || hasDocTypePermission || isSecurableDocType == false)
				{
					if (docType.IsActive && docType.DisplayConditionsMet)
					{
						alDocTypes.Add(new DisplayItem(docType.Description));

						if (descLargestDocType.Length < docType.Description.Length)
							descLargestDocType = docType.Description;
					}
				}

				// Recomputed on every loop pass; never runs if the settings list is empty.
				InnerControl.Width = CommonUIFunctions.CalculateWidthOfCombo(descLargestDocType);
			}

			return alDocTypes;
		}

		internal override void OnSelectionCommited(object sender, EventArgs e)
		{
			CommonUIFunctions.RefreshControls(InnerDropDown.Parent.Controls);
		}

		#endregion
	}
}
