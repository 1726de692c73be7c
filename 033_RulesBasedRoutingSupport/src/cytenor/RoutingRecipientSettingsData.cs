using System;
using System.Runtime.Serialization;

namespace cytenor
{
    [DataContract(Name = "RoutingRecipientSettingsData", Namespace = "http://CyteNor")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public class RoutingRecipientSettingsData : IExtensibleDataObject
    {
        // private var for IExtensibleDataObject
        private ExtensionDataObject extensionDataField;

        private System.Guid AlternateOwnerIdField;

        private string AlternateRecipientNameField;

        private System.Guid RecipientIdField;

        private string RecipientNameField;

        private System.Guid RoutingRecipientIdField;

        private double ThresholdMaxField;

        private bool UseThresholdMaxField;

        private double ThresholdMinField;

        private bool UseThresholdMinField;

        private bool UseAlternateField;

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
        public System.Guid AlternateOwnerId
        {
            get
            {
                return this.AlternateOwnerIdField;
            }
            set
            {
                this.AlternateOwnerIdField = value;
            }
        }

        [DataMember]
        public string AlternateRecipientName
        {
            get
            {
                return this.AlternateRecipientNameField;
            }
            set
            {
                this.AlternateRecipientNameField = value;
            }
        }

        [DataMember]
        public System.Guid RecipientId
        {
            get
            {
                return this.RecipientIdField;
            }
            set
            {
                this.RecipientIdField = value;
            }
        }

        [DataMember]
        public string RecipientName
        {
            get
            {
                return this.RecipientNameField;
            }
            set
            {
                this.RecipientNameField = value;
            }
        }

        [DataMember]
        public System.Guid RoutingRecipientId
        {
            get
            {
                return this.RoutingRecipientIdField;
            }
            set
            {
                this.RoutingRecipientIdField = value;
            }
        }

        [DataMember]
        public double ThresholdMax
        {
            get
            {
                return this.ThresholdMaxField;
            }
            set
            {
                this.ThresholdMaxField = value;
            }
        }

        [DataMember]
        public bool UseThresholdMax
        {
            get
            {
                return this.UseThresholdMaxField;
            }
            set
            {
                this.UseThresholdMaxField = value;
            }
        }

        [DataMember]
        public double ThresholdMin
        {
            get
            {
                return this.ThresholdMinField;
            }
            set
            {
                this.ThresholdMinField = value;
            }
        }

        [DataMember]
        public bool UseThresholdMin
        {
            get
            {
                return this.UseThresholdMinField;
            }
            set
            {
                this.UseThresholdMinField = value;
            }
        }

        [DataMember]
        public bool UseAlternate
        {
            get
            {
                return this.UseAlternateField;
            }
            set
            {
                this.UseAlternateField = value;
            }
        }
    }
}
