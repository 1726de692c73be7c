using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace cytenor
{
	/// <summary>
	/// Class to expose the routing date override data over the WCF service as STOA can not directly use the object.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[DataContract(Name = "RoutingSettingData", Namespace = "http://CyteNor")]
	public class RoutingDateOverrideData : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember]
		public DateTime DueOn { get; set; }

		[DataMember]
		public bool OverrideDueOn { get; set; }

		[DataMember]
		public DateTime DueAlertOn { get; set; }

		[DataMember]
		public bool DueAlertEnabled { get; set; }

		[DataMember]
		public bool OverrideDueAlertOn { get; set; }

		[DataMember]
		public DateTime ExpiresOn { get; set; }

		[DataMember]
		public bool OverrideExpiresOn { get; set; }

		[DataMember]
		public DateTime ExpresAlertOn { get; set; }

		[DataMember]
		public bool ExpireAlertEnabled { get; set; }

		[DataMember]
		public bool OverrideExpiresAlertOn { get; set; }
	}
}
