/*
 * NUnit tests that run the activation and misc-products builders against a fixed MSI file and
 * check the XML files they write. Each test throws when its builder returns false. Two of the
 * tests then compare the output line by line with a stored base file through Compare. The
 * screen-file test checks only the return value; with the screen-file option on, its output also
 * depends on the local registry and screen files.
 */
using System;
using System.IO;
using System.Diagnostics;
using NUnit.Framework;
using tsMsiActivationAccessor; 

namespace tsMsiActivationAccessor.UnitTests
{
	[TestFixture]
	public class UnitTests
	{
		private string _file1 = "tsMsiActivationAccessorUnitTestBase.xml";
		private string _MsiFile = "tsMsiActivationAccessorUnitTest.msi";
		private string _XmlFile = "tsMsiActivationAccessorUnitTest.xml";

		private string _XmlFileWithScreen = "tsMsiActivationAccessorWithScreenFileUnitTest.xml";

		private string _XmlFileMiscComponent = "tsMsiMiscProductsAccessorUnitTest.xml";
		private string _XmlFileMiscComponentBase = "tsMsiMiscProductsAccessorUnitTestBase.xml";

		//======================================================================
		[Test]
		public void BuildActivationXmlFileFromMsiDatabase_Test()
		{
			// Arguments are the registration name, client number, MSI file and output XML file,
			// then screen-file reading off, visible-if-not-found on, and no log writer.
			bool returnBool = tsMsiActivationAccessorClass.BuildActivationInfoFromMsiDatabase
			(
				"Solvinor Use Only",
				"11111",
				_MsiFile,
				_XmlFile, 
				false, 
				true,
				null
			);
			Trace.WriteLine(string.Format("BuildActivationXmlFileFromMsiDatabase returned: {0}",returnBool));
			if (!returnBool) 
			{
				throw new Exception(string.Format("BuildActivationXmlFileFromMsiDatabase returned: {0}",returnBool));
			}		
			// resulting file should be the same as the _file1
			Compare(_file1, _XmlFile);
		}

		//======================================================================
		[Test]
		public void BuildActivationXmlFileFromMsiDatabaseAndScreenFiles_Test()
		{
			bool returnBool = tsMsiActivationAccessorClass.BuildActivationInfoFromMsiDatabase
			(
				"Solvinor Use Only",
				"11111",
				_MsiFile, 
				_XmlFileWithScreen, 
				true, 
				true,
				null
			);
			Trace.WriteLine(string.Format("BuildActivationXmlFileFromMsiDatabase returned: {0}",returnBool));
			if (!returnBool) 
			{
				throw new Exception(string.Format("BuildActivationXmlFileFromMsiDatabase returned: {0}",returnBool));
			}		
		}

		//======================================================================
		public void Compare(string _file1, string _file2)
		{
			string line1,line2;
			StreamReader reader1 = new StreamReader(_file1);
			StreamReader reader2 = new StreamReader(_file2);

			// compare line by line
			while (
				((line1 = reader1.ReadLine()) != null) | 
				((line2 = reader2.ReadLine()) != null)
				) 
			{
				// The non-short-circuit | makes both readers advance on every pass. Once one file
				// ends, its line is null while the other's is not, so files of different lengths
				// also fail.
				if (line1 != line2) 
				{
					throw new Exception(string.Format("{0} and {1} are NOT the same!",
						_file1,
						_file2
						));
				}
			}
			reader1.Close();
			reader2.Close();
		}

		[Test]
		public void BuildMiscProductsXmlFileFromMsiDatabase_Test()
		{
			bool returnBool = tsMsiFeatureMiscProductsAccessor.BuildMiscProductInfoFromMsiDatabase
				(
				0,
				_MsiFile,
				_XmlFileMiscComponent,
				null
				);

			Trace.WriteLine(string.Format("BuildMiscProductInfoFromMsiDatabase returned: {0}",returnBool));
			if (!returnBool) 
			{
				throw new Exception(string.Format("BuildMiscProductInfoFromMsiDatabase returned: {0}",returnBool));
			}		
			// The expected base file comes first and the generated file second, the same order as
			// in the first test.
			Compare(_XmlFileMiscComponentBase, _XmlFileMiscComponent);
		}
	}
}
