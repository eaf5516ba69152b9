using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration
{
    /// <summary>
    /// Tracks session configuration changes. Flush can be limited to chosen update types, and
    /// Revert must run at the end of each command.
    /// </summary>
    internal interface ISessionConfigurationDelta : IDisposable
    {
        /// <summary>
        /// Carries no reason metadata; the consumer must call Flush to learn what changed.
        /// </summary>
        event EventHandler<EventArgs> DeltaChanged;

        /// <summary>
        /// <para>
        /// Get a list of the updates that need to be applied and stores the current snapshot of the model,
        /// so that only changes since the last call to this method will be returned again if Flush is called.
        /// </para>
        /// <para>
        /// If no changes have occurred since the last time this method was called, an empty list will be returned.
        /// </para>
        /// </summary>
        /// <returns>
        /// The updates that need to be applied.
        /// </returns>
        IEnumerable<ISessionConfigurationUpdate> Flush();

        /// <summary>
        /// <para>
        /// Get a list of the updates of a specific type that need to be applied and stores the current snapshot of the model,
        /// so that only changes since the last call to this method will be returned again if Flush is called.
        /// </para>
        /// <para>
        /// If no changes have occurred since the last time this method was called, an empty list will be returned.
        /// </para>
        /// </summary>
        /// <returns>
        /// The updates that need to be applied.
        /// </returns>
        IEnumerable<ISessionConfigurationUpdate> Flush(IEnumerable<SessionConfigurationUpdateType> sessionConfigurationUpdateTypes);

        /// <summary>
        /// Revert to the state defined in <paramref name="sessionConfigurationUpdates"/>.
        /// </summary>
        /// <param name="sessionConfigurationUpdates">
        /// The updates that will be used to revert back to.
        /// </param>
        void Revert(IEnumerable<ISessionConfigurationUpdate> sessionConfigurationUpdates);

        /// <summary>
        /// Revert back to the last state that was stored.
        /// This method should always be called at the end of processing a command.
        /// </summary>
        void Revert();
    }
}
