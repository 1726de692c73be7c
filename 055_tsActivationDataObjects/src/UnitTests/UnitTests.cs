using System;
using NUnit.Framework;
using System.IO;
using System.Diagnostics;

namespace tsActivationDataObjects.UnitTests
{
	/// <summary>
	/// TestFixture funtional tests for tsActivationDataObjects.
	/// </summary>
	[TestFixture]
	public class UnitTests
	{
		private Configuration _configuration;
		//Base File names
		private string _SerializedBaseline = "UnitTestSerialized.xml";
		/// <summary>
		/// The test files are opened by relative path, so they must sit in the test's working
		/// directory.
		/// </summary>
		private string _validationTestTUO = "ValidationTestTUO.xml";	
		private string _validationTestBATS = "ValidationTestBATS.xml";	
		private string _ANDTest = "ValidationANDTest.xml";	
		private string _ORTest = "ValidationORTest.xml";	
		private string _IsInstalledTestFail = "IsInstallableTestFail.xml";
		private string _IsInstalledTestFailTrace = "IsInstallableTestFailTrace.txt";
		private string _IsInstalledTestSuccess = "IsInstallableTestSuccess.xml";
		private string _IsInstalledTestSuccessTrace = "IsInstallableTestSuccessTrace.txt";


        /// <summary>
        /// Baseline and output for the misc products round trip; the output file is overwritten on
        /// each run.
        /// </summary>
        private string _MiscProductsBaseline = "tsMiscProductsDataObjectsUnitTestBase.xml";
        private string _MiscProductsUnitTest = "tsMiscProductsDataObjectsUnitTest.xml";
        
		public UnitTests()
		{
		}
		
		#region SerializationTest
		[Test]
		public void SerializationTest()
		{
			//Deserialize the baseline for test. Load the XML and Create the serialized object.
			_configuration = Configuration.DeSerialize(_validationTestTUO);
		
			//Serialize the object with a NEW FileName
			_configuration.Serialize(_SerializedBaseline);

			//Compare the Baseline XML and the NEW Serialized XML written above to insure no change 
			//has been made to the tsActivationDataObjects that would make them 
			//incompatable with the TAMSetup or Copier Apps 
			//or the QBUpdate ActivationWizard or TAMSetupPackageBuilder
			CompareFiles(_validationTestTUO, _SerializedBaseline);
		}
		#endregion //SerializationTest

		#region ValidationTest
		[Test]
		public void ValidationTest()
		{
			//Deserialize the Baseline for test. Load the XML and Create the serialized object.
			//Validate that the Activation Information is correct 

			_configuration = Configuration.DeSerialize(_validationTestTUO);
			// The arguments false,false mean no forced activation of enabled entries and no
			// upgrade restore of cleared codes.
			string errMessage;
			//Validate the first file and throw an Exception if it fails.
			bool status = _configuration.ValidateActivationInfo(out errMessage,false,false);
			if(status == false)
			{
				throw new Exception(errMessage);
			}//if failed

			//Then validate a second file and throw an Exception if it fails.
			_configuration = Configuration.DeSerialize(_validationTestBATS);
			status = _configuration.ValidateActivationInfo(out errMessage,false,false);
				if(status == false)
				{
				throw new Exception(errMessage);
			}//if failed
		}
		#endregion //ValidationTest

		#region ValidationANDFailureTest
		[Test]
		public void ValidationANDFailureTest()
		{
			//Verify: Validation of the ActivationInformation fails when it 
			//SHOULD and then displays the correct error message.

			//create the error message string we're expecting
			string expectedErrorMessage = Configuration.INCORRECT_REQUIREMENT_AND +
				"General Ledger\nProperty Management\n" + Configuration.ENTER_ACT_CODE_FOR_REQUIRED_APP;
			// The {0} placeholder sits in the requirement constant, so formatting after
			// concatenation fills in the app name.
			expectedErrorMessage =
				string.Format(expectedErrorMessage,"Advanced Retail");

			//Deserialize the ANDTest File for test
			_configuration = Configuration.DeSerialize(_ANDTest);

			string errMessage;
			bool status  =_configuration.ValidateActivationInfo(out errMessage,false,false);
			if(status == true)
			{
				throw new Exception("Expected failure: ValidationANDFailureTest returned true");
			}

			// This exact string match depends on the order of FeatureRequirements in the XML file,
			// since each one is appended in turn.
			if(errMessage != expectedErrorMessage)
			{
				throw new Exception(string.Format("Expected error message:\n{0}\nWe got:\n{1}",
					expectedErrorMessage,errMessage));
			}
		}
		#endregion //ValidationANDFailureTest

		#region ValidationORFailureTest
		[Test]
		public void ValidationORFailureTest()
		{
			//Verify: Validation of the ActivationInformation fails when it SHOULD 
			//and then displays the correct error message.

			//create the error message string we're expecting
			string expectedErrorMessage = Configuration.INCORRECT_REQUIREMENT_OR +
				"General Ledger\nProperty Management\n" + Configuration.ENTER_ACT_CODE_FOR_REQUIRED_APP;
			// Same message shape as the AND test; only the leading constant differs.
			expectedErrorMessage =
				string.Format(expectedErrorMessage,"Advanced Retail");

			//Deserialize the ORTest File for test
			_configuration = Configuration.DeSerialize(_ORTest);

			string errMessage;
			bool status  =_configuration.ValidateActivationInfo(out errMessage,false,false);
			if(status == true)
			{
				throw new Exception("Expected failure: ValidationORFailureTest returned true");
			}

			if(errMessage != expectedErrorMessage)
			{
				throw new Exception(string.Format("Expected error message:\n{0}\nWe got:\n{1}",
					expectedErrorMessage,errMessage));
			}
		}//ValidationORFailureTest
		#endregion //ValidationORFailureTest

		/// <summary>
		/// Every app in the fail file must be rejected; one accepted app fails the test.
		/// </summary>
		[Test]
		public void IsValidAppToInstallTestFail()
		{
			//outputs trace messages to the file
			AddTraceListener(_IsInstalledTestFailTrace);
			
			//Deserialize the baseline for test
			_configuration = Configuration.DeSerialize(_IsInstalledTestFail);

			bool isValid;
			foreach(AccountingApp accApp in _configuration.AccountingApps)
			{
				isValid = _configuration.IsValidAppToInstall(accApp);
				Trace.WriteLine(string.Format("IsValidAppToInstallTestFail returned {0} for application {1}.",isValid,accApp.FullAppName));
	
				//Everything should be false.
				//Let's test that and throw an error if anything is true.
				if(isValid == true)
				{
					throw new Exception(string.Format("IsValidAppToInstallTestFail: unexpected IsValidAppToInstall return value for application '{0}'.",accApp.FullAppName));
				}
			}
			// Flushing writes buffered trace lines to the file before the test ends; the listener
			// stays registered for later tests.
			Trace.Flush();
		}

		[Test]
		public void IsValidAppToInstallTestSuccess()
		{
			//outputs trace messages to the file
			AddTraceListener(_IsInstalledTestSuccessTrace);
			
			//Deserialize the baseline for test
			_configuration = Configuration.DeSerialize(_IsInstalledTestSuccess);

			bool isValid;
			//Do the same thing as above only
			//check for false and not true on anything(which gives us success)
			foreach(AccountingApp accApp in _configuration.AccountingApps)
			{
				isValid = _configuration.IsValidAppToInstall(accApp);
				Trace.WriteLine(string.Format("IsValidAppToInstallTestSuccess returned {0} for application {1}.",isValid,accApp.ScreenName));

				//Everything should be true.
				//Let's test that and throw an error if anything is false.
				if(isValid == false)
				{
					throw new Exception(string.Format("IsValidAppToInstallTestSuccess: unexpected IsValidAppToInstall return value for application '{0}'.",accApp.ScreenName));
				}
			}
			Trace.Flush();
			// Closing the trace here closes every listener, including those added by earlier
			// tests.
			Trace.Close();
		}
		// It adds a trace listener to the Diagnostics system
		private void AddTraceListener(string filename)
		{
			//Create or replace a new Destination File each time you run a test
			//Should overwrite the file each time we run the test so it pulls the latest
			Stream myFile = File.Create(filename);
			
			// Create a trace listener for the specified file
			TextWriterTraceListener myListener = new TextWriterTraceListener(myFile);
			// Listeners accumulate across tests, so later trace lines also go to files created by
			// earlier tests.
			Trace.Listeners.Add(myListener);
		}


		// compare contents of file1 with file2
		private void CompareFiles(string file1,string file2)
		{
			//Read each file Line by Line and compare contents of the lines.
			//If there is a difference in the lines an exception is thrown.
			//if not we continue to the next line.
			string w, u;
			StreamReader sr = new StreamReader(file1);
			StreamReader sr2 = new StreamReader(file2);
			// The loop stops as soon as either file ends, so a file that is only longer or shorter
			// than the other still passes. When the first file ends, the second is not read again.
			while ((w = sr.ReadLine()) != null && (u=sr2.ReadLine()) != null)
			{				
				if(w != u)
					throw new Exception(String.Format("{0} and {1} are NOT the same!",file1,file2)); 
			}
			sr.Close();
			sr2.Close();
		}

		#region MiscProductDataObjectsSerializationTest

		/// <summary>
		/// A round trip that must reproduce the baseline line for line, so any change in attribute
		/// order or names breaks it.
		/// </summary>
		[Test]
		public void MiscProductDataObjectsSerializationTest()
		{
			//Deserialize the baseline for test. Load the XML and Create the serialized object.
			MiscProductInfo msInfo = MiscProductInfo.DeSerialize(_MiscProductsBaseline);
		
			//Serialize the object with a NEW FileName
			msInfo.Serialize(this._MiscProductsUnitTest);

			//Compare the Baseline XML and the NEW Serialized XML written above to insure no change 
			//has been made to the tsActivationDataObjects that would make them 
			//incompatable with the TAMSetup or Copier Apps 
			//or the QBUpdate ActivationWizard or TAMSetupPackageBuilder
			CompareFiles(_MiscProductsBaseline, _MiscProductsUnitTest);
		}
		#endregion //MiscProductDataObjectsSerializationTest


	}
}
