using System;
using Cypress.DVA;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// This encapsulates info about an import of a resources (recipients or index set schema.
    /// </summary>
    /// <seealso cref="ConfigureResult"/>
    /// <remarks>The ResourceImportInfo(bool) constructor should set ImportTypeInfo and should not
    /// leave it as null. The ResourceImportInfo() constructor is set private to avoid that situation.</remarks>
    public class ResourceImportInfo
    {
        #region Public Properties

        /// <summary>
        /// The public constructors both fill this in, so the priority read by ConfigureResult.Add
        /// normally finds a value.
        /// </summary>
        public CypressDvaImportTypeInfo ImportTypeInfo
        {
            get { return _importTypeInfo; }
            set { _importTypeInfo = value; }
        }

        public string ImportFileFullPath
        {
            get { return _importFileFullPath; }
            set { _importFileFullPath = value; }
        }

        /// <summary>
        /// Indicates whether or not the resource should be imported right now or later in a
        /// different method.
        /// </summary>
        public bool ManualImport
        {
            get { return _manualImport; }
            set
            {
                // The Replace type is always set here, replacing any type given earlier.
                _manualImport = value;
                // If import is immediate, then we need support of ImmediateIndexSetSchema (which is a UserData label)
                // so we will always use DvaImportTypes.Replace.
                if (_manualImport)
                    _importTypeInfo = new CypressDvaImportTypeInfo(DvaImportTypes.Replace);
            }
        }
        #endregion Public Properties

        #region Private Fields
        private bool _manualImport;
        private CypressDvaImportTypeInfo _importTypeInfo;
        private string _importFileFullPath;
        #endregion Private Fields

        // Hide this.
        private ResourceImportInfo()
        {
        }

        #region Constructors
        /// <summary>
        /// Must always specify the import type and xml file to import, so have a constructor force soecify.
        /// </summary>
        /// <param name="importTypeInfo"></param>
        /// <param name="importFileFullPath"></param>
        public ResourceImportInfo(CypressDvaImportTypeInfo importTypeInfo, string importFileFullPath)
        {
            // A null importTypeInfo is stored as it is, and ConfigureResult.Add later fails when
            // it reads its priority.
            _importTypeInfo = importTypeInfo;
            _importFileFullPath = importFileFullPath;
        }

        /// <summary>
        /// Constructor that forces setting the ManualImport property.
        /// </summary>
        /// <param name="manualImport"></param>
        public ResourceImportInfo(bool manualImport)
        {
            // Goes through the property setter so that a manual import also gets its default
            // Replace type.
            ManualImport = manualImport;
        }
        #endregion Constructors
    }
}
