/*
 * Wraps a UCMA user endpoint on top of the shared local endpoint wrapper. It adds wrappers for the
 * endpoint's SIP inner endpoint, its contact and group services, its presence services and its
 * conference services. The constructor rejects user endpoints whose inner endpoint is not a SIP
 * endpoint. Unregistering event handlers removes the base wrapper's handlers first and then those
 * of the contact group services wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.ContactsGroups;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    [ExcludeFromCodeCoverage]
    internal sealed class WrappedUserEndpoint : WrappedLocalEndpoint, IWrappedUserEndpoint
    {
        #region Constructors
        public WrappedUserEndpoint(UserEndpoint userEndpoint, IExecutionContext executionContext) 
            : base(userEndpoint, executionContext)
        {
            // The pattern match tests the type and binds sipEndpoint in one step. Any other inner
            // endpoint type, or a null one, fails the test and throws before any service wrapper
            // is built.
            if (!(userEndpoint.InnerEndpoint is Microsoft.Rtc.Signaling.SipEndpoint sipEndpoint))
            {
                throw new ArgumentException(
                    $"Cannot initialize user endpoint as the given endpoint is based on an unrecognised inner " +
                    $"endpoint type '{userEndpoint.InnerEndpoint}'.");
            }

            InnerEndpoint = 
                new Signaling.WrappedSipEndpoint(sipEndpoint, executionContext);
            ContactGroupServices =
                new WrappedContactGroupServices(userEndpoint.ContactGroupServices, ExecutionContext);
            PresenceServices = 
                new WrappedUserEndpointPresenceServices(userEndpoint.PresenceServices, executionContext);
            ConferenceServices = new WrappedConferenceServices(userEndpoint.ConferenceServices);
        }
        #endregion

        #region IWrappedUserEndpoint Property Implementations
        public IWrappedContactGroupServices ContactGroupServices { get; private set; }
        #endregion

        #region IEventWrapper Method Implementations
        public override void UnregisterEventHandlers()
        {
            // The base handlers are detached first. The contact group services wrapper is then
            // unregistered only if it implements IEventWrapper; otherwise the as-cast yields null
            // and ?. skips the call.
            base.UnregisterEventHandlers();
            (ContactGroupServices as IEventWrapper)?.UnregisterEventHandlers();
        }
        #endregion
    }
}
