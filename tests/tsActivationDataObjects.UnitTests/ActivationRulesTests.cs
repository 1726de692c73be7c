/*
 * Tests of the activation rules in Configuration and AccountingApp. Configurations come either
 * from ValidationTestTUO.xml or from apps made by App. App turns the activation code on and fills
 * the screen, short and full names from one value. Calls that reach the native check are expected
 * to throw DllNotFoundException. The other tests cover paths decided before that check: codes with
 * letters, restoring emptied values on upgrade, and exemption from validation.
 */
using System;
using NUnit.Framework;

namespace tsActivationDataObjects.UnitTests
{
	/// <summary>Activation rules that run here; the native validator (tsACV.dll) is absent, so a code check refuses.</summary>
	[TestFixture]
	public class ActivationRulesTests
	{
		/// <summary>
		/// The full name is name + " app", for example "GL app", which the error message quotes.
		/// </summary>
		private static AccountingApp App(string name, int visible, string code, string uses)
		{
			return new AccountingApp { ScreenName = name, AbbrAppName = name, FullAppName = name + " app", Visible = visible, EnableActivationCode = 1, ActivationCode = code, NumUses = uses };
		}

		[Test]
		public void CodeCheckWithoutValidatorRefuses()
		{
			Configuration config = Configuration.DeSerialize("ValidationTestTUO.xml");
			string msg;
			// With this file's values, both the whole configuration and a single app reach the
			// native check.
			Assert.Throws<DllNotFoundException>(() => config.ValidateActivationInfo(out msg, false, false));
			AccountingApp gl = (AccountingApp)config.AccountingApps[1];
			Assert.Throws<DllNotFoundException>(() => gl.ValidateActivationInfo(config.RegistrationName, false));
		}

		[Test]
		public void NonNumericCodeIsRejectedWithoutValidator()
		{
			Configuration config = new Configuration();
			AccountingApp gl = App("GL", 1, "ABC123", "2");
			config.AccountingApps.Add(gl);
			string msg;
			// A code containing letters is refused before any native call, so nothing is thrown.
			Assert.IsFalse(config.ValidateActivationInfo(out msg, false, false));
			// Constants surround the full app name, with a newline before the retry text.
			Assert.AreEqual(Configuration.INCORRECT_ACT_CODE + "GL app\n" + Configuration.ENTER_ACT_CODE_AGAIN, msg);
			Assert.IsFalse(gl.IsValidActivationInfo);
			// The app is also refused when checked alone, whatever registration name is given.
			Assert.IsFalse(gl.ValidateActivationInfo("x", false));
		}

		[Test]
		public void UpgradeRestoresEmptiedCodeOfInstalledApp()
		{
			Configuration config = Configuration.DeSerialize("ValidationTestTUO.xml");
			AccountingApp ts = (AccountingApp)config.AccountingApps[0];
			ts.ActivationCode = "";
			ts.NumUses = "";
			string msg;
			// With the third argument true, the emptied code and uses of an installed app are
			// restored to the file's "123456" and "5", yet validation still returns false and
			// names the app.
			Assert.IsFalse(config.ValidateActivationInfo(out msg, false, true));
			Assert.AreEqual("123456", ts.ActivationCode);
			Assert.AreEqual("5", ts.NumUses);
			Assert.AreEqual(Configuration.CANNOT_EMPTY_ACTCODE_NUMUSES + "Transact System\n" + Configuration.SETTING_ACTCODE_NUMUSES_TO_ORIG_VAL, msg);
		}

		[Test]
		public void ExemptionRules()
		{
			Assert.IsFalse(Configuration.IsExemptFromValidation(App("TS", 0, "", ""), false, true), "the base app is always checked");
			Assert.IsTrue(Configuration.IsExemptFromValidation(App("GL", 0, "1", "1"), false, true), "hidden");
			AccountingApp pre = App("GL", 1, "1", "1");
			pre.PreActivated = 1;
			Assert.IsTrue(Configuration.IsExemptFromValidation(pre, false, true), "pre-activated");
			// With the second flag false and both fields empty the app is exempt; setting that
			// flag removes the exemption.
			Assert.IsTrue(Configuration.IsExemptFromValidation(App("GL", 1, "", ""), false, true), "nothing entered");
			Assert.IsFalse(Configuration.IsExemptFromValidation(App("GL", 1, "", ""), true, true), "activate all enabled");
			// With the third flag true, uses entered without a code make the app checked; with it
			// false, the same app is exempt.
			Assert.IsFalse(Configuration.IsExemptFromValidation(App("GL", 1, "", "3"), false, true), "uses without code");
			Assert.IsTrue(Configuration.IsExemptFromValidation(App("GL", 1, "", "3"), false, false), "uses not checked");
		}
	}
}
