/*
 * Declares an instant messaging Mcu session that exposes only a properties-changed event.
 */
using System;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedInstantMessagingMcuSession : IEventWrapper
    {
        event EventHandler<WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs> PropertiesChangedEvent;
    }
}
