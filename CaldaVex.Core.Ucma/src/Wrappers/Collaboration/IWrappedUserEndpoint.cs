/*
 * Declares a user endpoint: a local endpoint that also exposes contact and group services.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedUserEndpoint : IWrappedLocalEndpoint, IEventWrapper
    {
        IWrappedContactGroupServices ContactGroupServices { get; }
    }
}
