using System;
using System.Runtime.Serialization;

namespace cytenor
{
    [DataContract(Name = "InvokeRoutingData", Namespace = "http://CyteNor")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public class InvokeRoutingData : IExtensibleDataObject
    {
        // private var for IExtensibleDataObject
        private ExtensionDataObject extensionDataField;

        private System.Guid SenderIdField;

        private string SenderNameField;

        private string DocumentTitleField;

        private string DocumentIdField;

        private string DocumentPathField;

        private string DocumentFileNameField;

        private string DocumentSourceField;

        private double ThresholdValueField;

        private System.DateTime ExpiresOnField;

        private System.DateTime DueOnField;

        private System.DateTime ExpireAlertOnField;

        private System.DateTime DueAlertOnField;

        private bool ExpireAlertEnabledField;

        private bool DueAlertEnabledField;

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
        public System.Guid SenderId
        {
            get
            {
                return this.SenderIdField;
            }
            set
            {
                this.SenderIdField = value;
            }
        }

        [DataMember]
        public string SenderName
        {
            get
            {
                return this.SenderNameField;
            }
            set
            {
                this.SenderNameField = value;
            }
        }

        [DataMember]
        public string DocumentTitle
        {
            get
            {
                return this.DocumentTitleField;
            }
            set
            {
                this.DocumentTitleField = value;
            }
        }

        [DataMember]
        public string DocumentId
        {
            get
            {
                return this.DocumentIdField;
            }
            set
            {
                this.DocumentIdField = value;
            }
        }

        [DataMember]
        public string DocumentPath
        {
            get
            {
                return this.DocumentPathField;
            }
            set
            {
                this.DocumentPathField = value;
            }
        }

        [DataMember]
        public string DocumentFileName
        {
            get
            {
                return this.DocumentFileNameField;
            }
            set
            {
                this.DocumentFileNameField = value;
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
        public double ThresholdValue
        {
            get
            {
                return this.ThresholdValueField;
            }
            set
            {
                this.ThresholdValueField = value;
            }
        }

        [DataMember]
        public System.DateTime ExpiresOn
        {
            get
            {
                return this.ExpiresOnField;
            }
            set
            {
                this.ExpiresOnField = value;
            }
        }

        [DataMember]
        public System.DateTime DueOn
        {
            get
            {
                return this.DueOnField;
            }
            set
            {
                this.DueOnField = value;
            }
        }

        [DataMember]
        public System.DateTime ExpireAlertOn
        {
            get
            {
                return this.ExpireAlertOnField;
            }
            set
            {
                this.ExpireAlertOnField = value;
            }
        }

        [DataMember]
        public System.DateTime DueAlertOn
        {
            get
            {
                return this.DueAlertOnField;
            }
            set
            {
                this.DueAlertOnField = value;
            }
        }

        [DataMember]
        public bool ExpireAlertEnabled
        {
            get
            {
                return this.ExpireAlertEnabledField;
            }
            set
            {
                this.ExpireAlertEnabledField = value;
            }
        }

        [DataMember]
        public bool DueAlertEnabled
        {
            get
            {
                return this.DueAlertEnabledField;
            }
            set
            {
                this.DueAlertEnabledField = value;
            }
        }
    }
}
