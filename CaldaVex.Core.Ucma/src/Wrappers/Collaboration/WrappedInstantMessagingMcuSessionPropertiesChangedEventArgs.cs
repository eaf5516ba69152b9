using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate that the settings of an instant
    /// messaging Multipoint Control Unit (MCU) session on a Skype for Business Server have changed.
    /// </summary>
    public sealed class WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs"/> class.
        /// </summary>
        /// <param name="instantMessagingMcuSessionProperties">The updated settings of the instant messaging Multipoint Control Unit (MCU) session.</param>
        /// <exception cref="ArgumentNullException"><paramref name="instantMessagingMcuSessionProperties"/> is <see langword="null"/>.</exception>
        public WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs(WrappedInstantMessagingMcuSessionProperties instantMessagingMcuSessionProperties)
        {
            // The null check comes before the assignment so that handlers always receive a
            // non-null properties instance.
            AssertionHelper.NotNull(instantMessagingMcuSessionProperties, nameof(instantMessagingMcuSessionProperties));

            // The properties object is shared by reference rather than copied, so later changes to
            // it are visible to every handler that holds this event.
            this.InstantMessagingMcuSessionProperties = instantMessagingMcuSessionProperties;
        }

        /// <summary>
        /// Gets a <see cref="WrappedInstantMessagingMcuSessionProperties"/> instance that contains
        /// the updated values of an instant messaging Multipoint Control Unit (MCU) session.
        /// </summary>
        public WrappedInstantMessagingMcuSessionProperties InstantMessagingMcuSessionProperties { get; }
    }
}
