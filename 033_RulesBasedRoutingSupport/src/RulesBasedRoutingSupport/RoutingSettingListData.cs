/*
 * Carries one routing setting's list fields as plain settable properties.
 * RoutingSettingHelper.GetAllRoutingSettings builds one of these for each stored setting, with
 * owner ids already converted to Guid values.
 */
using System;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// There is no validation anywhere: every property accepts any value, and the constructor
    /// passes its arguments straight to the setters.
    /// </summary>
    public class RoutingSettingListData
    {
        private bool _inActive;
        private Guid _id;
        private string _name;
        private bool _isSequential;
        private string _docType;
        private string _thresHold;
        /// <summary>
        /// Holds Guid.Empty when the source setting had no final owner id, as the helper fills it
        /// in; AltFinalOwner follows the same rule.
        /// </summary>
        private Guid _finalOwner;
        private Guid _altFinalOwner;
        /// <summary>
        /// The day counts are long and unchecked, so zero or negative values are kept exactly as
        /// given.
        /// </summary>
        private long _dueAlertDays;
        private long _expAlertDays;
        private long _dueDays;
        private long _expDays;
        private bool _allowFwd;
        /// <summary>
        /// Passed through unchanged from the source setting; its format is not interpreted here.
        /// </summary>
        private string _advancedFilterCriteria;

        #region Getters & Setters
        public bool InActive
        {
            get { return _inActive; }
            set { _inActive = value; }
        }

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IsSequential
        {
            get { return _isSequential; }
            set { _isSequential = value; }
        }

        public string DocumentType
        {
            get { return _docType; }
            set { _docType = value; }
        }

        /// <summary>
        /// Holds the source setting's ThresholdField string as it is.
        /// </summary>
        public string Threshold
        {
            get { return _thresHold; }
            set { _thresHold = value; }
        }

        public Guid FinalOwner
        {
            get { return _finalOwner; }
            set { _finalOwner = value; }
        }

        public Guid AltFinalOwner
        {
            get { return _altFinalOwner; }
            set { _altFinalOwner = value; }
        }

        public long DueAlertDays
        {
            get { return _dueAlertDays; }
            set { _dueAlertDays = value; }
        }

        public long ExpAlertDays
        {
            get { return _expAlertDays; }
            set { _expAlertDays = value; }
        }

        public long DueDays
        {
            get { return _dueDays; }
            set { _dueDays = value; }
        }

        public long ExpDays
        {
            get { return _expDays; }
            set { _expDays = value; }
        }

        public bool AllowForward
        {
            get { return _allowFwd; }
            set { _allowFwd = value; }
        }

        public string AdvancedFilterCriteria
        {
            get { return _advancedFilterCriteria; }
            set { _advancedFilterCriteria = value; }
        }
        #endregion

        //public constructor
        public RoutingSettingListData(Guid id, string name, bool isSequential, bool inActive, string documentType, string thresHold, long dueAlertDays, long expAlertDays, long dueDays, long expDays, Guid finalOwner, Guid altFinalOwner, bool allowFwd, string advancedFilterCriteria)
        {
            #region Set Data
            // The parameter order differs from the field order: isSequential comes before
            // inActive, and both owners come after the four day counts. Callers rely on position,
            // so any reordering must be matched at every call site.
            Id = id;
            Name = name;
            DocumentType = documentType;
            Threshold = thresHold;
            DueAlertDays = dueAlertDays;
            ExpAlertDays = expAlertDays;
            DueDays = dueDays;
            ExpDays = expDays;
            IsSequential = isSequential;
            InActive = inActive;
            FinalOwner = finalOwner;
            AltFinalOwner = altFinalOwner;
            AllowForward = allowFwd;
            AdvancedFilterCriteria = advancedFilterCriteria;
            #endregion
        }
    }
}
