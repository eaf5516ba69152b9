/*
 * NotifyConfigurationUpdated raises ConfigurationUpdated for every subscriber.
 */
using System;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
    internal interface IConfigurationUpdateNotifier
    {
        event EventHandler<EventArgs> ConfigurationUpdated;

        void NotifyConfigurationUpdated();
    }
}
