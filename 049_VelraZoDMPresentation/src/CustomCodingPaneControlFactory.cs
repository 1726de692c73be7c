using System;
using Sage.Activation;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for CustomCodingPaneControlFactory.
	/// </summary>
	public static class CustomCodingPaneControlFactory
	{
		/// <summary>
		/// Creates the custom coding pane control
		/// </summary>
		public static ICustomCodingPaneControl CreateCustomCodingPaneControl(CodingPane parent, DocumentManager docManager)
		{
			//We shouldn't be in the abstract factory if there is not a custom coding pane assigned - if there is an issue,
			//throw a DMBaseException
			ICustomCodingPaneControl customCodingPane = null;
			try
			{
				// Creation is tried only when the document type has both a specification name and
				// XML.
				if (parent != null && docManager != null  &&
					docManager.ActiveDocument != null &&
					!String.IsNullOrEmpty(docManager.ActiveDocument.DocType.CustomDisplaySpecificationName) && 
					!String.IsNullOrEmpty(docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml))
				{
					customCodingPane = CustomCodingPaneControlFactory.CreateLateBoundCustomControl(parent, docManager);	
				}
				// Also throws when the XML names no valid CustomCodingPaneControl or the object
				// built does not implement ICustomCodingPaneControl. Callers therefore never get
				// null.
				if (customCodingPane == null)
				{
					throw new DMBaseException(DMResources.msgErrorCreatingCustomCodingPane);
				}

			}
			catch (DMBaseException)
			{
				throw;
			}
			return customCodingPane;

		} 

		/// <summary>
		/// Associates the custom display control if one has been assigned
		/// </summary>
		/// <param name="parent">the coding pane which owns the custom display control</param>
		private static ICustomCodingPaneControl CreateLateBoundCustomControl(CodingPane parent, DocumentManager docManager)
		{
			ICustomCodingPaneControl customCodingPane= null;
			try
			{
				if (parent != null && docManager != null  &&
					docManager.ActiveDocument != null &&
					docManager.ActiveDocument.DocType != null && 
					docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml != null)
				{

					//get the type's assembly, class and libId
					System.IO.StringReader xmlStringReader= new System.IO.StringReader(docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml);
					System.Xml.XmlReaderSettings xmlSettings= new System.Xml.XmlReaderSettings();
					// DTDs are rejected and no resolver is set, so the stored XML cannot pull in
					// external entities or files.
					xmlSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
					xmlSettings.XmlResolver = null;
					System.Xml.XPath.XPathDocument xmlpDoc= new System.Xml.XPath.XPathDocument(System.Xml.XmlReader.Create(xmlStringReader, xmlSettings));
					System.Xml.XPath.XPathNavigator xmlpNav= xmlpDoc.CreateNavigator();
					TypeReader traCustomDisplay= new TypeReader(xmlpNav);

					if (traCustomDisplay.IsValidTypeLookup("CustomCodingPaneControl"))
					{
						TypeFactory fonLocalTypes= new TypeFactory(traCustomDisplay);

						//creating control using activation
						customCodingPane = fonLocalTypes.GetLocalObject("CustomCodingPaneControl", new object[] { parent, docManager }) as ICustomCodingPaneControl;

					}
				}

			}
			catch (Exception e)
			{
				// Every failure here, including malformed XML and type-loading errors, reaches the
				// caller as DMBaseException with the original exception inside it.
				throw new DMBaseException( DMResources.msgErrorCreatingCustomCodingPane, e);
			}
			return customCodingPane;
		}



	}
}
