/*
 * Parses, stores, compares and formats versions of two to five dot-separated non-negative
 * integers: major, minor, CD, patch and hotfix. Parts that are not present hold -1, and every
 * constructor leaves them as a trailing run, so ToString can tell from the first -1 how many parts
 * to print. CompareTo orders the parts from major down, and because -1 sorts below 0, "1.2" is
 * less than "1.2.0". Equals, GetHashCode and the operators all work from the same five fields.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Sage.Services;

namespace Sage.Services
{
	/// <summary>
    /// Represents version numbers in the five-number form of {Major, Minor, 
    /// Build Version, Patch, Hotfix}
    /// </summary>
    /// It must have at least the Major and Minor numbers. The three next are optional
    [Serializable]
    [ComVisible(true)]
	public sealed class SIMVersion : ICloneable,
		System.IComparable ,
		System.IComparable<SIMVersion>,
		System.IEquatable<SIMVersion>
	{
		// constructors
		public SIMVersion()
		{
			// The default is 0.0 with the other three parts unused;
			// ProductManifestLite.CompareSIMVersions compares against this value when a version
			// string fails to parse.
			_Major = 0;
			_Minor = 0;
			// set all other fields to -1, denoting that they are not used
			this._CDVersion = -1;
			this._Patch = -1;
            this._Hotfix = -1;
		}

		// constructor takes arg of form "[major].[minor].[build].[software patch number].[software hotfix number]"
		public SIMVersion (string version) : this (version, -1)
		{
		}

		public SIMVersion (string version, int numValidDigits)
		{
			this._CDVersion = -1;
			this._Patch = -1;
			this._Hotfix = -1;

			// user can specify how many of the parts of a version matter to him.  
			// if numValidDigits is 3, then only mahor, minor, and CD are significant.
			if (numValidDigits > 2)
				this._CDVersion = 0;

			if (numValidDigits > 3)
				this._Patch = 0;

            if (numValidDigits > 4)
                this._Hotfix = 0;

			if (null == version)
				throw new ArgumentNullException("version");

			// A null string throws ArgumentNullException, fewer than two or more than five parts
			// throw ArgumentException, and a non-numeric part makes int.Parse throw
			// FormatException.
			string[] parsed = version.Split('.');
			int parsed_length = parsed.Length;
			if (parsed_length < 2 || parsed_length > 5)
				throw new ArgumentException();

			// The invariant culture keeps parsing independent of the machine's locale. A leading
			// minus sign still parses, so the range check that follows is what rejects negative
			// values.
			this._Major = int.Parse(parsed[0], CultureInfo.InvariantCulture);
			if (_Major < 0)
				throw new ArgumentOutOfRangeException("major version", "Version out of range");

			this._Minor = int.Parse(parsed[1], CultureInfo.InvariantCulture);
			if (_Minor < 0)
				throw new ArgumentOutOfRangeException("minor version", "Version out of range");

			// parsed_length now counts the parts after minor, and each optional part decrements it
			// before the check for the next part.
			parsed_length -= 2;
			if (parsed_length > 0)
			{
				this._CDVersion = int.Parse(parsed[2], CultureInfo.InvariantCulture);
				if (_CDVersion < 0)
					throw new ArgumentOutOfRangeException("cd version", "Version out of range");

				parsed_length--;
				if (parsed_length > 0)
				{
					this._Patch = int.Parse(parsed[3], CultureInfo.InvariantCulture);
					if (_Patch < 0)
						throw new ArgumentOutOfRangeException("patch", "Version out of range");
				}

				parsed_length--;
				if (parsed_length > 0)
				{
                    this._Hotfix = int.Parse(parsed[4], CultureInfo.InvariantCulture);
                    if (_Hotfix < 0)
						throw new ArgumentOutOfRangeException("hotfix", "Version out of range");
				}
			}
		}

        /// <summary>
        /// The numeric constructors validate every part they are given and leave the remaining
        /// parts at -1.
        /// </summary>
        public SIMVersion(int major, int minor) 
		{
			this._CDVersion = -1;
			this._Patch = -1;
            this._Hotfix = -1;

			if (major < 0)
				throw new ArgumentOutOfRangeException("major", "Version out of range");
			if (minor < 0)
				throw new ArgumentOutOfRangeException("minor", "Version out of range");

			this._Major = major;
			this._Minor = minor;
		}

        public SIMVersion(int major, int minor, int cd)
		{
			this._CDVersion = -1;
			this._Patch = -1;
			this._Hotfix = -1;

			if (major < 0)
				throw new ArgumentOutOfRangeException("major", "Version out of range");
			if (minor < 0)
				throw new ArgumentOutOfRangeException("minor", "Version out of range");
            if (cd < 0)
				throw new ArgumentOutOfRangeException("cd", "Version out of range");

			this._Major = major;
			this._Minor = minor;
			this._CDVersion = cd;
		}

        public SIMVersion(int major, int minor, int cd, int patch)
		{
			this._CDVersion = -1;
			this._Patch = -1;
			this._Hotfix = -1;

			if (major < 0)
				throw new ArgumentOutOfRangeException("major", "Version out of range");
			if (minor < 0)
				throw new ArgumentOutOfRangeException("minor", "Version out of range");
            if (cd < 0)
				throw new ArgumentOutOfRangeException("cd", "Version out of range");
			if (patch < 0)
				throw new ArgumentOutOfRangeException("patch", "Version out of range");

			this._Major = major;
			this._Minor = minor;
			this._CDVersion = cd;
			this._Patch = patch;
		}

        public SIMVersion(int major, int minor, int cd, int patch, int hotfix)
		{
			this._CDVersion = -1;
			this._Patch = -1;
            this._Hotfix = -1;

			if (major < 0)
				throw new ArgumentOutOfRangeException("major", "Version out of range");
			if (minor < 0)
				throw new ArgumentOutOfRangeException("minor", "Version out of range");
			if (cd < 0)
				throw new ArgumentOutOfRangeException("cd", "Version out of range");
			if (patch < 0)
				throw new ArgumentOutOfRangeException("patch", "Version out of range");
			if (hotfix < 0)
				throw new ArgumentOutOfRangeException("hotfix", "Version out of range");

			this._Major = major;
			this._Minor = minor;
			this._CDVersion = cd;
			this._Patch = patch;
            this._Hotfix = hotfix;
		}

		// properties

		// returns the major version value for the current instance.
		public int Major
		{
			get { return _Major; }
		}

		/// <summary>
		/// Returns the upper 16 bits of the patch number as a short; when there is no patch (-1),
		/// the arithmetic shift gives -1.
		/// </summary>
		public short MajorRevision
		{
			get { return (short)(_Patch >> 16); }
		}

		// returns the minor version value for the current instance.
		public int Minor
		{
			get { return _Minor; }
		}

		// returns the build version value for the current instance.
        public int CD
        {
			get { return _CDVersion; }
		}

		// returns the patch version value for the current instance.
		public int Patch
		{
			get { return _Patch; }
		}

		// returns the hotfix version value for the current instance.
        public int Hotfix
        {
			get { return _Hotfix; }
		}

		// methods
		public object Clone ()
		{
			// Builds a new instance through the default constructor and then overwrites all five
			// fields.
			SIMVersion v = new SIMVersion ();
			v._Major = _Major;
			v._Minor = _Minor;
			v._CDVersion = _CDVersion;
			v._Patch = _Patch;
            v._Hotfix = _Hotfix;
			return v;
		}

		// compares this instance to a specified object and returns an indication of their relative values.
		public int CompareTo (object version)
		{
			// Any instance ranks above null, and an argument that is not a SIMVersion throws
			// ArgumentException.
			if (version == null)
				return 1;
			SIMVersion v = version as SIMVersion;
			if (v == null)
				throw new ArgumentException ("Argument must be SIMVersion");

			return CompareTo (v);
		}

		// compares this instance to a specified SIMVersion object and returns an indication of their relative values.
		public int CompareTo (SIMVersion value)
		{
			if (value == null)
				return 1;
			if (_Major != value._Major) {
				if (_Major > value._Major) return 1;
				else return -1;
			}
			if (_Minor != value._Minor) {
				if (_Minor > value._Minor) return 1;
				else return -1;
			}
			if (_CDVersion != value._CDVersion) {
				if (_CDVersion > value._CDVersion) return 1;
				else return -1;
			}
            if (_Patch != value._Patch) {
                if (_Patch > value._Patch) return 1;
                else return -1;
            }
            // Hotfix is the last part, so equal hotfixes at this point mean that all five parts
            // match.
            if (_Hotfix == value._Hotfix) return 0;
            else if (_Hotfix > value._Hotfix) return 1;
            else return -1;
		}

		public override bool Equals (object obj)
		{
			SIMVersion v = obj as SIMVersion;
			if (v == null)
				return false;

			return this._Major == v._Major && this._Minor == v._Minor &&
			       this._CDVersion == v._CDVersion && this._Patch == v._Patch &&
			       this._Hotfix == v._Hotfix;
		}

		public bool Equals(SIMVersion obj)
		{
			if (obj == null)
				return false;

			return this._Major == obj._Major && this._Minor == obj._Minor &&
			       this._CDVersion == obj._CDVersion && this._Patch == obj._Patch &&
			       this._Hotfix == obj._Hotfix;
		}

		/// <summary>
		/// Hashing the printed text stays consistent with Equals, because equal fields always print
		/// the same string.
		/// </summary>
		public override int GetHashCode ()
		{
			return ToString ().GetHashCode ();
		}

		// operators

		public static bool operator == (SIMVersion v1, SIMVersion v2)
		{
			// ReferenceEquals avoids calling this operator again. Two nulls are equal; null and an
			// instance are not.
			if (Object.ReferenceEquals (v1, null))
				return Object.ReferenceEquals (v2, null);

			return v1.Equals (v2);
		}

		public static bool operator > (SIMVersion v1, SIMVersion v2)
		{
			// Written as < with the operands swapped, so a null right-hand operand throws
			// ArgumentNullException.
			return v2 < v1;
		}

		public static bool operator >= (SIMVersion v1, SIMVersion v2)
		{
			return v2 <= v1;
		}

		public static bool operator != (SIMVersion v1, SIMVersion v2)
		{
			return !(v1 == v2);
		}

		public static bool operator < (SIMVersion v1, SIMVersion v2)
		{
			// This uses the overloaded ==, which handles null through ReferenceEquals.
			if (v1 == null)
				throw new ArgumentNullException("v1");
			return v1.CompareTo(v2) < 0;
		}

		public static bool operator <= (SIMVersion v1, SIMVersion v2)
		{
			if (v1 == null)
				throw new ArgumentNullException("v1");
			return v1.CompareTo(v2) <= 0;
		}

		//
		// Presentation Methods
		//
		public override string ToString ()
		{
			// auto-detect number of "used" fields
			if (_CDVersion == -1)
				return ToString (2);

			// For example, 1.2.3 has Patch -1, so it prints "1.2.3".
			if (_Patch == -1)
				return ToString (3);

            if (_Hotfix == -1)
				return ToString (4);

			return ToString (5);
		}

		public string ToString (int fieldCount)
		{
            // Counts 0 to 2 always print. Counts 3 to 5 need those parts to be present, and any
            // other count throws ArgumentException. For example, ToString(4) on 1.2.3 throws
            // because Patch is -1.
            switch (fieldCount)
            {
                case 0:
                    return "";
                case 1:
                    return _Major.ToString();
                case 2:
                    return _Major + "." + _Minor;
                default:
			    {
				    if (this._CDVersion == -1)
					    throw new ArgumentException();

				    if (fieldCount == 3) 
                    {
                      return _Major + "." + _Minor + "." + _CDVersion;
				    }

				    if (this._Patch == -1)
					    throw new ArgumentException();
				    if (fieldCount == 4)
                    {
                       return (Major + "." + _Minor + "." + _CDVersion + "." + _Patch);
				    }

                    if (this._Hotfix == -1)
					    throw new ArgumentException();

				    if (fieldCount != 5)
					    throw new ArgumentException();

                    return (Major + "." + _Minor + "." + _CDVersion + "." + _Patch + "." + this._Hotfix);
			    }
            }
		}

		// instance variables
		int _Major, _Minor, _CDVersion, _Patch, _Hotfix;
	}
}
