/*
 * Immutable chat room participant: entity GUID, SIP URI, name, and manager and presenter flags.
 * The URI and name must be non-null. The GUID is not checked, so Guid.Empty is accepted.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoomParticipant
    {
        #region Constructors

        public WrappedChatRoomParticipant(Guid entityGuid, Uri sipUri, string name, bool isManager, bool isPresenter)
        {
            AssertionHelper.NotNull(sipUri, "sipUri");
            AssertionHelper.NotNull(name, "name");

            this.EntityGuid = entityGuid;
            this.SipUri = sipUri;
            this.Name = name;
            this.IsManager = isManager;
            this.IsPresenter = isPresenter;
        }

        #endregion

        #region Properties

        public Guid EntityGuid { get; }

        public Uri SipUri { get; }

        public string Name { get; }

        public bool IsManager { get; }

        public bool IsPresenter { get; }

        #endregion
    }
}
