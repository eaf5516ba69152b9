/*
 * Forwards property-change notifications from a UCMA instant messaging MCU session to subscribers
 * of a wrapper event. The constructor attaches a handler to the session's PropertiesChanged event.
 * Each notification is converted with ToWrapped and raised as PropertiesChangedEvent.
 * UnregisterEventHandlers detaches that handler, which stops the forwarding.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    [ExcludeFromCodeCoverage]
    internal sealed class WrappedInstantMessagingMcuSession : IWrappedInstantMessagingMcuSession
    {
        #region Constructors
        public WrappedInstantMessagingMcuSession(InstantMessagingMcuSession instantMessagingMcuSession)
        {
            // Checked before the subscription below, because attaching a handler to a null session
            // would throw a NullReferenceException.
            AssertionHelper.NotNull(instantMessagingMcuSession, "instantMessagingMcuSession");

            InstantMessagingMcuSession = instantMessagingMcuSession;
            // From here on the session holds a delegate to this wrapper, so the wrapper stays
            // reachable and keeps forwarding until UnregisterEventHandlers is called.
            InstantMessagingMcuSession.PropertiesChanged += OnInstantMessagingMcuSessionPropertiesChanged;
        }
        #endregion

        #region Events
        public event EventHandler<WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs>
            PropertiesChangedEvent;
        #endregion

        #region Properties
        public InstantMessagingMcuSession InstantMessagingMcuSession { get; private set; }
        #endregion

        #region Public Methods
        public void UnregisterEventHandlers()
        {
            InstantMessagingMcuSession.PropertiesChanged -= OnInstantMessagingMcuSessionPropertiesChanged;
        }
        #endregion

        #region Event Handlers
        private void OnInstantMessagingMcuSessionPropertiesChanged(
            Object sender, PropertiesChangedEventArgs<InstantMessagingMcuSessionProperties>
            propertiesChangedEventArgs)
        {
            // Passing the event field by ref lets SafeRaise read the subscriber list at raise
            // time. The UCMA event arguments are first converted to the wrapper type with
            // ToWrapped.
            EventUtilities.SafeRaise(
                this, ref PropertiesChangedEvent, propertiesChangedEventArgs.ToWrapped());
        }
        #endregion
    }
}
