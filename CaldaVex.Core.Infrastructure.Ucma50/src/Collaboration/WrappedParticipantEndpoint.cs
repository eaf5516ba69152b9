/*
 * Pairs a UCMA participant endpoint with the wrapped conversation participant it belongs to. It
 * exposes that participant and the endpoint's active media types. Both references are required at
 * construction and are set only there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    [ExcludeFromCodeCoverage]
    internal sealed class WrappedParticipantEndpoint : IWrappedParticipantEndpoint
    {
        #region Constructors
        public WrappedParticipantEndpoint(
            ParticipantEndpoint participantEndpoint, IWrappedConversationParticipant remoteParticipant)
        {
            // Both references are asserted non-null because the members below return or
            // dereference them without further checks.
            AssertionHelper.NotNull(participantEndpoint, "participantEndpoint");
            AssertionHelper.NotNull(remoteParticipant, "remoteParticipant");

            ParticipantEndpoint = participantEndpoint;
            RemoteParticipant = remoteParticipant;
        }
        #endregion

        #region IWrappedParticipantEndpoint Method Implementations
        public IWrappedConversationParticipant RemoteParticipant { get; private set; }
        #endregion

        #region IWrappedParticipantEndpointProperties Property Implementations
        public IEnumerable<String> ActiveMediaTypes
        {
            // The result is not cached: each read calls GetActiveMediaTypes again, so it reflects
            // the endpoint at the time of the read.
            get { return ParticipantEndpoint.GetActiveMediaTypes(); }
        }
        #endregion

        #region Properties
        internal ParticipantEndpoint ParticipantEndpoint { get; private set; }
        #endregion
    }
}
