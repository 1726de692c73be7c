/*
 * Writes fixed-layout screen files for three apps, points the registry's application data value at
 * a work folder, and expects BuildActivationInfoFromMsiDatabase in upgrade mode to merge those
 * files with the test .msi data. The registry value is restored or deleted, and the screen folder
 * removed, in finally whatever the assertions do.
 */
using System.IO;
using System.Text;
using Microsoft.Win32;
using NUnit.Framework;
using tsActivationDataObjects;

namespace tsMsiActivationAccessor.UnitTests
{
	/// <summary>Activation info from the test .msi merged with screen files of an installed system (upgrade mode).</summary>
	[TestFixture]
	public class ScreenFileTests
	{
		/// <summary>
		/// The registry value set below is the one that locates the folder holding the screen
		/// files.
		/// </summary>
		private const string GeneralKey = @"SOFTWARE\Solvinor\General", AppDataValue = "Application Data Directory";

		/// <summary>
		/// Writes each field at a fixed width: strings as Windows-1252 bytes, numbers as
		/// little-endian 16- or 32-bit integers, in the layout order. A string longer than its
		/// width makes GetBytes throw, because the target array is too small.
		/// </summary>
		private static void WriteScreen(string file, string abbr, short applCode, short numUses, string regName, int actCode)
		{
			Encoding ansi = Encoding.GetEncoding(1252);
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				// The new array is zero-filled and only the string's bytes are copied in, so
				// shorter strings end padded with zeros.
				System.Action<string, int> text = (s, n) => { byte[] b = new byte[n]; ansi.GetBytes(s, 0, s.Length, b, 0); w.Write(b); };
				text("9.6", 6); text(abbr + " app", 21); text(abbr, 4); text("9.6", 10);
				w.Write(applCode); w.Write((short)1); text("2010", 21); w.Write(0);
				w.Write((short)0); w.Write((short)0); w.Write(numUses); w.Write((short)0); w.Write((short)0);
				// actCode is written as a 32-bit integer; 12345 is expected back as "012345",
				// padded to six digits.
				text(regName, 31); w.Write(actCode); w.Write(0); w.Write((short)0); text("", 20);
			}
		}

		[Test]
		public void BuildActivationInfoMergesScreenFiles()
		{
			string appData = Path.Combine(TestContext.CurrentContext.WorkDirectory, "appdata");
			string screenDir = appData + @"\Accounting\Screen\"; // as ScreenReader builds it
			Directory.CreateDirectory(screenDir);
			WriteScreen(Path.Combine(screenDir, "TS.scr"), "TS", 0, 0, "Müller & Söhne", 0);
			WriteScreen(Path.Combine(screenDir, "GL.scr"), "GL", 0, 3, "Müller & Söhne", 12345);
			WriteScreen(Path.Combine(screenDir, "OD.scr"), "OD", 1, 0, "Müller & Söhne", 0);
			// Needs write access to HKLM; the earlier value is kept so it can be restored.
			RegistryKey key = Registry.LocalMachine.CreateSubKey(GeneralKey);
			object previous = key.GetValue(AppDataValue);
			key.SetValue(AppDataValue, appData);
			try
			{
				Configuration config = new Configuration();
				Assert.IsTrue(tsMsiActivationAccessorClass.BuildActivationInfoFromMsiDatabase("R", "1", "tsMsiActivationAccessorUnitTest.msi", config, true, false, null));
				// Index 2 is an app without a screen file; index 4 is OD.
				AccountingApp gl = (AccountingApp)config.AccountingApps[1], pm = (AccountingApp)config.AccountingApps[2], od = (AccountingApp)config.AccountingApps[4];
				Assert.AreEqual(new[] { "GL", "012345", "3", "012345" }, new[] { gl.ScreenName, gl.ActivationCode, gl.NumUses, gl.OriginalActivationCode });
				// GL came from a screen file with a code and is expected to be marked as not
				// removable.
				Assert.IsTrue(gl.CannotBeRemoved);
				Assert.AreEqual(0, pm.Visible, "no screen file: visible only if asked");
				// OD's screen file has applCode 1, and OD is expected back pre-activated, with
				// uses off and the code on.
				Assert.AreEqual(new[] { 1, 0, 1 }, new[] { od.PreActivated, od.EnableUses, od.EnableActivationCode }, "lite OD");
				// The non-ASCII letters survive only because the file was written in the 1252
				// encoding.
				Assert.AreEqual("Müller & Söhne", tsMsiActivationAccessorClass.GetRegistrationNameFromScreenFile());
			}
			finally
			{
				// If there was no value before, it is deleted, so the key is left as it was found.
				if (previous == null) key.DeleteValue(AppDataValue); else key.SetValue(AppDataValue, previous);
				key.Close();
				Directory.Delete(screenDir, true);
			}
		}
	}
}
