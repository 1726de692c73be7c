/*
 * Internal one-method contract: implementations run an update with the passed user, adapter,
 * reader, argument and mediator, returning a string.
 */
using Cypress.DVA;
using Sage.Messaging;
using Sage.Security;

namespace VelraZo.DMBusiness
{
    internal interface IDVAUpdate
    {
        string DoUpdate(ImpersonateUser user, CypressDvaAdapterDocuments adapter, MessageTypeDescriptorReader reader, object msgArg,
                        ConfigurationMediatorLight configMed);
    }
}
