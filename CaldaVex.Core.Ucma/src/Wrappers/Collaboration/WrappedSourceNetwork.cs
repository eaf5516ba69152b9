/*
 * Source networks use the single-bit values 1, 2, 4 and 8, with None as 0.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public enum WrappedSourceNetwork
    {
        None = 0,
        PublicCloud = 1,
        Federated = 2,
        SameEnterprise = 4,
        Everyone = 8
    }

    public enum WrappedTrustedDomainMode
    {
        CommunicationServer,
        Other
    }
}
