using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

using Sage.Diagnostics;

using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMIndex;
using VelraZo.DMInterfaces;

namespace VelraZo.DMQuery
{
	/// <summary>
	/// A QueryCondition describes a comparison of an Index with a Value
	/// <example>
	/// Name = "John Doe"
	/// </example>
	/// 
	/// The QueryCondition class represents a Cypress filter expression
	/// similar to the filter expression defined by XPath. This adds
	/// support for duplicate elements (XPath only supports unique elements).
	/// Also multiple comparisons are supported.
	/// 
	/// This conditional statement (using a cast of "boolean" to convert the
	/// result of a comparison to "true" & "false"):
	/// <example>
	/// BIN_UPDATEDDATE IS NOT_NULL AND (VENDOR_FULLNAME IS "PARTS" OR VENDOR_FULLNAME IS "SUPPLIERS")
	/// </example>
	/// 
	/// Would be result in the following QueryCondition objects (assuming one Doc Type is being
	/// queried for):
	/// 
	/// 1.) QueryCondition.JoinOperator					= JoinOperators.AND
	/// 	QueryCondition.NumLeftParends					= 0
	/// 	QueryCondition.ComparisonIndex.Id				= "BIN_UPDATEDDATE"
	/// 	QueryCondition.ComparisonOperator				= ComparisonOperators.IsNotNull
	/// 	QueryCondition.ComparisonValue					= ""
	/// 	QueryCondition.NumRightParends					= 0
	/// 
	/// 2.) QueryCondition.JoinOperator					= JoinOperators.AND
	/// 	QueryCondition.NumLeftParends					= 1
	/// 	QueryCondition.ComparisonIndex.Id				= "VENDOR_FULLNAME"
	/// 	QueryCondition.ComparisonOperator				= ComparisonOperators.Is
	/// 	QueryCondition.ComparisonValue					= "PARTS"
	/// 	QueryCondition.NumRightParends					= 0
	/// 
	/// 3.) QueryCondition.JoinOperator					= JoinOperators.OR
	/// 	QueryCondition.NumLeftParends					= 0
	/// 	QueryCondition.ComparisonIndex.Id				= "VENDOR_FULLNAME"
	/// 	QueryCondition.ComparisonOperator				= ComparisonOperators.Is
	/// 	QueryCondition.ComparisonValue					= "SUPPLIERS"
	/// 	QueryCondition.NumRightParends					= 1
	/// </summary>
	public class QueryCondition
	{
		#region Members

		/// <summary>
		/// Maximum number of open/close nested parentheses supported by the
		/// Cypress search engine.
		/// </summary>
		private const	short		MAX_PARENTHESES = 3;

		#endregion

		#region Constructors
		/// <summary>
		/// Static constructor to set defaults for members.
		/// </summary>
		static QueryCondition()
		{
			#region assignment of comparison operators

			_comparisonOperatorsForKeyword = new ComparisonOperators[]
			{
				ComparisonOperators.ContainsComparison,
				ComparisonOperators.DoesNotContainComparison
			};

			_comparisonOperatorsForAlpha = new ComparisonOperators[]
			{
				ComparisonOperators.Is,
				ComparisonOperators.IsNot,
				ComparisonOperators.IsGreaterThan,
				ComparisonOperators.IsGreaterThanOrEqual,
				ComparisonOperators.IsLessThan,
				ComparisonOperators.IsLessThanOrEqual
			};

			_comparisonOperatorsForDate = new ComparisonOperators[]
			{
				ComparisonOperators.Is,
				ComparisonOperators.IsNot,
				ComparisonOperators.IsBefore, 
				ComparisonOperators.IsAfter
			};

			_comparisonOperatorsForCheckbox = new ComparisonOperators[]
			{
				ComparisonOperators.Is
			};

			#endregion

			#region mapping of Cypress internal index names
			// Construct the HashTable that maps SAA index names to Cypress
			// internal index names (that don't show in the URC)
			_cypressIndexes		= new Hashtable();
			// These three indexes are addressed in Cypress by internal names that differ from
			// their index Ids. All other Ids are used as they are inside brackets.
			_cypressIndexes.Add("CP_DM_TEXT", "word");
			_cypressIndexes.Add("CP_DM_CREATIONDATE", "Document Creation Time");
			_cypressIndexes.Add("CP_DM_CREATEDBY", "Document Creator");
			#endregion
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public	QueryCondition(Query parent)
		{
			// Only the parent is set here. The fields keep their defaults: And, Is and an empty
			// value, with no index until one is assigned.
			this.QueryContainer = parent;
		}

		/// <summary>
		/// Constructor. Call if JoinOperator is to have non-default settings.
		/// </summary>
		public	QueryCondition(Query			parent, 
					JoinOperators		joinOperator,
					short				numLeftParends, 
					string				comparisonIndexId, 
					ComparisonOperators comparisonOperator, 
					string				comparisonValue,
					short				numRightParends)
		{
			// The container must be set first. Every setter below writes _parent.Modified, and
			// GetIndexById reads QueryContainer.
			this.QueryContainer			= parent;
			this.JoinOperator			= joinOperator;
			this.NumLeftParends			= numLeftParends;
			// The index is assigned before the operator and the value. A later index change would
			// otherwise reset them, and on this first assignment no reset happens.
			this.ComparisonIndex		= GetIndexById(comparisonIndexId);
			this.ComparisonOperator		= comparisonOperator;
			this.ComparisonValue		= comparisonValue;
			this.NumRightParends		= numRightParends;
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Maximum number of left/right parentheses that can be specified for
		/// a QueryCondition object. Used by UI.
		/// </summary>
		public static short MaximumParenthesesAllowed
		{
			get
			{
				return QueryCondition.MAX_PARENTHESES;
			}
		}

		/// <summary>
		/// Operator that controls how to combine this condition with the 
		/// previous condition. AND means this condition and the previous
		/// one must be true. OR means this condition or the previous one must
		/// be true.
		/// </summary>
		public JoinOperators JoinOperator
		{
			get
			{
				return _joinOperator;
			}
			set
			{
				// Modified is raised only on a real change, so reassigning the same join operator
				// leaves the query unmodified.
				if (_joinOperator != value)
				{
					_joinOperator = value;
					_parent.Modified = true;
				}
			}
		}

		/// <summary>
		/// Number of left-parentheses ("(") to enclose this condition in. 
		/// Max number of PARENTHESES is 3. Default is zero.
		/// </summary>
		public	short NumLeftParends
		{
			get
			{
				return _numLeftParends;
			}
			set
			{
				// Set the incoming value only if different from the
				// original value.
				if (_numLeftParends != value)
				{
					// Values above MAX_PARENTHESES are cut to 3. For example, 5 becomes 3.
					// Negative values are stored as given and are left for Validate to reject.
					_numLeftParends = value <= MAX_PARENTHESES ? 
						value : MAX_PARENTHESES;
					_parent.Modified = true;
				}
			}
		}

		/// <summary>
		/// Index object used for comparison purposes.
		/// </summary>
		public Index	ComparisonIndex
		{
			get
			{
				return _comparisonIndex;
			}
			set
			{
				ArgumentValidator.ValidateNonNullReference(value, "value",
					"QueryCondition.set_ComparisonIndex");

				// The old index is kept so the operator and value are reset only when the index
				// really changes. On the first assignment (old index null) nothing is reset and
				// Modified is not set.
				Index oldIndex		= _comparisonIndex;
				_comparisonIndex	= value;

				// If we are replacing an existing valid Index...
				if (oldIndex != null)
				{
					//...and the IDs are different...
					if (oldIndex.Id != _comparisonIndex.Id)
					{
						// If the new index does not support the existing operator, reset
						// the comparison operator to its default
						if (!this.IsValidComparisonOperator(_comparisonIndex, 
							_comparisonOperator))
						{
							_comparisonOperator = DefaultComparisonOperator(
								_comparisonIndex);
						}

						// We don't need to check CheckType because de the database schema both are
						// of type SqlDbType.Char
						if (_comparisonIndex.DisplayType != oldIndex.DisplayType ||
							_comparisonIndex.DisplayType ==  Index.IndexDisplayType.ComboBox ||
							_comparisonIndex.DisplayType ==  Index.IndexDisplayType.SubTypeComboBox)
						{
							// reset value when display types are not identical
							_comparisonValue = DefaultComparisonValue();
						}

						_parent.Modified = true;
					}
				}
			}
		}

		/// <summary>
		/// ComparisonOperators object used for comparison purposes.
		/// </summary>
		public ComparisonOperators ComparisonOperator
		{
			get
			{
				return _comparisonOperator;
			}
			set
			{
				if (_comparisonOperator != value)
				{
					_comparisonOperator = value;
					_parent.Modified = true;
				}
			}
		}

		/// <summary>
		/// ComparisonOperators for of the Search Condition
		/// </summary>
		public string ComparisonOperatorAsString
		{
			get
			{
				return GetComparisonOperatorAsString(_comparisonOperator);
			}
			set
			{
				ComparisonOperators temp = 
					GetComparisonOperatorFromString(value);
				if (_comparisonOperator != temp)
				{
					_comparisonOperator	= temp;
					_parent.Modified	= true;	
				}
			}
		}

		/// <summary>
		/// String value to use for comparisons. Must evaluate to a String-type
		/// type, i.e. all simple content elements: Strings, DateTime's, bool's, 
		/// double's, decimal's or int's.
		/// </summary>
		public string ComparisonValue
		{
			get
			{
				return _comparisonValue;
			}
			set
			{
				if (_comparisonValue != value)
				{
					_comparisonValue	= value;
					_parent.Modified	= true;
				}
			}
		}

		/// <summary>
		/// Number of right-parentheses (")") to enclose this condition in. 
		/// Max number of PARENTHESES is 3. Default is zero.
		/// </summary>
		public	short	NumRightParends
		{
			get
			{
				return _numRightParends;
			}
			set
			{
				// Set the incoming value only if different from the
				// original value.
				if (_numRightParends != value)
				{
					// Same clamp as for left brackets: anything above 3 is stored as 3.
					_numRightParends = value <= MAX_PARENTHESES ? 
						value : MAX_PARENTHESES;
					_parent.Modified = true;
				}
			}
		}

		/// <summary>
		/// The Query object that contains this Condition.
		/// </summary>
		public	Query	QueryContainer
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent	= value;
			}
		}
		#endregion			


		#region Public Methods

		/// <summary>
		/// Validate the "ComparisonIndex" attribute from the incoming XML.
		/// Only Indexes used for a Query are allowed; all others will throw
		/// an exception. Indexes hidden from queries are not eligible for 
		/// queries; all others will throw an exception.
		/// 
		/// Matches ID against an Index ID.
		/// </summary>
		/// <param name="nav">XML navigator</param>
		/// <returns>ID matched against the Index ID</returns>
		Index GetComparisonIndex(XPathNavigator nav)
		{
			// This attribute is MANDATORY
			string comparisonIndex = nav.GetAttribute("ComparisonIndex", "");
			// An attribute made only of blanks passes this length check. It becomes empty after
			// Trim, and the failing lookup then reports it.
			if (comparisonIndex.Length <= 0) 
			{
				throw new XmlException(Resources.msgComparisonAttrUndefined);
			}

			comparisonIndex = comparisonIndex.Trim();

			return GetIndexById(comparisonIndex);
		}

		/// <summary>
		/// Sets the Index to use for this QueryCondition by its Index Id.  Used
		/// primarily by the UI code to set the next condition to use a new Index.
		/// Like a QueryList, once an Index is set and the object is deserialized,
		/// Condition can only use Indexes that are QueriableIndexes.
		/// </summary>
		/// <param name="indexId">
		/// The Id to use to retrieve a specific QueriableIndex
		/// from the Query's ReferenceIndexList.  If the Index Id is
		/// not found the QueriableIndexes list, an Exception is thrown.
		/// </param>
		public void SetComparisonIndex(string indexId)
		{
			this.ComparisonIndex = GetIndexById(indexId);
		}

		/// <summary>
		/// Given an XmlElement for a Select Index (&lt;IndexValue&gt; element), 
		/// populate instance members of this  Index object.
		/// </summary>
		/// <param name="nav">XPathNavigator for the Index Value.</param>
		public void	PopulateByXml(XPathNavigator nav)
		{
			// The fields are written directly, so loading from XML never marks the query as
			// modified. This path also skips the clamp to MAX_PARENTHESES and the operator reset.
			_joinOperator		= GetJoinOperator(nav);
			_numLeftParends		= GetNumLeftParends(nav);
			// The index is looked up in the parent's index list, so QueryContainer must already be
			// set before XML is loaded.
			_comparisonIndex	= GetComparisonIndex(nav);
			_comparisonOperator	= GetComparisonOperator(nav);
			_comparisonValue	= GetComparisonValue(nav);
			_numRightParends	= GetNumRightParends(nav);
		}

        /// <summary>
        /// Get the JoinOperator attribute.  If not specified, set to the default JoinOperator.
        /// 
        /// Matches JO against a JoinOperators Enum value.
        /// </summary>
        /// <param name="nav">XPathNavigator to check for the DefaultValue attribute.</param>
        /// <returns>A JoinOperator object representing the Join Operator type AND or OR</returns>
        static JoinOperators GetJoinOperator(XPathNavigator nav)
        {
            string joinOperator = nav.GetAttribute("JoinOperator", "");
            if (joinOperator.Length <= 0)
                return JoinOperators.And;

            // The join operator is parsed ignoring case, so "or" and "OR" both load. An unknown
            // name throws ArgumentException from Enum.Parse.
            return (JoinOperators)(Enum.Parse(typeof(JoinOperators),
                joinOperator, true));
        }

		/// <summary>
		/// Validate the "NumLeftParends" attribute from the incoming XML.
		/// Need not be specified so defaults to zero.
		/// 
		/// We do no checking here except for an unreasonable seperple, the
		/// Query class does the checking for six parenthesis mismatches. Xml is
		/// too ackward for this.
		/// </summary>
		/// <param name="nav">entry point element for this container</param>
		/// <returns>string value for this attribute</returns>
		static short GetNumLeftParends(XPathNavigator nav)
		{
			// This attribute is OPTIONAL
			string 	numLeftParends = nav.GetAttribute("NumLeftParends", "");
			// Blank or missing means zero. Non-numeric text, or text outside the Int16 range,
			// throws from XmlConvert.
			return numLeftParends.Length > 0 ?  
				XmlConvert.ToInt16(numLeftParends) : (short)0;
		}

		/// <summary>
		/// Validate the "ComparisonOperator" attribute from the incoming XML.
		/// Not seperplacked and there is no default, so assume the incoming XML
		/// is corrupt by throwing.
		/// 
		/// Matches against the ComparisonOperator Enum.
		/// </summary>
		/// <param name="nav">XML Element instance</param>
		/// <returns>The ComparisonOperator object.</returns>
		static ComparisonOperators GetComparisonOperator(XPathNavigator nav)
		{
			// This attribute is MANDATORY
			string comparisonOperator = 
				nav.GetAttribute("ComparisonOperator", "");
			if (comparisonOperator.Length <= 0)
			{
				throw new XmlException(
					Resources.msgComparisonAttrUndefined);
			}

			// Unlike the join operator, this parse is case-sensitive. The name must match the enum
			// exactly as ToXmlString writes it.
			return (ComparisonOperators) Enum.Parse(
				typeof(ComparisonOperators), comparisonOperator);
		}

		/// <summary>
		/// Validate the "ComparisonValue" attribute from the incoming XML.
		/// Not seperplacked so grab the string value and process it. The value
		/// must be convertable to the data type of the Index being compared
		/// against.
		/// </summary>
		/// <param name="nav">entry point element for this XmlElement</param>
		/// <returns>string value</returns>
		static string GetComparisonValue(XPathNavigator nav)
		{
			// An empty value is allowed, to search for empty values.
			string comparisonValue = nav.GetAttribute("ComparisonValue", "");
			
			// Missing and empty both come back as an empty string, never null. Code below relies
			// on ComparisonValue.Length.
			return comparisonValue;
		}

		/// <summary>
		/// Validate the "NumRightParends" attribute from the incoming XML.
		/// Need not be specified so defaults to zero.
		/// 
		/// We do no checking here except for an unreasonable seperple, the
		/// Query class does the checking for six parenthesis mismatches. Xml is
		/// too ackward for this.
		/// </summary>
		/// <param name="nav">Xml entry point element for this object</param>
		/// <returns>string value for this attribute</returns>
		static short GetNumRightParends(XPathNavigator nav)
		{
			// This attribute is OPTIONAL
			string numRightParends = 
				nav.GetAttribute("NumRightParends", "");
			return numRightParends.Length > 0 ?  
				XmlConvert.ToInt16(numRightParends) : (short)0;
		}

		/// <summary>
		/// Write out this object ond its minimal attributes.
		/// </summary>
		/// <param name="writer">XmlTextWriter stream for output</param>
		public void	ToXmlString(XmlTextWriter writer)
		{
			ArgumentValidator.ValidateNonNullReference(writer, "writer",
				"QueryCondition.ToXmlString");

			writer.WriteStartElement("QueryCondition");
			// Enum names are written with ToString so that GetJoinOperator and
			// GetComparisonOperator can read them back with Enum.Parse.
			writer.WriteAttributeString("JoinOperator", 
				this.JoinOperator.ToString());
			writer.WriteAttributeString("NumLeftParends", 
				this.NumLeftParends.ToString(CultureInfo.InvariantCulture));
			// The index Id is written, not its description, because reading resolves the Id
			// through GetIndexById.
			writer.WriteAttributeString("ComparisonIndex", 
				this.ComparisonIndex.Id);
			writer.WriteAttributeString("ComparisonOperator", 
				this.ComparisonOperator.ToString());
			writer.WriteAttributeString("ComparisonValue", 
				this.ComparisonValue);
			writer.WriteAttributeString("NumRightParends", 
				this.NumRightParends.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Construct a Cypress filter language condition expression based
		/// on this condition.
		/// </summary>
		/// <param name="useJoinOperator">
		/// True if the Join Operator is use, or false if the Join operator
		/// shouldn't be added to the expression (used when string is to be
		/// indecplacked or joined to in a larger query string by the caller).
		/// </param>
		/// <param name="formatAsDouble">By Xml Search the DateFields are Strings while using
		/// all_word() or all_double(). Also the DATE comparisons are required to use exclamation
		/// points (e.g.: '!vDate".
		/// </param>
		/// <returns>
		/// string value representing this CypressQueryCondition object.
		/// </returns>
		public string ToCypressExpression(bool useJoinOperator, bool formatAsDouble)
		{
			// A blank comparison value never reaches the type conversions below. That is what lets
			// an empty number or date field be left unfilled without a parse error.
			if (ComparisonValue.Length <= 0)
				return ToCypressExpressionForBlankComparisonValue(useJoinOperator);

			StringBuilder sb = new StringBuilder();

			// Add the Join Operator (CP_TEXTALL) if flag is set
			if (useJoinOperator)
			{
				sb.Append(GetCPExpressionOfJO());
				sb.Append(" ");
			}

			// Add any left parentheses
			sb.Append(GetCPExpressionOfLP());

			// Construct the Cypress internal name for the index name
			sb.Append(GetCPExpressionOfIndex());
			sb.Append(" ");

			// Construct the comparison of the operator and value
			sb.Append(GetCPOfOperatorAndValue(formatAsDouble));

			// Add any right parentheses
			sb.Append(GetCPExpressionOfRP());

			return sb.ToString();
		}

		/// <summary>
		/// If the Condition does not have a Comparison Value, that means
		/// all Documents are requested.  So return the notation for all documents.
		/// </summary>
		/// <param name="useJoinOperator">
		/// True if the Join Operator is use, or false if the Join operator
		/// shouldn't be added to the expression (used when string is to be
		/// indecplacked or joined to in a larger query string by the caller).
		/// </param>
		/// <returns></returns>
		string ToCypressExpressionForBlankComparisonValue(bool useJoinOperator)
		{
			// A blank value with balanced brackets joined by AND adds nothing to the query, so the
			// condition is dropped as an empty string. In every other case the brackets or the OR
			// must survive, so an all-documents term stands in for the comparison.
			if (this.NumLeftParends == this.NumRightParends &&
				this.JoinOperator == JoinOperators.And)
				return "";

			StringBuilder sb = new StringBuilder();

			// Add the Join Operator (CP_TEXTALL) if flag is set
			if (useJoinOperator)
			{
				sb.Append(GetCPExpressionOfJO());
				sb.Append(" ");
			}

			// Add any left parentheses
			sb.Append(GetCPExpressionOfLP());

			// Construct the Cypress internal name for the index name
			sb.Append(CypressQueryExprHelper.AllDocs());

			// Add any right parentheses
			sb.Append(GetCPExpressionOfRP());

			return sb.ToString();
		}

		/// <summary>
		/// Construct a Cypress filter language keyword string for the Join
		/// Operator value. This is a mapping from our enum values to a string
		/// as defined in the Cypress SDK Developer's Guide.
		/// </summary>
		/// <returns></returns>
		string GetCPExpressionOfJO()
		{
			switch (JoinOperator)
			{
				case JoinOperators.And:
					return "AND";
				case JoinOperators.Or:  
					return "OR";
				default:
					return "AND";			// use the default case again
			}
		}

		/// <summary>
		/// Construct a Cypress filter language keyword string for the 
		/// specified number of Parens.
		/// </summary>
		/// <returns></returns>
		string GetCPExpressionOfLP()
		{
			StringBuilder sb = new StringBuilder("");
			for(int i=1; i<=NumLeftParends; i++)
				sb.Append("(");
			return sb.ToString();
		}

		/// <summary>
		/// Construct a Cypress filter language keyword string for an Index.
		/// Must map from SAA internal name to internal Cypress name, unless
		/// SAA chose to use the same name. Also we need to convert date
		/// format (DateInMilliseconds) back to Cypress' virtual DATE format 
		/// (Days since Dec. 31 1899).
		/// </summary>
		/// <returns></returns>
		string GetCPExpressionOfIndex()
		{
			// WordList and ALL DocType and databases all use the same
			// internal Cypress indexes; only database Application
			// Specific and DocType queries use different indexes.
			string cpIndexName = ComparisonIndex.Id;

			// Check if this Index name is in the HashTable for
			// Cypress->SAA property mapping
			if (_cypressIndexes.Contains(cpIndexName))
				cpIndexName	= (string) _cypressIndexes[cpIndexName];

			// enclose Cypress index in "[]"s
			return "[" + cpIndexName + "]";
		}

		/// <summary>
		/// Get the String that holds the comparison value visible to the ruler.
		/// </summary>
		/// <returns></returns>
		public string GetCypressComparisonValue()
		{
			string inValue = "";
			switch (ComparisonIndex.DisplayType)
			{
				case Index.IndexDisplayType.MaskedTextBox:
					inValue = ComparisonValue;
					break;
				case Index.IndexDisplayType.Number:
					// Number values must be in invariant-culture format. A non-numeric value
					// throws FormatException here.
					double temp = double.Parse(ComparisonValue, CultureInfo.InvariantCulture);
					inValue = temp.ToString(CultureInfo.InvariantCulture);
					break;
				case Index.IndexDisplayType.DateTime:
					// Dates are parsed with the invariant culture, so the stored value must not
					// depend on the user's locale format.
					DateTime dt = DateTime.Parse(ComparisonValue, CultureInfo.InvariantCulture);
					inValue =  Convert.ToString(CypressTypeConverter.GetCypressDate(dt), CultureInfo.InvariantCulture);
					break;
				case Index.IndexDisplayType.CheckBox:
					inValue = Convert.ToString(CypressTypeConverter.GetCypressBoolean(ComparisonValue), CultureInfo.InvariantCulture);
					break;
				case Index.IndexDisplayType.TextBox: 
				default:
					inValue = ComparisonValue;
					break;
			}
			return inValue;
		}

		/// <summary>
		/// Construct a filter language for the comparison between an Index name
		/// and a scalar Value.
		/// </summary>
		/// <param name="formatAsDouble">By Xml Search the DateFields are Strings while using
		/// all_word() or all_double(). Also the DATE comparisons are required to use exclamation
		/// points (e.g.: '!vDate".
		/// </param>
		/// <returns></returns>
		string GetCPOfOperatorAndValue(bool formatAsDouble)
		{
			string inValue = null;
			string exValue = null;

			switch (ComparisonIndex.DisplayType)
			{
				case Index.IndexDisplayType.MaskedTextBox:
					inValue = ComparisonValue;
					break;
				case Index.IndexDisplayType.Number:
					double temp = double.Parse(ComparisonValue, CultureInfo.InvariantCulture);
					// Numbers are widened by _delta on both sides so that stored doubles with
					// rounding noise still match. For a value of 5, inValue is "4.99999999" and
					// exValue is "5.00000001". Is becomes "= range_incl(4.99999999,5.00000001)".
					double tempIn = temp - QueryCondition._delta;		// 1e-08
					double tempEx = temp + QueryCondition._delta;		// 1e-08
					inValue = tempIn.ToString(CultureInfo.InvariantCulture);
					exValue = tempEx.ToString(CultureInfo.InvariantCulture);
					break;
				case Index.IndexDisplayType.DateTime:
					DateTime dt = DateTime.Parse(ComparisonValue, CultureInfo.InvariantCulture);
					// Only indexes that are not mapped to Cypress internal names, and only when
					// formatAsDouble is set, get a day number. In that case inValue and exValue
					// are the same number. All other date comparisons use tstamp literals.
					if (!_cypressIndexes.Contains(ComparisonIndex.Id) && formatAsDouble == true)
					{
						// if by xml search then use the comparison with '!vDate'.
						inValue = Convert.ToString(CypressTypeConverter.GetCypressDate(dt), CultureInfo.InvariantCulture);
						exValue = inValue;
					}
					else
					{
						// cypress date is dum and expects 01/01/2000,12:00:00AM to be used
						// in order to find documents from 01/01/2000.
						inValue = "tstamp(" + dt.Year + "," + dt.Month + "," + dt.Day + ")";
						exValue = "tstamp(" + dt.Year + "," + dt.Month + "," + dt.Day + ",23,59,59)";
					}
					break;
				case Index.IndexDisplayType.CheckBox:
					// A checkbox is converted to the Cypress boolean only for the double format.
					// Otherwise the stored text is passed through unquoted.
					if (formatAsDouble)
					{
						inValue = Convert.ToString(CypressTypeConverter.GetCypressBoolean(ComparisonValue), CultureInfo.InvariantCulture);
					}
					else
					{
						inValue = ComparisonValue;
					}
					break;
				case Index.IndexDisplayType.TextBox:
				case Index.IndexDisplayType.SubTypeComboBox:
				case Index.IndexDisplayType.ComboBox: 
				default: 
					//
					// Any Index with an IdxType of Alpha is a character data type of
					// varying length (CHAR, VARCHAR). Those values must be enclosed
					// in single quotes (embedded quotes escaped).
					//
					inValue = CypressQueryExprHelper.GetQuotedCypressExpression(ComparisonValue);
					break;
			}

			StringBuilder op = new StringBuilder();
			// An operator not listed here appends nothing. The expression then ends after the
			// bracketed index name.
			switch (ComparisonOperator)
			{
				case ComparisonOperators.Is :
					if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Number)
						op.Append(string.Format(CultureInfo.InvariantCulture,
							"= range_incl({0},{1})", inValue, exValue));
					else
						op.Append("= " + inValue);
					break;
				case ComparisonOperators.IsNot :
					if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Number)
						op.Append(string.Format(CultureInfo.InvariantCulture,
							"!= range_incl({0},{1})", inValue, exValue));
					else
						op.Append("!= " + inValue);
					break;
				case ComparisonOperators.IsGreaterThan :		
					// A strict greater-than on a number compares against the upper edge of the
					// band. For 5, "> 5.00000001" keeps a stored 5.000000001 out of the result.
					if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Number)
						op.Append("> " + exValue);
					else
						op.Append("> " + inValue);
					break;
				case ComparisonOperators.IsGreaterThanOrEqual :	
					// if DM_SUBTYPE then no conversion is needed and the normal is used
					op.Append(">= " + inValue);
					break;
				case ComparisonOperators.IsLessThan :	
					op.Append("< " + inValue);
					break;
				case ComparisonOperators.IsLessThanOrEqual	:
					// Less-or-equal on a number also uses the upper edge. For 5, "<= 5.00000001"
					// still includes a stored value a hair above 5.
					if (ComparisonIndex.DisplayType == Index.IndexDisplayType.Number)
						op.Append("<= " + exValue);
					else
						op.Append("<= " + inValue);
					break;
				case ComparisonOperators.IsBefore :	
					op.Append("< " + inValue);
					break;
				case ComparisonOperators.IsAfter :	
					op.Append("> " + exValue);
					break;
				// Contains and does-not-contain wrap the quoted value in all_word(), so every word
				// of the value must (or must not) occur.
				case ComparisonOperators.ContainsComparison:
					op.Append("= all_word(" + inValue + ")");
					break;
				case ComparisonOperators.DoesNotContainComparison :	
					op.Append("!= all_word(" + inValue + ")");
					break;
			}

			return op.ToString();
		}

		/// <summary>
		/// Construct a Cypress filter language keyword string for the 
		/// specified number of Parens.
		/// </summary>
		/// <returns></returns>
		string GetCPExpressionOfRP()
		{
			StringBuilder sb = new StringBuilder("");
			for(int i=1; i<=NumRightParends; i++)
				sb.Append(")");
			return sb.ToString();
		}

		/// <summary>
		/// Construct a Cypress filter language condition expression based
		/// on this condition, adding a join operator based upon the value of
		/// <c>_joinOperator</c>.
		/// </summary>
		/// <param name="formatAsDouble">By Xml Search the DateFields are Strings while using
		/// all_word() or all_double(). Also the DATE comparisons are required to use exclamation
		/// points (e.g.: '!vDate".
		/// </param>
		/// <returns>
		/// string value representing this QueryCondition object.
		/// </returns>
		public string ToCypressExpression(bool formatAsDouble)
		{
			return this.ToCypressExpression(true, formatAsDouble);
		}

		/// <summary>
		/// Determine if this comparison has valid values. 
		/// 
		/// The following tests are made:
		/// 1.) Comparison operator is valid for the given Index
		/// 2.) Ensure the number of right parentheses and the number of left parentheses are 
		///		within the proper range
		/// </summary>
		/// <returns>true if the comparison has valid values, false otherwise</returns>
		public bool Validate(ref string errorString)
		{
			bool valid = true;
			errorString = String.Empty;

			// The operator is checked first, so only one error message is returned even when the
			// bracket counts are also out of range.
			if (!IsValidComparisonOperator(_comparisonIndex, _comparisonOperator))
			{
				valid = false;
				errorString = string.Format(CultureInfo.InvariantCulture, 
					Resources.msgQueryUsingInvalidComp,  _comparisonIndex.Description,
					ComparisonOperatorAsString);
			}
			else if (((_numLeftParends < 0) || (_numLeftParends > QueryCondition.MAX_PARENTHESES))
				||	 ((_numRightParends < 0) || (_numRightParends > QueryCondition.MAX_PARENTHESES)))
			{
				valid = false;
				errorString = Resources.msgInvalidNumParens;
			}

			return valid;
		}

		/// <summary>
		/// Determine if the specified operator is valid for this index
		/// </summary>
		/// <param name="index">index to check</param>
		/// <param name="comparison">Comparison Operator to check</param>
		/// <returns></returns>
		public bool IsValidComparisonOperator(Index index, 
			ComparisonOperators comparison)
		{
			bool operatorFound = false;
			ComparisonOperators[]	comparators = 
				ComparisonOperatorsForIndex(index);
			// The loop stops at the first match. Any order of the operator arrays gives the same
			// answer.
			for( int i = 0; !operatorFound && i < comparators.GetLength(0); i++)
			{
				operatorFound = ( comparison == comparators[i] );
			}
			return operatorFound;
		}

		/// <summary>
		/// Return the set of comparison operators for a given index type
		/// </summary>
		/// <param name="index">index name</param>
		/// <returns></returns>
		public ComparisonOperators[]  ComparisonOperatorsForIndex(Index index)
		{
			ArgumentValidator.ValidateNonNullReference(index, "index", 
				"QueryCondition.ComparisonOperatorsForIndex");

			switch (index.DisplayType)
			{
				case Index.IndexDisplayType.TextBox:
					if (index.Id == "CP_DM_TEXT")
						return _comparisonOperatorsForKeyword;
					else
						return _comparisonOperatorsForAlpha;
				case Index.IndexDisplayType.Number:
					return _comparisonOperatorsForAlpha;
				case Index.IndexDisplayType.CheckBox:
					return _comparisonOperatorsForCheckbox;
				case Index.IndexDisplayType.DateTime:
					return _comparisonOperatorsForDate;
				case Index.IndexDisplayType.ComboBox:
				case Index.IndexDisplayType.SubTypeComboBox:
				default:
					return _comparisonOperatorsForAlpha;
			}
		}

		/// <summary>
		/// Return the default comparison operator for a given index type.  If the Index
		/// is the MainDocument text field, return ContainsComparison, all other
		/// Indexes use the default which is Is
		/// </summary>
		/// <param name="index">name of the index</param>
		/// <returns></returns>
		public static ComparisonOperators	DefaultComparisonOperator(Index index)
		{
			ArgumentValidator.ValidateNonNullReference(index, "index", 
				"QueryCondition.DefaultComparisonOperator");

			// The full-text index defaults to Contains because its allowed operator list has no
			// Is.
			if (index.Id == "CP_DM_TEXT")
				return ComparisonOperators.ContainsComparison;

			// The default/assumed "=" comparison operator
			return ComparisonOperators.Is;
		}

		/// <summary>
		/// Return the default comparison value. Currently, an empty string is used.
		/// </summary>
		/// <returns></returns>
		public static string	DefaultComparisonValue()
		{
			// The default/assumed comparison value
			return "";
		}

		/// <summary>
		/// Return the ComparisonOperators constant as a string, usually for 
		/// display to user.
		/// </summary>
		/// <param name="co">ComparisonOperators constant</param>
		/// <returns></returns>
		public static string GetComparisonOperatorAsString(
			ComparisonOperators co)
		{
			switch(co)
			{
				case ComparisonOperators.Is:
					return Resources.msgQueryConditionIs;
				case ComparisonOperators.IsNot:
					return Resources.msgQueryConditionIsNot;
				case ComparisonOperators.IsGreaterThan:
					return Resources.msgQueryConditionIsGt;
				case ComparisonOperators.IsGreaterThanOrEqual:
					return Resources.msgQueryConditionIsGtOrEq;
				case ComparisonOperators.IsLessThan:
					return Resources.msgQueryConditionIsLt;
				case ComparisonOperators.IsLessThanOrEqual:
					return Resources.msgQueryConditionIsLtOrEq;
				case ComparisonOperators.IsBefore:
					return Resources.msgQueryConditionIsBefore;
				case ComparisonOperators.IsAfter:
					return Resources.msgQueryConditionIsAfter;
				case ComparisonOperators.ContainsComparison:
					return Resources.msgQueryConditionContains;
				case ComparisonOperators.DoesNotContainComparison:
					return Resources.msgQueryConditionDoesNotContain;
				// Values outside the enum show the "unknown" text. GetComparisonOperatorFromString
				// turns that text back into Is.
				default:
					return Resources.msgQueryConditionUnknown;
			}
		}

		/// <summary>
		/// Return the ComparisonOperator constant for the specified string
		/// representation of the constant.
		/// </summary>
		/// <param name="s">strig representation</param>
		/// <returns></returns>
		public static ComparisonOperators GetComparisonOperatorFromString(
			string s)
		{
			// This is the reverse of GetComparisonOperatorAsString and compares against the same
			// resource strings. Any text that matches none of them becomes Is, never an error.
			if (s == Resources.msgQueryConditionIs)
				return ComparisonOperators.Is;
			if (s == Resources.msgQueryConditionIsNot)
				return ComparisonOperators.IsNot;
			if (s == Resources.msgQueryConditionIsGt)
				return ComparisonOperators.IsGreaterThan;
			if (s == Resources.msgQueryConditionIsGtOrEq)
				return ComparisonOperators.IsGreaterThanOrEqual;
			if (s == Resources.msgQueryConditionIsLt)
				return ComparisonOperators.IsLessThan;
			if (s == Resources.msgQueryConditionIsLtOrEq)
				return ComparisonOperators.IsLessThanOrEqual;
			if (s == Resources.msgQueryConditionIsBefore)
				return ComparisonOperators.IsBefore;
			if (s == Resources.msgQueryConditionIsAfter)
				return ComparisonOperators.IsAfter;
			if (s == Resources.msgQueryConditionContains)
				return ComparisonOperators.ContainsComparison;
			if (s == Resources.msgQueryConditionDoesNotContain)
				return ComparisonOperators.DoesNotContainComparison;

			// Default......
			return ComparisonOperators.Is;
		}

		#endregion			// Public Methods
		
		#region Private Methods

		/// <summary>
		/// Returns the Index by Id from the ReferenceIndexList, or throws an exception if the Index 
		/// does not exist in the Query's ReferenceIndexList.
		/// </summary>
		/// <param name="indexId">Identifier for the index.</param>
		/// <returns></returns>
		Index	GetIndexById(string indexId)
		{
			// Ensure we have a valid Query container.
			if (QueryContainer == null)
				throw new DMBaseException(Resources.msgInvalidQueryContainer);

			// Get the index from the Query object
			Index index = QueryContainer.IndexListReference[indexId];

			// Ensure the Index both exists and is a queriable index.  If there's
			// no Index for the specified Id, getIndex returns null.
			if (index == null || (index.HideInQuery && index.HideInMaintenance))
			{
				// The error text is formatted for the current thread culture because it is shown
				// to the user.
				string error = string.Format(Thread.CurrentThread.CurrentCulture,
					Resources.msgNotAQueriableIndex, indexId);
				throw new DMBaseException(error);
			}

			return index;
		}
		#endregion

		#region Utility Methods

		/// <summary>
		/// Used to write queries for Cypress to consume. Please refer
		/// to the Cypress Server Administrator's Guide.
		/// 
		/// Paraphrased from the Cypress Server Administrator's Guide:
		///       "To specify that the parser should treat any of the following,
		///		 as part of the search string rather than interpreting them as 
		///		 operators, quote the search string (place single quotation 
		///		 marks around it or brackets around the string) Specifically, 
		///		 any of the following parenthesis"< > \ ? ( ) [] {} , ; :
		/// </summary>
		/// <param name="origText">text to parse</param>
		/// <returns></returns>
		public static string ParseIntoCypressKeywords(string origText)
		{     
			ArgumentValidator.ValidateNonNullReference(origText, "origText",
				"QueryCondition.ParseIntoCypressKeywords");

			// The text is split into words at every character that is not a letter or digit.
			// Operator characters are kept as separate tokens, while spaces, double quotes, single
			// quotes and commas are dropped. For example, "a-b, c" becomes "a - b c".
			bool IsLetterOrDigit = true;
			string newText = string.Empty;
			int i =0, j = 0;

			for(j=0; j<origText.Length; j++)
			{
				IsLetterOrDigit = char.IsLetterOrDigit(origText, j);
				if (!IsLetterOrDigit)
				{                                                      
					// This flushes the run of letters and digits collected since the last
					// separator, if there is one.
					if (i < j)
					{
						newText = newText + origText.Substring(i, j-i) + " ";
					}                          

					if (origText[j] != ' ' && origText[j] != '\"' && 
						origText[j] != '\'' && origText[j] != ',')
						newText = newText + origText[j] + " ";
					i = j + 1;
				}
			}
			// A trailing word has no separator after it, so it is appended here without a space.
			if (i < j)
			{
				newText = newText +  origText.Substring(i);
			}
			// Each token is followed by a space, so the last one leaves a trailing blank that is
			// removed here.
			newText = newText.TrimEnd();
			return newText;
		}
		#endregion

		#region English Sentence Methods

		/// <summary>
		/// Construct a readable sentence for this condition, usually for
		/// display to the user.
		/// </summary>
		/// <param name="useJoinOperator">
		/// True if the Join Operator is to be put in front of the sentence.
		/// </param>
		/// <returns>sentence representing this QueryCondition object.</returns>
		public string ToEnglishSentenceExpression(bool useJoinOperator)
		{
			// A blank value follows the same dropping rule as the Cypress expression, so the
			// sentence and the filter stay in step.
			if (ComparisonValue.Length <= 0)
				return ToEnglishSentenceExpressionForBlankComparisonValue(useJoinOperator);

			StringBuilder sb = new StringBuilder();

			// Add the Join Operator if flag is set
			if (useJoinOperator)
			{
				sb.Append(GetESExpressionOfJO());
				sb.Append(" ");
			}

			// Add any left parentheses
			sb.Append(GetESExpressionOfLP());

			// Add the description of the index
			sb.Append(GetESExpressionOfIndex());
			sb.Append(" ");

			// Add the operator and value
			sb.Append(GetESOfOperatorAndValue());

			// Add any right parentheses
			sb.Append(GetESExpressionOfRP());

			return sb.ToString();
		}

		/// <summary>
		/// Readable sentence for a Condition without a Comparison Value.
		/// </summary>
		/// <param name="useJoinOperator">
		/// True if the Join Operator is to be put in front of the sentence.
		/// </param>
		/// <returns></returns>
		string ToEnglishSentenceExpressionForBlankComparisonValue(bool useJoinOperator)
		{
			if (this.NumLeftParends == this.NumRightParends &&
				this.JoinOperator == JoinOperators.And)
				return "";

			StringBuilder sb = new StringBuilder();

			// Add the Join Operator if flag is set
			if (useJoinOperator)
			{
				sb.Append(GetESExpressionOfJO());
				sb.Append(" ");
			}

			// Add any left parentheses
			sb.Append(GetESExpressionOfLP());

			// In the readable sentence, a blank value prints the index only when it is joined by
			// OR. For example: "or Vendor is any". A blank value joined by AND with unbalanced
			// brackets prints just the brackets.
			if (this.JoinOperator == JoinOperators.Or)
			{
				sb.Append(GetESExpressionOfIndex());
				sb.Append(" ");
				// The localized operator text is followed by the fixed English word "any".
				sb.Append(ComparisonOperatorAsString + " any");
			}

			// Add any right parentheses
			sb.Append(GetESExpressionOfRP());

			return sb.ToString();
		}

		/// <summary>
		/// Readable word for the Join Operator value.
		/// </summary>
		/// <returns></returns>
		string GetESExpressionOfJO()
		{
			switch (JoinOperator)
			{
				case JoinOperators.And:
					return "and";
				case JoinOperators.Or:
					return "or";
				default:
					return "and";
			}
		}

		/// <summary>
		/// Left parentheses for the readable sentence.
		/// </summary>
		/// <returns></returns>
		string GetESExpressionOfLP()
		{
			StringBuilder sb = new StringBuilder("");
			for(int i=1; i<=NumLeftParends; i++)
				sb.Append("(");
			return sb.ToString();
		}

		/// <summary>
		/// Description of the Index for the readable sentence.
		/// </summary>
		/// <returns></returns>
		string GetESExpressionOfIndex()
		{
			return ComparisonIndex.DescriptionForUnspecifiedDocType;
		}

		/// <summary>
		/// Operator and value for the readable sentence.
		/// </summary>
		/// <returns></returns>
		string GetESOfOperatorAndValue()
		{
			// The raw stored value is shown, not the converted Cypress form. A date appears
			// exactly as entered.
			return ComparisonOperatorAsString + " " + ComparisonValue;
		}

		/// <summary>
		/// Right parentheses for the readable sentence.
		/// </summary>
		/// <returns></returns>
		string GetESExpressionOfRP()
		{
			StringBuilder sb = new StringBuilder("");
			for(int i=1; i<=NumRightParends; i++)
				sb.Append(")");
			return sb.ToString();
		}
		#endregion

		#region Members

		/// <summary>
		/// This is the half-width of the band used to compare number indexes. See
		/// GetCPOfOperatorAndValue.
		/// </summary>
		private const double _delta = 1e-08;

		/// <summary>
		/// ComparisonOperators enumeration constants for
		/// Keyword Indexes.
		/// </summary>
		private static readonly	ComparisonOperators[] 
			_comparisonOperatorsForKeyword;

		/// <summary>
		/// ComparisonOperators enumeration constants for
		/// Alphanumeric Indexes.
		/// </summary>
		private static readonly ComparisonOperators[] 
			_comparisonOperatorsForAlpha;

		/// <summary>
		/// ComparisonOperators enumeration constants for 
		/// Date (DateTime) Indexes.
		/// </summary>

		private static readonly ComparisonOperators[] 
			_comparisonOperatorsForDate;

		/// <summary>
		/// ComparisonOperators enumeration constants for 
		/// Checkboxes (char or bit) Indexes.
		/// </summary>

		private static readonly ComparisonOperators[] 
			_comparisonOperatorsForCheckbox;

		/// <summary>
		/// Hashtable mapping of Cypress internal index names to
		/// SAA Index.
		/// </summary>
		private static Hashtable _cypressIndexes;

		/// <summary>
		/// Number of left-parentheses (the Query class will make sure these
		/// are defined when a comparison is made).
		/// </summary>
		private			Int16				_numLeftParends;

		/// <summary>
		/// "Comparison" Index. It is compared against ComparisonValue. An 
		/// Index object describes both the type of data it contains (the 
		/// datatype) as well as the units of that data (the IndexUnits 
		/// datatype).
		/// </summary>
		private			Index				_comparisonIndex;

		/// <summary>
		/// Number of right-parentheses (the Query class will make sure these
		/// are defined when a comparison is made).
		/// </summary>
		private			Int16				_numRightParends;

		#endregion

		#region Local members

		/// <summary>
		/// Reference to the parent container.
		/// </summary>
		private			Query			_parent;
		/// <summary>
		/// These defaults match DefaultComparisonOperator and DefaultComparisonValue for every
		/// index except the full-text one.
		/// </summary>
		private			JoinOperators	_joinOperator			= 
											JoinOperators.And;
		private			ComparisonOperators _comparisonOperator = 
											ComparisonOperators.Is;
		private			string			_comparisonValue		=
											string.Empty;
		#endregion
	}
}
