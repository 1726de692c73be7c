using System;
using System.IO;
using System.Xml.XPath;
using Sage.Diagnostics;
using Sage.Activation;
using VelraZo.DMIndex;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// A factory class providing an IIndexControl based on the specified custom display type.
	/// </summary>
	public class APCustomIndexControlFactory
	{
		private const string CUSTOM_DISPLAY_SPEC_VALUE = "APLink";

		private DocumentManager _docManager;

		private APCustomIndexControlFactory()
		{
		}

		public APCustomIndexControlFactory(DocumentManager dm)
		{
			this._docManager = dm;
		}

		/// <summary>
		/// Returns a suitable IIndexControl for an index based on its display type and whether it
		/// needs to be edited.
		/// </summary>
		/// <param name="index">
		/// Index database object containing data for index control.
		/// </param>
		/// <param name="readOnly">
		/// Indicates whether the control is created for editing (false) or just display (true).
		/// </param>
		/// <param name="docType">
		/// Document type which the returned control represents
		/// </param>
		/// <returns>
		/// An IIndexControl based on the IndexDisplayType specificed in the index.
		/// </returns>
		public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType)
		{
			ArgumentValidator.ValidateNonNullReference(index, "index", "APCustomIndexControlFactory.CreateIndexControl");

			IIndexControl indexControl = null;

			// Display type and access type must be checked to decide what type of IIndexControl we should create.
			if (readOnly == true)
			{
				// Use a disabled boolean control for checkbox indices,
				// otherwise use a label control which will display the value for other index types
				if (index.DisplayType == Index.IndexDisplayType.CheckBox)
				{
					indexControl = new BooleanIndexControl(index, _docManager);
					// Disabling the inner control keeps the checkbox visible but stops the user
					// from changing the value.
					indexControl.InnerControl.Enabled = false;
				}
				else
				{
					indexControl = new LabelIndexControl(index, _docManager);
				}
			}
			else
			{
				Index.IndexDisplayType displayType;
				// Only indices whose custom display specification is named "APLink" take their
				// display type from that specification; every other index uses its own display
				// type.
				if (index.CustomDisplaySpecification.Name != CUSTOM_DISPLAY_SPEC_VALUE)
				{
					displayType = index.DisplayType;
				}
				else
				{
					displayType = index.CustomDisplaySpecification.DisplayType;
				}

				// Create late bound output control
				// If successfull skip the current custom display handling code
				indexControl = CreateLateBoundIndexControl(index);

				// The switch runs only when no late-bound control was built, so the built-in
				// controls are the fallback.
				if (indexControl == null)
				{
					// fall through to default handling
					switch (displayType)
					{
						case Index.IndexDisplayType.Alphanumeric:
							indexControl = new TextIndexControl(index, _docManager, docType);
							break;
						case Index.IndexDisplayType.Number:
							indexControl = new IntegerIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Decimal:
							indexControl = new DoubleIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.CheckBox:
							indexControl = new BooleanIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Date:
							indexControl = new DateIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.ComboList:
							indexControl = new ListIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Data:
							indexControl = new DataComboIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.DataNoEdit:
							indexControl = new DataComboNoEditIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.None:
							indexControl = new StampIndexControl(index, _docManager);
							break;
						// Callers must handle a null result for an editable index whose display
						// type has no case here.
						default:
							// No operation. A null control is returned for the unhandled display types.
							break;
					}
				}
			}

			return indexControl;
		}

		private IIndexControl CreateLateBoundIndexControl(Index index)
		{
			IIndexControl indexControl = null;

			// New index controls are created using the index xml
			XPathDocument document = new XPathDocument(new StringReader(index.IndexXml.CreateNavigator().OuterXml));
			TypeReader typeReader = new TypeReader(document.CreateNavigator());

			// Check if the type to be Late bound is configured in the XML
			if (typeReader.IsValidTypeLookup("IndexControlType") == true)
			{
				TypeFactory typeFactory = new TypeFactory(typeReader);

				// Is Local Reference used so that the client will need to reference the assembly for the control
				// If the client does not have a reference to this assembly then the new control will not be created
				indexControl = typeFactory.GetLocalObject("IndexControlType", new object[] { index, _docManager }) as IIndexControl;
			}

			return indexControl;
		}
	}
}
