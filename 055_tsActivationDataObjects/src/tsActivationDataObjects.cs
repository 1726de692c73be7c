using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;


namespace tsActivationDataObjects
{
	/// <summary>
	/// Configuration is the top-level serialized object which contains 
	/// all of the AccountingApp objects
	/// </summary>
	[XmlRoot]
	public class Configuration
	{
		#region Private Members

		private string _registrationName;
		private string _clientNumber;
		private ArrayList _accountingApps;

		#endregion

		#region public constants
		/// <summary>
		/// These strings are matched exactly by the unit tests; changing their text changes the
		/// expected messages.
		/// </summary>
		public static readonly string INCORRECT_ACT_CODE = "The activation codes, number of uses, or registration "+
			"name for these applications are incorrect:\n\n";
		public static readonly string ENTER_ACT_CODE_AGAIN = 
			"\nVerify the activation information and enter it again.";
		/// <summary>
		/// {0} takes the FullAppName of the app whose requirements are unmet.
		/// </summary>
		public static readonly string INCORRECT_REQUIREMENT_AND = 
			"You cannot install {0} without installing the following applications:\n\n";
		public static readonly string INCORRECT_REQUIREMENT_OR = 
			"You cannot install {0} without installing one of the following applications:\n\n";
		public static readonly string ENTER_ACT_CODE_FOR_REQUIRED_APP = 
			"\nEnter an activation code for the required applications.";
		public static readonly string CANNOT_EMPTY_ACTCODE_NUMUSES =
			"You cannot empty the activation code or number of uses for the following " +
			"previously installed applications:\n\n";
		public static readonly string SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL =
			"\nSetting the activation code and number of uses to their original values.";

		public static readonly string TOOLTIP_INVALID_ACT_CODE = "The activation code, number of uses, " +
			"or registration name is invalid.";
		public static readonly string TOOLTIP_INVALID_REQUIREMENT = "Missing an activation code for a required " +
			"application.";
		#endregion
		#region DLLImports

		/// <summary>
		/// Returns 0 for an invalid code; any other value counts as valid. The native side may
		/// rewrite the StringBuilder, and that text is written back into ActivationCode.
		/// </summary>
		[DllImport("tsACV.dll")] public static extern int ValidateActivationCode(
			string strRegistrationName,
			string strScreenName,
			string strNumUses,
			StringBuilder strActivationCode);
		#endregion
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public Configuration()
		{
			_registrationName = "";
			_clientNumber = "";
			_accountingApps = new ArrayList();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Serialize the object
		/// </summary>
		/// <param name="xmlFileName">The XML File to serialize into</param>
		public void Serialize(string xmlFileName)
		{
			System.Xml.Serialization.XmlSerializer xsSerialize = new System.Xml.Serialization.XmlSerializer(typeof(Configuration));
			System.Xml.XmlTextWriter xtWriter = new System.Xml.XmlTextWriter(xmlFileName,System.Text.Encoding.Default);
			xsSerialize.Serialize(xtWriter,this);
			xtWriter.Close();	
		}

		/// <summary>
		/// DeSerialize the object
		/// </summary>
		/// <param name="xmlFileName">The XML File with the description of this object</param>
		public static Configuration DeSerialize(string xmlFileName)
		{
			Trace.WriteLine("=> tsActivationDataObjects.Configuration.DeSerialize()");
			Trace.WriteLine(string.Format("xmlFileName={0}",xmlFileName));
			System.Xml.Serialization.XmlSerializer xsSerialize = new System.Xml.Serialization.XmlSerializer(typeof(Configuration));
			Trace.WriteLine(string.Format("xsSerialize={0}",xsSerialize.ToString()));
			System.Xml.XmlTextReader xtrReader = new System.Xml.XmlTextReader(xmlFileName);
			xtrReader.XmlResolver = null;
			Trace.WriteLine(string.Format("xtrReader={0}",xtrReader.ToString()));
			//It will get an Object type for return through an explicit cast.
			Configuration returnVal = (Configuration)xsSerialize.Deserialize(xtrReader);
			Trace.WriteLine(string.Format("returnVal={0}",returnVal.ToString()));
			xtrReader.Close();		
			
			// Originals are captured only for apps that cannot be removed; ValidateActivationInfo
			// restores from them during upgrade.
			foreach (AccountingApp aa in returnVal.AccountingApps)
			{
				if(aa.CannotBeRemoved)
				{
					//sets the OrignalNumUses to its current value
					aa.OriginalNumUses = aa.NumUses;
					aa.OriginalActivationCode = aa.ActivationCode;
				}
			}
			return returnVal;		
		}

		/// <summary>
		/// This is called before installing stuff to make sure all required activation codes
		/// are present
		/// </summary>
		/// <param name="strErrMsg"></param>
		/// <returns>check</returns>
		public bool ValidateActivationInfo(out string strErrMsg,
			bool bActivateAllEnabledEntries, bool bIsUpgrade)
		{
			string missingStr = "";
			bool hadMissing = false;
			strErrMsg = "";
			Hashtable InsecureAppHash = new Hashtable();

			// On upgrade, an emptied code on a non-removable app is put back and the call fails
			// before any code check runs.
			if(bIsUpgrade)
			{
				foreach(AccountingApp accApp in _accountingApps)
				{
					Trace.WriteLine(string.Format("Screen name: {0}",accApp.ScreenName));
					// Hashtable.Add throws on a duplicate ScreenName, so ScreenNames must be
					// unique in the file.
					InsecureAppHash.Add(accApp.ScreenName,accApp);
					//database validation can not change the original pre-installed apps 
					//number of uses or activation code.
					bool clientCleared = false;
					if(accApp.CannotBeRemoved)
					{
						if(accApp.ActivationCode==string.Empty)
						{
							//set the current NumUses and ActivationCode with the original
							//data (stored in Deserialize())
							accApp.ActivationCode = accApp.OriginalActivationCode;
							accApp.NumUses        = accApp.OriginalNumUses;
							clientCleared = true;
							Trace.WriteLine(string.Format("Num Uses: {0}",accApp.NumUses));
							Trace.WriteLine("Activation Code: restored to original value");
						}
						if(clientCleared)
						{
							hadMissing = true;
							missingStr = missingStr + accApp.FullAppName + "\n";
						}
					}//if(a.CannotBeRemoved)
				}//foreach accApp in _accountingApps
				if(hadMissing)
				{
					// A preactivated OD app gets its activation code emptied again before
					// returning.
					ClearODBCActivationCode(InsecureAppHash);
					strErrMsg = CANNOT_EMPTY_ACTCODE_NUMUSES +
						missingStr +
						SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL;
					return false;
				}			
			}//if(bIsUpgrade)

			missingStr = "";
			
			Hashtable ValidatedAppHash = new Hashtable();
			// The same hash is refilled below with every app, so requirement lookups can find
			// exempt apps too.
			InsecureAppHash.Clear();
			
			foreach(AccountingApp accApp in _accountingApps)
			{
				accApp.IsValidActivationInfo = true;
				accApp.HasNumUsesButNoActCode = false;
				InsecureAppHash.Add(accApp.ScreenName, accApp);

				if(Configuration.IsExemptFromValidation(accApp,bActivateAllEnabledEntries,true) == false)
				{
					string numUsesStr;
					if(accApp.OverrideNumUses!="")
					{
						numUsesStr = accApp.OverrideNumUses;
					}
					else
					{
						numUsesStr = accApp.NumUses;
					}

					// An empty OD code marks it preactivated, so that ClearODBCActivationCode
					// later empties the code again.
					if(accApp.ScreenName == "OD" && accApp.ActivationCode == "")
					{
						accApp.PreActivated = 1;
					}
					else if( accApp.ScreenName == "OD" && accApp.ActivationCode != "")
					{
						accApp.PreActivated = 0;
					}
					StringBuilder actCode = new StringBuilder();
					actCode.Append(accApp.ActivationCode);
					int actval;
					// Only numeric or empty codes go to the native validator; any other text is
					// accepted only when PreActivated is 1.
					bool nummy = System.Int32.TryParse(actCode.ToString(), out actval);
					int retval;
					if(nummy || actCode.ToString() == string.Empty) {
						 retval = ValidateActivationCode(RegistrationName,
							accApp.AbbrAppName, 
							numUsesStr, 
							actCode);}
					else {if(accApp.PreActivated == 1)
						{
							retval = 1;
						}
						else
						{
							retval = 0;
						}
					} 
					// Copies back whatever the native call left in the buffer.
					accApp.ActivationCode = actCode.ToString();
					if(retval == 0)
					{
						// Uses present but code empty is reported as missing without marking the
						// entry invalid.
						if(accApp.NumUses != string.Empty && accApp.ActivationCode == string.Empty)
						{
							accApp.HasNumUsesButNoActCode = true;
						}
						else
						{
							accApp.IsValidActivationInfo = false;
							accApp.ToolTipText = Configuration.TOOLTIP_INVALID_ACT_CODE;
						}
						missingStr = missingStr + accApp.FullAppName + "\n";
						hadMissing = true;
					}
					else //valid registration entry
					{
						ValidatedAppHash.Add(accApp.ScreenName, accApp);
					}
				}
			}
			//exits here when not all reg apps have act. code
			if(hadMissing)
			{
				// Only apps that passed validation are in this hash, so OD is cleared only if it
				// was validated.
				ClearODBCActivationCode(ValidatedAppHash);
				strErrMsg = INCORRECT_ACT_CODE + missingStr + ENTER_ACT_CODE_AGAIN;
				return false;
			}
			// The requirement check runs only after every activation code has passed.
			hadMissing = false;
			foreach(AccountingApp accApp in _accountingApps)
			{
				if(!IsExemptFromValidation(accApp, bActivateAllEnabledEntries, true))
				{
					missingStr = "";
					foreach(FeatureRequirement fr in accApp.FeatureRequirements)
					{
						fr.IsMissing = false;
						// A requirement naming a ScreenName not in the list gives null here and
						// throws NullReferenceException.
						string requirementAccAppFullName = ((AccountingApp)InsecureAppHash[fr.ScreenName]).FullAppName;
						missingStr = missingStr + requirementAccAppFullName + "\n";

						// Method 0 means any one requirement is enough (OR); any other value means
						// all are needed (AND). Example: for requirements A,B with only B
						// validated, OR passes, AND fails on A.
						if(accApp.CombineFeatureRequirementsMethod == 0)
                        {
							hadMissing = true;
							if(ValidatedAppHash.Contains(fr.ScreenName))
							{
								//only one req is needed, and this app has
								hadMissing = false;
								// The break leaves missingStr holding only the names seen so far,
								// but it is not used when nothing is missing.
								break;
							}
						} 
						else if(!ValidatedAppHash.Contains(fr.ScreenName))
						{
							hadMissing = true;
							fr.IsMissing = true;
						}
					}
					if(hadMissing)
					{
						ClearODBCActivationCode(ValidatedAppHash);
						if(accApp.CombineFeatureRequirementsMethod == 0)
						{
							strErrMsg = string.Format(INCORRECT_REQUIREMENT_OR,accApp.FullAppName)
								+ missingStr;
							// With OR, every requirement is flagged because no single one
							// satisfied it.
							foreach(FeatureRequirement fr in accApp.FeatureRequirements)
							{
								fr.IsMissing = true;
							}
						} 
						else
						{
							strErrMsg = string.Format(INCORRECT_REQUIREMENT_AND,accApp.FullAppName)
								+ missingStr;
						}
						strErrMsg = strErrMsg + ENTER_ACT_CODE_FOR_REQUIRED_APP;

						accApp.ToolTipText = TOOLTIP_INVALID_REQUIREMENT;
						// Stops at the first app whose requirements fail, so only one app is
						// reported.
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// ClearODBC is a static helper function for putting empty string
		/// back in Act Code for ODBC application
		/// </summary>
		/// <param name="ValidatedHash">a hash of AccountingApps</param>
		private static void ClearODBCActivationCode(Hashtable ValidatedHash)
		{
			if(ValidatedHash.Contains("OD"))
			{
				AccountingApp accApp = (AccountingApp)ValidatedHash["OD"];
				if(accApp.PreActivated == 1)
				{
					accApp.ActivationCode = "";
				}
			}
		}
		/// <summary>
		/// Use this during activation only. Needs overrides
		/// </summary>
		/// <param name="accApp"></param>
		/// <param name="bActivateAllEnabledEntries"></param>
		/// <param name="bCheckNumUses"></param>
		/// <returns></returns>
		public static bool IsExemptFromValidation(AccountingApp accApp,
			bool bActivateAllEnabledEntries, bool bCheckNumUses)
		{
			//We still need to check ODBC, but the rest don't need validation if they
			// are preactivated, or have a zero Visibility
			// TS(Base app) or first time install(OD) is a special case
			if(accApp.AbbrAppName == "OD" ||
				accApp.AbbrAppName == "TS")
			{

				return false;
			}


			if(accApp.Visible == 0)
			{
				return true;
			}
			if(accApp.PreActivated == 1)
			{
				return true;
			}
			if(accApp.AlwaysInstall == 1)
			{
				return true;
			}
			// When every enabled entry is being activated, an enabled entry is validated even if
			// its code and uses are empty.
			if(bActivateAllEnabledEntries && accApp.EnableActivationCode == 1)
			{
				return false;
			}
			// With bCheckNumUses, an app is exempt only if both uses and code are empty; otherwise
			// an empty code alone is enough.
			if(bCheckNumUses)
			{
				if(accApp.NumUses == string.Empty && accApp.ActivationCode == string.Empty)
				{
					return true;
				}
			} 
			else
			{
				if(accApp.ActivationCode == string.Empty)
				{
					return true;
				}
			}//else
			return false;
		}//IsExemptFromValidation

		/// <summary>
		/// This function is called in Activate in TAMSetup before we download stuff
		/// from the internet. If it returns false, checks are made not to download it.
		/// </summary>
		/// <param name="accApp"></param>
		/// <returns></returns>
		public bool IsValidAppToInstall(AccountingApp accApp)
		{
			bool validToInstall = true;
			// Always install always returns valid
			if(accApp.AlwaysInstall == 1) {return true;}
			// Only apps with a non-empty code count as present when requirements are checked.
			Hashtable actCodeHash = new Hashtable();
			foreach(AccountingApp a in AccountingApps)
			{
				if(a.ActivationCode!="")
				{
					actCodeHash.Add(a.ScreenName, a);
				}
			}
			//checks the accApp's Method, if machine doesn't have at least one req,
			//the app is false, othewise it's true if contains one
			if(accApp.CombineFeatureRequirementsMethod == 0 && accApp.Visible == 0)
			{
				validToInstall = false;
				foreach(FeatureRequirement fr in accApp.FeatureRequirements)
				{
					if(actCodeHash.Contains(fr.ScreenName))
						return validToInstall = true;
				}

			}
			if(accApp.CombineFeatureRequirementsMethod == 1 && accApp.Visible == 0)
			{
				//just need to say validToInstall true for all of the Requirements
				validToInstall = true;
				foreach(FeatureRequirement fr in accApp.FeatureRequirements)
				{
					if(actCodeHash.Contains(fr.ScreenName) == false)
						return validToInstall = false;
				}
			}
			// Visible values other than 0 or 1 fall through and return true.
			if (accApp.Visible ==1 && accApp.ActivationCode != "") return true;
			if (accApp.Visible == 1 && accApp.ActivationCode == "") return false;
			return validToInstall;
		}//IsValidAppToInstall
		

		#endregion

		#region Public Properties

		[XmlElement()]
		public string RegistrationName
		{
			get {return _registrationName;}
			set {_registrationName = value;}
		}

		[XmlElement()]
		public string ClientNumber
		{
			get {return _clientNumber;}
			set {_clientNumber = value;}
		}

		[XmlArrayItem(Type=typeof(AccountingApp))]
		public ArrayList AccountingApps
		{
			get {return _accountingApps;}
			set {_accountingApps = value;}
		}

		#endregion

	}

	/// <summary>
	/// Object representation for a Accounting Application
	/// </summary>
	public class AccountingApp
	{
		#region Private Members
		private string _screenName;
		private string _abbrAppName;
		private string _versionInfoFile;
		private string _fullAppName;
		private int _alwaysInstall;
		private int _visible;
		private int _displayOrder;
		private int _enableActivationCode;
		private int _enableUses;
		private int _combineFeatureRequirementsMethod;
		private int _preActivated;
		private string _activationCode;
		private string _numUses;
		private ArrayList _featureRequirements;
		private bool _bIsValid;
		private string _tipText;
		private string _overrideNumUses;
		private string _origActivationCode;
		private string _origNumUses;
		private bool _cannotBeRemoved;
		private bool _hasNumUsesButNoActCode;

		#endregion
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public AccountingApp()
		{
			_screenName					= string.Empty;
			_abbrAppName					= string.Empty;
			_versionInfoFile				= string.Empty;
			_fullAppName					= string.Empty;
			_alwaysInstall					= 0;
			_visible						= 0;
			_displayOrder					= 0;
			_enableActivationCode			= 0;
			_enableUses						= 0;
			_combineFeatureRequirementsMethod = 0;
			_preActivated					= 0;
			_activationCode					= string.Empty;
			_numUses						= string.Empty;
			_featureRequirements			= new ArrayList();
			_bIsValid						= true;
			_tipText						= string.Empty;
			_overrideNumUses				= string.Empty;
			_origActivationCode				= string.Empty;
			_origNumUses					= string.Empty;
			_cannotBeRemoved				= false;
			_hasNumUsesButNoActCode			= false;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// This HAS to pass, otherwise the user cannot proceed to Backup/Download/Install
		/// as this method validates one entry, and it must be already accepted in Activation Wizard,
		/// (or in DynaSettings DLL). This function does not validate Feature Requirement and must be done separately with
		/// Configuration.ValidateActivationInfo, which is shared code with both DLL and Setup
		/// </summary>
		/// <param name="strRegistrationName"></param>
		/// <returns></returns>
		public bool ValidateActivationInfo(string strRegistrationName,
			bool bActivateAllEnabledEntries)
		{
			bool ret = true;
			// RetVal passes the error code but all have to pass through before it
			// is accepted, and we are display the msgBox stating that it has a bad code
			IsValidActivationInfo = true;
			// Passing false for bCheckNumUses means an empty code alone exempts the entry.
			if(Configuration.IsExemptFromValidation(this,
				bActivateAllEnabledEntries,false))
			{
				return true;
			}
			// An OD entry with an empty code is accepted here, so the OD branches below only ever
			// see a non-empty code.
			if(this.AbbrAppName == "OD" && this.ActivationCode == "")
			{
				return true;
			}
			string numUsesStr;
			if(this.OverrideNumUses!="")
			{
				numUsesStr = this.OverrideNumUses;
			}
			else
			{
				numUsesStr = this.NumUses;
			}

			if(ScreenName=="OD" && this.ActivationCode == "")
			{
				this.PreActivated = 1;
			}
			else if( ScreenName == "OD" && this.ActivationCode != "")
			{
				this.PreActivated = 0;
			}

			StringBuilder actCode = new StringBuilder();
			actCode.Append(this.ActivationCode);
			int actval;
			bool nummy = System.Int32.TryParse(actCode.ToString(), out actval);
			int retval;
			// Unlike the Configuration check, any non-numeric code is rejected here regardless of
			// PreActivated.
			if(nummy) {
				retval = Configuration.ValidateActivationCode(strRegistrationName,
					this.AbbrAppName, numUsesStr, actCode);
			}
			else retval = 0;
			ActivationCode = actCode.ToString();
			if(retval == 0)
			{
				IsValidActivationInfo = false;
				ToolTipText = Configuration.TOOLTIP_INVALID_ACT_CODE;
				ret = false;
			}
			return ret;
		}
		#endregion

		#region Public Properties

		[XmlAttribute()]
		public string ScreenName
		{
			get {return _screenName;}
			set {_screenName = value;}
		}

		[XmlAttribute()]
		public string AbbrAppName
		{
			get {return _abbrAppName;}
			set {_abbrAppName = value;}
		}

		[XmlAttribute()]
		public string VersionInfoFile
		{
			get {return _versionInfoFile;}
			set {_versionInfoFile = value;}
		}

		[XmlAttribute()]
		public string FullAppName
		{
			get {return _fullAppName;}
			set {_fullAppName = value;}
		}

		[XmlAttribute()]
		public int AlwaysInstall
		{
			get {return _alwaysInstall;}
			set {_alwaysInstall = value;}
		}

		[XmlAttribute(DataType="int")]
		public int Visible
		{
			get {return _visible;}
			set {_visible = value;}
		}

		[XmlAttribute(DataType="int")]
		public int DisplayOrder
		{
			get {return _displayOrder;}
			set {_displayOrder = value;}
		}

		[XmlAttribute(DataType="int")]
		public int EnableActivationCode
		{
			get {return _enableActivationCode;}
			set {_enableActivationCode = value;}
		}

		[XmlAttribute(DataType="int")]
		public int EnableUses
		{
			get {return _enableUses;}
			set {_enableUses = value;}
		}

		[XmlAttribute(DataType="int")]
		public int CombineFeatureRequirementsMethod
		{
			get {return _combineFeatureRequirementsMethod;}
			set {_combineFeatureRequirementsMethod = value;}
		}

		[XmlAttribute(DataType="int")]
		public int PreActivated
		{
			get {return _preActivated;}
			set {_preActivated = value;}
		}

		[XmlAttribute()]
		public string ActivationCode
		{
			get {return _activationCode;}
			set {_activationCode = value;}
		}

		[XmlAttribute()]
		public string NumUses
		{
			//If something sets it as 0, let's set it as ""
			get {return _numUses;}
			set
			{
				// "0" is stored as empty so that zero uses counts the same as no uses in the
				// exemption and missing-code checks.
				if(value == "0")
				{
					_numUses = "";
				}
				else
				{
					_numUses = value;
				}
			}
		}

		/// <summary>
		/// Not serialized; filled only by Configuration.DeSerialize for non-removable apps.
		/// </summary>
		[XmlIgnore]
		public string OriginalNumUses
		{
			get {return _origNumUses;}
			set {_origNumUses = value;}
		}

		[XmlIgnore]
		public string OriginalActivationCode
		{
			get {return _origActivationCode;}
			set {_origActivationCode = value;}
		}
		[XmlAttribute()]
		public bool CannotBeRemoved
		{
			get {return _cannotBeRemoved;}
			set {_cannotBeRemoved = value;}
		}

		/// <summary>
		/// Each requirement's ScreenName must match the ScreenName of another app in the same
		/// Configuration.
		/// </summary>
		[XmlArrayItem(Type=typeof(FeatureRequirement))]
		public ArrayList FeatureRequirements
		{
			get {return _featureRequirements;}
			set {_featureRequirements = value;}

		}

		[XmlIgnore]
		public bool IsValidActivationInfo
		{
			get {return _bIsValid;}
			set {_bIsValid=value;}
		}

		[XmlIgnore]
		public string ToolTipText
		{
			get {return _tipText;}
			set {_tipText = value;}
		}

		[XmlAttribute()]
		public string OverrideNumUses
		{
			get {return _overrideNumUses;}
			set {_overrideNumUses=value;}
		}

		[XmlIgnore]
		public bool HasNumUsesButNoActCode
		{
			set {_hasNumUsesButNoActCode=value;}
			get {return _hasNumUsesButNoActCode;}
		}
		#endregion

	}

	/// <summary>
	/// Object representation for a Feature Requirement for an Accounting Application
	/// </summary>
	public class FeatureRequirement
	{
		#region Private Members
		private string _screenName;
		private bool _missing;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public FeatureRequirement()
		{
			_screenName = "";
			_missing = false;
		}
		#endregion

		#region Public Properties
		[XmlAttribute()]
		public string ScreenName
		{
			get {return _screenName;}
			set {_screenName=value;}
		}

		/// <summary>
		/// Set during validation to flag requirements for the user interface; never written to XML.
		/// </summary>
		[XmlIgnore]
		public bool IsMissing
		{
			get {return _missing;}
			set {_missing = value;}
		}
		#endregion
	}
}
