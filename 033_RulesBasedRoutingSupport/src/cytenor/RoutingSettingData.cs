using System;
using System.Runtime.Serialization;

namespace cytenor
{
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "RoutingSettingData", Namespace = "http://CyteNor")]
    [System.Diagnostics.DebuggerStepThrough]
    public class RoutingSettingData : IExtensibleDataObject
    {
        // private var for IExtensibleDataObject
        private ExtensionDataObject extensionDataField;

        private int DueDaysField;

        private int ExpireDaysField;

        private int DueAlertDaysField;

        private int ExpireAlertDaysField;

        private string DocumentSourceField;

        private string DocumentTypeField;

        private string NameField;

        private RoutingRecipientSettingsData[] RecipientsField;

        private System.Guid RoutingSettingIdField;

        private bool SequentialField;

        private string ThresholdFieldField;

        private System.Guid FinalOwnerIdField;

        private string FinalOwnerNameField;

        private System.Guid AlternateFinalOwnerIdField;

        private string AlternateFinalOwnerNameField;

        private bool UseAlternateFinalOwnerField;

        private bool AllowRecipientsToForwardField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember]
        public int DueDays
        {
            get
            {
                return this.DueDaysField;
            }
            set
            {
                this.DueDaysField = value;
            }
        }

        [DataMember]
        public int ExpireDays
        {
            get
            {
                return this.ExpireDaysField;
            }
            set
            {
                this.ExpireDaysField = value;
            }
        }

        [DataMember]
        public int DueAlertDays
        {
            get
            {
                return this.DueAlertDaysField;
            }
            set
            {
                this.DueAlertDaysField = value;
            }
        }

        [DataMember]
        public int ExpireAlertDays
        {
            get
            {
                return this.ExpireAlertDaysField;
            }
            set
            {
                this.ExpireAlertDaysField = value;
            }
        }

        [DataMember]
        public string DocumentSource
        {
            get
            {
                return this.DocumentSourceField;
            }
            set
            {
                this.DocumentSourceField = value;
            }
        }

        [DataMember]
        public string DocumentType
        {
            get
            {
                return this.DocumentTypeField;
            }
            set
            {
                this.DocumentTypeField = value;
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [DataMember]
        public RoutingRecipientSettingsData[] Recipients
        {
            get
            {
                return this.RecipientsField;
            }
            set
            {
                this.RecipientsField = value;
            }
        }

        [DataMember]
        public System.Guid RoutingSettingId
        {
            get
            {
                return this.RoutingSettingIdField;
            }
            set
            {
                this.RoutingSettingIdField = value;
            }
        }

        [DataMember]
        public bool Sequential
        {
            get
            {
                return this.SequentialField;
            }
            set
            {
                this.SequentialField = value;
            }
        }

        [DataMember]
        public string ThresholdField
        {
            get
            {
                return this.ThresholdFieldField;
            }
            set
            {
                this.ThresholdFieldField = value;
            }
        }

        [DataMember]
        public System.Guid FinalOwnerId
        {
            get
            {
                return this.FinalOwnerIdField;
            }
            set
            {
                this.FinalOwnerIdField = value;
            }
        }

        [DataMember]
        public string FinalOwnerName
        {
            get
            {
                return this.FinalOwnerNameField;
            }
            set
            {
                this.FinalOwnerNameField = value;
            }
        }

        [DataMember]
        public System.Guid AlternateFinalOwnerId
        {
            get
            {
                return this.AlternateFinalOwnerIdField;
            }
            set
            {
                this.AlternateFinalOwnerIdField = value;
            }
        }

        [DataMember]
        public string AlternateFinalOwnerName
        {
            get
            {
                return this.AlternateFinalOwnerNameField;
            }
            set
            {
                this.AlternateFinalOwnerNameField = value;
            }
        }

        [DataMember]
        public bool UseAlternateFinalOwner
        {
            get
            {
                return this.UseAlternateFinalOwnerField;
            }
            set
            {
                this.UseAlternateFinalOwnerField = value;
            }
        }

        [DataMember]
        public bool AllowRecipientsToForward
        {
            get
            {
                return this.AllowRecipientsToForwardField;
            }
            set
            {
                this.AllowRecipientsToForwardField = value;
            }
        }
    }
}
