/*
 * Reads one fixed-layout binary screen file from a folder found in the HKLM registry and exposes
 * some of its fields as strings. Initialize builds the path through GetScreenFolder, resets every
 * field to empty, then reads the record front to back. The properties return only what that call
 * stored, so read them after it. IsUpgradeMode calls GetScreenFolder on its own and needs no
 * Initialize. Registry and read failures are swallowed, so a failure leaves empty strings rather
 * than an exception.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace tsMsiActivationAccessor
{
	/// <summary>
	/// Reads activation information from an application's screen file.
	/// </summary>
	public class ScreenReader
	{
		/// <summary>
		/// Reads a Screen file 
		/// </summary>
		/// <param name="ScreenName"></param>
		public void Initialize(string ScreenName)
		{
			// The name is relative to the screen folder; when GetScreenFolder returns empty, the
			// name resolves against the current directory instead.
			string scrFile = Path.Combine(GetScreenFolder(), ScreenName);
			// Only a name with no extension gets ".scr", so "TS" becomes "TS.scr" while "TS.dat"
			// is used as given.
			if (!Path.HasExtension(scrFile))
			{
				scrFile += ".scr";
			}
			// Clearing first means a second Initialize on the same instance never keeps values
			// from an earlier file when the new file is missing or short.
			_tswinVersion = string.Empty;
			_applName = string.Empty;
			_applAbbr = string.Empty;
			_applVersion = string.Empty;
			_applCode = string.Empty;
			_countryCode = string.Empty;
			_copyrightDate = string.Empty;
			_patentNumber = string.Empty;
			_demoVersion = string.Empty;
			_noResale = string.Empty;
			_numUses = string.Empty;
			_protectLevel = string.Empty;
			_keyFamily = string.Empty;
			_registrationName = string.Empty;
			_activationCode = string.Empty;
			_checkCode = string.Empty;
			_numPanels = string.Empty;
			_future = string.Empty;
			if (File.Exists(scrFile))
			{
				FileStream fs = null;
				BinaryReader br = null;
				try
				{
					fs = new FileStream(scrFile, FileMode.Open, FileAccess.Read);
					br = new BinaryReader(fs, System.Text.Encoding.GetEncoding(1252)); // the layout is single-byte ANSI text

					// Fields are read in fixed order with no seeking, 141 bytes in all: text
					// fields as n single-byte chars, numbers as little-endian Int16 or Int32
					// turned into decimal strings. A file that ends early throws inside the try,
					// so fields already read keep their values and the rest stay empty.
					_tswinVersion = CharArrayToString(br.ReadChars(6));
					_applName = CharArrayToString(br.ReadChars(21));
					_applAbbr = CharArrayToString(br.ReadChars(4));
					_applVersion = CharArrayToString(br.ReadChars(10));
					_applCode = br.ReadInt16().ToString();
					_countryCode = br.ReadInt16().ToString();
					_copyrightDate = CharArrayToString(br.ReadChars(21));
					_patentNumber = br.ReadInt32().ToString();
					_demoVersion = br.ReadInt16().ToString();
					_noResale = br.ReadInt16().ToString();
					_numUses = br.ReadInt16().ToString();
					_protectLevel = br.ReadInt16().ToString();
					_keyFamily = br.ReadInt16().ToString();
					_registrationName = CharArrayToString(br.ReadChars(31));
					_activationCode = br.ReadInt32().ToString();
					_checkCode = br.ReadInt32().ToString();
					_numPanels = br.ReadInt16().ToString();
					_future = CharArrayToString(br.ReadChars(20));
				}
				catch
				{
				}
				finally
				{
					// Closing the reader also closes the stream under it, so the stream is closed
					// directly only when the reader was never created.
					if (br != null)
					{
						br.Close();
					}
					else if(fs != null)
					{
						fs.Close();
					}
				}
			}
		}

		/// <summary>
		/// Returns the primary control number
		/// Only valid after Initialize has been called
		/// </summary>		
		public string RegistrationName
		{
			get { return _registrationName;}
		}

		/// <summary>
		/// Returns the key code
		/// Only valid after Initialize has been called
		/// </summary>		
		public string ActivationCode
		{
			get
			{
				// A five-digit code is padded to six, so 12345 becomes "012345"; the padded text
				// is written back to the field, and later reads return it unchanged.
				if (5 == _activationCode.Length)
				{
					// prepend it with a zero
					_activationCode = "0" + _activationCode;
				}
				return _activationCode;
			}
		}

		/// <summary>
		/// Returns the num uses
		/// Only valid after Initialize has been called
		/// </summary>		
		public string NumUses
		{
			get { return _numUses;}
		}


		/// <summary>
		/// Returns true if this application is current installed
		/// </summary>		
		public bool IsUpgradeMode
		{
			get
			{
				// With no registry entry the folder is an empty string, and Directory.Exists on an
				// empty path returns false.
				string screenFolder = GetScreenFolder();
				return Directory.Exists(screenFolder);
			}
		}

		/// <summary>
		/// Returns the Screen Folder
		/// </summary>		 
		private string GetScreenFolder()
		{
			string screenFolder = string.Empty;
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Solvinor\General");
				if (null != key)
				{
					string solvinorFolder = string.Empty;

					// The application data value takes priority: "C:\Data" gives the folder
					// C:\Data\Accounting\Screen\.
					object temp = key.GetValue("Application Data Directory");
					if (null != temp)
					{
						solvinorFolder = temp.ToString() + @"\Accounting\";
					}
					if (string.Empty == solvinorFolder)
					{
						// The fallback value is appended to as is, so the folder is only well
						// formed when the stored path already ends in a separator.
						temp = key.GetValue("System Directory");
						if (null != temp)
						{
							solvinorFolder = temp.ToString();
						}
					}
					if (string.Empty != solvinorFolder)
					{
						screenFolder = solvinorFolder + @"Screen\";
					}
				}
			}
			catch 
			{
			}
			return screenFolder;
		}

		private string _tswinVersion = string.Empty;
		private string _applName = string.Empty;
		private string _applAbbr = string.Empty;
		private string _applVersion = string.Empty;
		private string _applCode = string.Empty;
		private string _countryCode = string.Empty;
		private string _copyrightDate = string.Empty;
		private string _patentNumber = string.Empty;
		private string _demoVersion = string.Empty;
		private string _noResale = string.Empty;
		private string _numUses= string.Empty;
		private string _protectLevel = string.Empty;
		private string _keyFamily = string.Empty;
		private string _registrationName = string.Empty;
		private string _activationCode = string.Empty;
		private string _checkCode = string.Empty;
		private string _numPanels = string.Empty;
		private string _future = string.Empty;		


		//===================
		//===================
		//===================
		private string CharArrayToString(char[] chars)
		{
			string theString = string.Empty;
			// Only NUL padding is trimmed, from both ends, and spaces stay: a field holding AB, a
			// space and two NULs yields AB plus the space.
			string trimChars = "\0";
			foreach(char c in chars)
			{
				theString += c;
			}
			return theString.Trim(trimChars.ToCharArray());
		}



		//===================
		//===================
		//===================
		public bool IsLiteODBC
		{
			get
			{
				// _applCode holds the decimal text of a signed 16-bit value, so "1" matches a
				// stored code of 1; both checks depend on Initialize having read the file.
				if("OD" == _applAbbr && "1" == _applCode)
				{
					return true;
				}
				return false;
			}
		}
	}
}
