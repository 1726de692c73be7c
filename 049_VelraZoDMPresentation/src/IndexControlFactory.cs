using System;
using System.IO;
using System.Xml.XPath;

using Sage.Activation;
using Sage.Diagnostics;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;



namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Produces IIndexControl objects based on the UnboundIndex derived class parameter passed in.
	/// The UnboundIndex.ControlTypeName Type is created using the prescribed
	/// UnboundIndex.ControlAssembly Assembly through reflection. If the Type implements the
	/// UnboundIndex.ControlInterface Interface then the Type is returned as an IIndexControl object.
	/// </summary>
	public class IndexControlFactory
	{
		DocumentManager _docManager;

		private IndexControlFactory()
		{
		}

		public IndexControlFactory( DocumentManager dm )
		{
			this._docManager = dm;
		}

		/// <summary>
		/// Create a user control to represent the index in read write mode
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IIndexControl CreateIndexControl(Index index)
		{
			return CreateIndexControl(index, false, null, null);
		}

		public IIndexControl CreateIndexControl(Index index, DMIndexesCollection param)
		{
			return CreateIndexControl(index, false, null, param);
		}

		public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType)
		{
			return CreateIndexControl(index, readOnly, docType, null);
		}

		public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType, DMIndexesCollection param)
		{
			ArgumentValidator.ValidateNonNullReference( index, "index", "IndexControlFactory.CreateIndexControl" );

			IIndexControl RetVal = null;

			// User control is read only mode
			if(readOnly)
			{
				// Booleans stay a disabled checkbox when read-only; every other type becomes a
				// label, so lookup controls are never created in read-only mode.
				if( index.DisplayType == Index.IndexDisplayType.Boolean || index.DisplayType == Index.IndexDisplayType.CheckBox)
				{				
				RetVal = new BooleanIndexControl(index, this._docManager);				
				RetVal.InnerControl.Enabled = false;
				}
				else
				{
					RetVal = new LabelIndexControl(index, this._docManager);
				}
			}
			else // readOnly == false
			{
				// first check looked-up
				RetVal = CreateLateBoundIndexControl(index);

				// second check for special built-in types
				if(RetVal == null)
				{
					// Display types not listed here leave RetVal null, and null is returned to the
					// caller.
					switch( index.DisplayType )
					{
						case Index.IndexDisplayType.Text :
						case Index.IndexDisplayType.TextBox :
							RetVal = new TextIndexControl(index, this._docManager, docType);
							break;

						case Index.IndexDisplayType.Integer :
							RetVal = new IntegerIndexControl(index, this._docManager);
							break;

						case Index.IndexDisplayType.FloatingPoint :
						case Index.IndexDisplayType.Number :
							RetVal = new DoubleIndexControl(index, this._docManager);
							break;

						case Index.IndexDisplayType.Boolean :
						case Index.IndexDisplayType.CheckBox :
							RetVal = new BooleanIndexControl(index, this._docManager);
							break;

						case Index.IndexDisplayType.Date :
							RetVal = new DateIndexControl(index, this._docManager);
							break;

						case Index.IndexDisplayType.PredefinedList :
						case Index.IndexDisplayType.SelectList :
							RetVal = new ListIndexControl(index, this._docManager);
							break;

						case Index.IndexDisplayType.DataCombo :
							RetVal = new DataComboIndexControl(index, this._docManager);
							break;
						
						case Index.IndexDisplayType.DataComboNoEdit :
							RetVal = new DataComboNoEditIndexControl(index, this._docManager);
							break;
						
						case Index.IndexDisplayType.ProfileStamp :
							RetVal = new StampIndexControl(index, this._docManager);
							break;
					}
				}
			}

			// Parameter indexes are attached only when a control was created and param was given;
			// otherwise the control keeps its default.
			if(RetVal != null && param!=null)
				RetVal.ParameterIndexes = param;

			return RetVal;
		}



		/// <summary>
		/// This takes the index xml and uses the TypeFactory to dynamically create an index.
		/// 
		/// IIndexControl.IndexControlType in the index xml is used to load the object.
		/// See TypeReader class
		/// </summary>
		/// <param name="index"></param>
		/// <returns>IIndexControl or Null</returns>
		private IIndexControl CreateLateBoundIndexControl(Index index)
		{
			IIndexControl control = null;
			// The XML is copied into a separate XPathDocument so TypeReader works on its own
			// read-only navigator.
			XPathNavigator nav = new XPathDocument(new StringReader(index.IndexXml.CreateNavigator().OuterXml)).CreateNavigator();

			TypeReader reader = new TypeReader(nav);

			if (reader.IsValidTypeLookup("IndexControlType"))
			{
				TypeFactory factory = new TypeFactory(reader);

				// The created type must accept (Index, DocumentManager) as its constructor
				// arguments; a result that does not implement IIndexControl becomes null through
				// the as cast.
				control = factory.GetLocalObject("IndexControlType", new object[] { index, this._docManager }) as IIndexControl;
			}

			return control;
		}
	}
}
