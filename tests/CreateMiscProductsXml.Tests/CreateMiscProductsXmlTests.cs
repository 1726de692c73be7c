/*
 * Runs the CreateMiscProductsXml executable in-process through its assembly entry point and reads
 * the exit code it leaves in Environment.ExitCode. It also checks the MiscProducts.xml written
 * into a per-test shared folder, with the log redirected to the test work folder.
 */
using System;
using System.IO;
using NUnit.Framework;
using tsActivationDataObjects;

namespace CreateMiscProductsXml.Tests
{
	/// <summary>CreateMiscProductsXml.exe run from its entry point: [0] hInstall, [1] supportDir, [2] msi, [3] xml name, [4] shared-dir property, [5] shared property.</summary>
	[TestFixture]
	public class CreateMiscProductsXmlTests
	{
		private string _dir;

		[SetUp]
		public void SetUp()
		{
			_dir = Path.Combine(TestContext.CurrentContext.WorkDirectory, "shared");
			Directory.CreateDirectory(_dir);
			Environment.SetEnvironmentVariable("TEMP", TestContext.CurrentContext.WorkDirectory); // the log goes to %TEMP%
		}

		private static int Run(params string[] args)
		{
			// Presetting -1 tells a run that never sets the code apart from success. Resetting to
			// 0 afterwards keeps the runner's own exit code untouched.
			Environment.ExitCode = -1;
			typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { args });
			int code = Environment.ExitCode;
			Environment.ExitCode = 0;
			return code;
		}

		[Test]
		public void WritesMiscProductsXmlFromMsi()
		{
			string bin = TestContext.CurrentContext.TestDirectory;
			// hInstall is 0, the test folder serves as support folder, and the shared property is
			// empty.
			Assert.AreEqual(0, Run("0", bin, "tsMsiActivationAccessorUnitTest.msi", "MiscProducts.xml", _dir, ""));
			MiscProductInfo info = MiscProductInfo.DeSerialize(Path.Combine(_dir, "MiscProducts.xml"));
			Assert.AreEqual(2, info.FeatureMiscProducts.Count);
			FeatureMiscProduct first = (FeatureMiscProduct)info.FeatureMiscProducts[0];
			// The version file keeps its [SHAREDDIR] prefix unexpanded.
			Assert.AreEqual(new[] { "Report Designer", "Custom report designer", "[SHAREDDIR]Designer.ver" }, new[] { first.ProductName, first.ProductDescription, first.VersionInfoFile });
			Assert.IsTrue(first.LeaveActiveOnUninstall);
		}

		[Test]
		public void ErrorExitCodes()
		{
			// Three arguments instead of six exit with 1. A missing msi exits with 2.
			Assert.AreEqual(1, Run("0", "x", "y"), "wrong argument count");
			Assert.AreEqual(2, Run("0", "", "missing.msi", "M.xml", _dir, ""), "no database");
		}
	}
}
