using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using VelraZo.DMCommon;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class XmlPersistServiceClient : ClientBase<IXmlPersistService>, IXmlPersistService
{
    /// <summary>
    /// Creates a client using the binding and address from the DocuVault client configuration.
    /// </summary>
    public static XmlPersistServiceClient GetConfiguredInstance()
    {
        Binding binding = null;
        EndpointAddress address = null;
        DVClientConfiguration.GetBinding("IXmlPersistService", ref binding, ref address);
        return new XmlPersistServiceClient(binding, address);
    }

    public XmlPersistServiceClient()
    {
    }

    public XmlPersistServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
    {
    }

    public XmlPersistServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public XmlPersistServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public XmlPersistServiceClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    /// <remarks/>
    public string Save(string xmlTypeDescriptor, string xml)
    {
        return Channel.Save(xmlTypeDescriptor, xml);
    }

    /// <remarks/>
    public string Delete(string xmlTypeDescriptor, string filename)
    {
        return Channel.Delete(xmlTypeDescriptor, filename);
    }

    /// <remarks/>
    public string GetXmlFileInfo(string xmlTypeDescriptor, string filename)
    {
        return Channel.GetXmlFileInfo(xmlTypeDescriptor, filename);
    }

    /// <remarks/>
    public DateTime LastWrite(string category, string filename)
    {
        return Channel.LastWrite(category, filename);
    }
}
