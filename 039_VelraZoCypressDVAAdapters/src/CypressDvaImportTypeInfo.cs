/*
 * Pairs a DVA import type with a priority equal to that type's integer enum value. Setting
 * ImportType is the only way the priority changes, so the two cannot drift apart.
 */
using Cypress.DVA;

namespace VelraZo.CypressDVAAdapters
{
    public class CypressDvaImportTypeInfo
	{
		#region members
        private DvaImportTypes _importType;
		private int _priority;
        #endregion members

        #region properties
        public DvaImportTypes ImportType
        {
            get { return _importType; }
            set
            {
                _importType = value;
                // Priority has no setter, so this line keeps it in step with the type.
                _priority = (int)_importType;
            }
        }

        public int Priority
        {
            get { return _priority; }
        }
        #endregion properties

        #region constructors
        private CypressDvaImportTypeInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressDvaImportTypeInfo"/> class.
		/// </summary>
        /// <param name="importType">The DVA import type.</param>
        public CypressDvaImportTypeInfo(DvaImportTypes importType)
		{
            // Assigns through the property rather than the field so the priority is derived too.
            ImportType = importType;
		} 
		#endregion constructors
	}
}
