using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "ISageSecurityIntegrator")]
public interface ISageSecurityIntegrator
{
  [OperationContract(Action = "http://tempuri.org/ISageSecurityIntegrator/IsSageSecurityApplied",
    ReplyAction = "http://tempuri.org/ISageSecurityIntegrator/IsSageSecurityAppliedResponse")]
  string IsSageSecurityApplied();
  [OperationContract(Action = "http://tempuri.org/ISageSecurityIntegrator/SynchWithSageSecurity",
    ReplyAction = "http://tempuri.org/ISageSecurityIntegrator/SynchWithSageSecurityResponse")]
  string SynchWithSageSecurity(string xmlTypeDescriptor);
}
