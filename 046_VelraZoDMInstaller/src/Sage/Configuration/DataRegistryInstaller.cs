using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using VelraZo.DMInstaller;


namespace Sage.Configuration
{
    #region Base Classes
    public abstract class DataRegistryInstaller : Installer
    {
        /// <summary>
        /// An InstallContext is created here because Install and Uninstall only log failures and
        /// never rethrow them.
        /// </summary>
        InstallContext _installContext;

        protected DataRegistryInstaller() : base()
        {
            _installContext = new InstallContext();
        }

        #region Protected Abstract Properties
        /// <summary>
        /// Specifies the scope of this step in the table-of-tables data model.
        /// </summary>
        protected abstract DataScope DataScope
        {
            get;
        }

        /// <summary>
        /// Specifies the location of the record containing this step of the table-of-tables data model.
        /// </summary>
        protected abstract string Location
        {
            get;
        }

        /// <summary>
        /// Specifies the name of the table-of-tables entry representing this step.
        /// </summary>
        protected abstract string Name
        {
            get;
        }

        /// <summary>
        /// The location of an interior record within this step of the table-of-tables data model.
        /// </summary>
        protected abstract string DataPath
        {
            get;
        }

        /// <summary>
        /// The key within the interior record to install.
        /// </summary>
        protected abstract string Key
        {
            get;
        }

        /// <summary>
        /// The new value to install for the key defined by <see cref="DataRegistryInstaller.Key"/>.
        /// </summary>
        protected abstract string Value
        {
            get;
        }

        #endregion

        #region Installer Overrides
        /// <summary>
        /// Places the key and its value within the Desktop Data Registry.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Install(IDictionary savedState)
        {
            // Any failure, including one in base.Install, is logged and swallowed, so a registry
            // error never rolls back the surrounding install.
            try
            {
                base.Install(savedState);

                // The set is picked by scope, location and name from the subclass; DataPath and
                // Key then pick the entry inside that set.
                IKeyedValues iKeyedValues = DataRegistry.OpenKeyedValueSet(DataScope, Location, Name);
                iKeyedValues.SetValue(DataPath, Key, Value);
            }
            catch (Exception ex)
            {
                _installContext.LogMessage(string.Format(Strings.CaughtExceptionDuringDataRegistryInstallerInstallFormat, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Deletes the key from within the Desktop Data Registry.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                // Uninstall removes only this Key under DataPath; any other entries in the same
                // set are kept.
                base.Uninstall(savedState);

                IKeyedValues iKeyedValues = DataRegistry.OpenKeyedValueSet(DataScope, Location, Name);
				iKeyedValues.RemoveKey(DataPath, Key);
            }
            catch (Exception ex)
            {
                _installContext.LogMessage(string.Format(Strings.CaughtExceptionDuringDataRegistryInstallerUnInstallFormat, ex.Message, ex.StackTrace));
            }
        }        
        #endregion
    }

    /// <summary>
    /// Handles the Common Desktop\Settings\Settings data registry set.
    /// </summary>
    public abstract class DesktopSettingsInstaller : DataRegistryInstaller
    {
        protected DesktopSettingsInstaller()
        {}

        #region Protected Properties
        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.DataScope
        /// </summary>
        protected override DataScope DataScope
        {
            get { return DataScope.Machine; }
        }

        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.Location
        /// </summary>
        protected override string Location
        {
            // Written with escaped backslashes, so the actual location is Common Desktop\Settings.
            get { return "Common Desktop\\Settings"; }
        }

        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.Name
        /// </summary>
        protected override string Name
        {
            get { return "Settings"; }
        }
        #endregion
    }

    /// <summary>
    /// Handles addition of a copyright entry under Common Desktop\Settings\Settings\Copyrights.
    /// </summary>
    public abstract class CopyrightInstaller : DesktopSettingsInstaller
    {
        protected abstract string CopyrightKey
        {
            get;
        }

        protected abstract string[] CopyrightLines
        {
            get;
        }

        protected CopyrightInstaller()
        {}

        #region Protected Properties
        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.DataPath
        /// </summary>
        protected override string DataPath
        {
            get { return "Copyrights"; }
        }

        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.Key
        /// </summary>
        protected override string Key
        {
            get { return CopyrightKey; }
        }

        /// <summary>
        /// @see Sage.Configuration.DataRegistryInstaller.Value
        /// </summary>
        protected override string Value
        {
            get 
            {
                // Lines are joined with ':' and no colon goes after the last one. For example,
                // "A", "B" and "C" become "A:B:C". An empty array gives an empty string.
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int i = 0; i < CopyrightLines.Length; i++)
                {
                    builder.Append(CopyrightLines[i]);
                    if (i != CopyrightLines.Length - 1)
                    {
                       builder.Append(':');
                    }
                
                }
                return builder.ToString();
            }
        }
        #endregion
    }

    #endregion
}


namespace VelraZo.DMInstaller
{
    #region DM Classes
    /// <summary>
    /// RunInstaller(true) lets the installer tooling find this class and run its Install and
    /// Uninstall.
    /// </summary>
    [RunInstaller(true)]
	public class DMCopyrightInstaller : Sage.Configuration.CopyrightInstaller
	{
        static readonly string[] lines = new string[] 
        { 
            "Document Management",
            "Powered by JALVOTRO-Cypress.",
            "Copyright © 2005",
            "Fabrikam Software, Inc.",
            "All rights reserved."
        };

		#region Constructors
		public DMCopyrightInstaller()
		{}
		#endregion

		#region Abstract Method Implementation
		protected override string CopyrightKey
		{
			get { return "DM"; }
		}

        protected override string[] CopyrightLines
        {
            get
            {
                return lines;
            }
        }
		#endregion
	}
    #endregion
}
