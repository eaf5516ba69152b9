/*
 * Tracks which session configuration settings have changed on the host's model but have not yet
 * been sent, and turns them into update objects on demand. Model events mark an update type as
 * pending in a set and raise DeltaChanged only when that type was newly added. Flush removes the
 * requested pending types and, through the utilities object, builds one update per removed type
 * from the model's current values. The two Revert overloads put types back into the pending set,
 * either the types of given updates or every type whose model property is not at its default, and
 * then raise DeltaChanged. Dispose detaches the model handlers once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration
{
    /// <summary>
    ///     Creates and reverts session configuration update series for host's <see cref="ISessionConfigurationModel"/> instance.
    /// </summary>
    internal sealed class SessionConfigurationDelta : ISessionConfigurationDelta
    {
        public SessionConfigurationDelta(ISessionConfigurationModel sessionConfigModel, ISessionConfigurationDeltaUtilities sessionConfigurationDeltaUtilities)
        {
            // Both dependencies are required; the model is both read when building updates and
            // observed for changes.
            AssertionHelper.NotNull(sessionConfigModel, "sessionConfigModel");
            AssertionHelper.NotNull(sessionConfigurationDeltaUtilities, "sessionConfigurationDeltaUtilities");
            this.sessionConfigurationDeltaUtilities = sessionConfigurationDeltaUtilities;

            this.sessionConfigModel = sessionConfigModel; 
            
            // Notifications to model in order to keep track of applicable changes.
            this.sessionConfigModel.IceServersConfigurationUpdated += OnIceServersConfigurationsUpdated;
            this.sessionConfigModel.SetUserPhotoPermissionUpdated += OnSetUserPermissionUpdated;
            // The set starts empty, so a new delta has nothing to flush until a model event or a
            // Revert marks a type.
            nonFlushedSendableSessionConfigurationUpdateTypes = new HashSet<SessionConfigurationUpdateType>();
        }

        /// <see cref="ISessionConfigurationDelta.Dispose"/>
        public void Dispose()
        {
            // We only allow disposal once.
            if (!disposalFlag.TrySet())
            {
                // A second call returns here, so the handlers are never detached twice.
                return;
            }

            // Once detached, model changes no longer mark types or raise DeltaChanged, but Flush
            // and Revert still act on the existing pending set.
            sessionConfigModel.IceServersConfigurationUpdated -= OnIceServersConfigurationsUpdated;
            sessionConfigModel.SetUserPhotoPermissionUpdated -= OnSetUserPermissionUpdated;
        }

        /// <summary>
        ///     <see cref="ISessionConfigurationDelta.DeltaChanged"/>
        /// </summary>
        public event EventHandler<EventArgs> DeltaChanged;

        /// <see cref="ISessionConfigurationDelta.Flush()"/>
        public IEnumerable<ISessionConfigurationUpdate> Flush()
        {
            // Both known types are requested, so this empties the whole pending set and returns
            // one update for each type that was pending.
            return Flush(AllSessionConfigurationUpdateTypes);
        }

        /// <see cref="ISessionConfigurationDelta.Flush(IEnumerable{SessionConfigurationUpdateType})"/>
        public IEnumerable<ISessionConfigurationUpdate> Flush(IEnumerable<SessionConfigurationUpdateType> sessionConfigurationUpdateTypes)
        {
            AssertionHelper.NotNull(sessionConfigurationUpdateTypes, "sessionConfigurationUpdateTypes");

            // The Remove call inside the filter both tests and clears each type, and ToList runs
            // it exactly once. For example, requesting Ice and Photo while only Photo is pending
            // yields just Photo and leaves the set empty. A type requested twice is kept only
            // once, because the second Remove returns false.
            var flushedSessionConfigurationUpdateTypes = sessionConfigurationUpdateTypes
                .Where(sessionConfigurationUpdateType => nonFlushedSendableSessionConfigurationUpdateTypes.Remove(sessionConfigurationUpdateType)).ToList();

            // When none of the requested types was pending, the set is left unchanged and nothing
            // is sent.
            if (!flushedSessionConfigurationUpdateTypes.Any())
            {
                Logger.Verbose("Flushing empty session configuration updates for requested update types '{0}' as no update types were marked as non-flushed. The non-flushed user update types are '{1}'.",
                    string.Join(", ", sessionConfigurationUpdateTypes), nonFlushedSendableSessionConfigurationUpdateTypes.Any() ? string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes) : "<none>");
                return Enumerable.Empty<ISessionConfigurationUpdate>();
            }

            Logger.Verbose("Flushing session configuration update types '{0}' for requested update types '{1}'. The non-flushed session configuration update types are '{2}'.",
                string.Join(", ", flushedSessionConfigurationUpdateTypes), string.Join(", ", sessionConfigurationUpdateTypes), nonFlushedSendableSessionConfigurationUpdateTypes.Any() ? string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes) : "<none>");
            
            // Each update carries the model's value at flush time, not the value at the moment the
            // type was marked.
            return flushedSessionConfigurationUpdateTypes.Select(sessionConfigurationUpdateType => sessionConfigurationDeltaUtilities.CreateSendableSessionConfigurationUpdate(sessionConfigurationUpdateType, sessionConfigModel)).ToList();
        }

        /// <see cref="ISessionConfigurationDelta.Revert()"/>
        public void Revert()
        {
            // Clear since we will readd the full set of session configuration update types for non-default properties.
            nonFlushedSendableSessionConfigurationUpdateTypes.Clear();
            
            // The list is materialized before the set is refilled. For example, a model with
            // CanSetUserPhoto false and no ICE configuration gives only the photo permission type.
            var sessionConfigurationUpdateTypesToSet = sessionConfigurationDeltaUtilities.GetSessionConfigurationUpdateTypesForNonDefaultProperties(sessionConfigModel).ToList(); 

            // With every property at its default, the set stays empty and no DeltaChanged is
            // raised.
            if (!sessionConfigurationUpdateTypesToSet.Any())
            {
                Logger.Verbose("Abandoning declaring delta for session as changed as reverting of the full delta for the session did not generate any non-flushed update types for non-default properties.");
                return;
            }

            Logger.Verbose("Declaring delta for session configuration as changed as reverting of the full delta for session configuration generated non-flushed update types for all non-default properties of '{0}'.", string.Join(", ", sessionConfigurationUpdateTypesToSet));
            
            // Like the other revert, all types are recorded before DeltaChanged is raised, so
            // the owner is notified of the re-marked types.
            foreach (SessionConfigurationUpdateType sessionConfigurationUpdateType in sessionConfigurationUpdateTypesToSet)
            {
                nonFlushedSendableSessionConfigurationUpdateTypes.Add(sessionConfigurationUpdateType);
            }

            // Raised once, after all types are in the set, so a handler that flushes at once sees
            // all of them.
            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <see cref="ISessionConfigurationDelta.Revert(IEnumerable{ISessionConfigurationUpdate})"/>
        public void Revert(IEnumerable<ISessionConfigurationUpdate> sessionConfigurationUpdates)
        {
            // Each update is mapped back to its type. Types that are already pending are absorbed
            // by the set, so any number of updates of one type leaves a single entry.
            foreach (var sessionConfigUpdate in sessionConfigurationUpdates)
            {
                var sessionConfigurationUpdateType = sessionConfigurationDeltaUtilities.GetUpdateTypeFromUpdate(sessionConfigUpdate);

                // This overload raises DeltaChanged afterwards without checking whether any type
                // was newly added, unlike the model handlers.
                nonFlushedSendableSessionConfigurationUpdateTypes.Add(sessionConfigurationUpdateType);
            }

            // Always run through the above loop and only react afterwards, so that all the updates are all recorded prior to any event is raised
            // to DeltaManager, which may trigger unexpected behavior on the owner's behalf (i.e., calling Flush right away due to the delta having changed).
            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        ///     Called when handling event that ICE server configurations was updated for session (for relaying purposes of ICE).
        /// </summary>
        private void OnIceServersConfigurationsUpdated(object sender, EventArgs eventArgs)
        {
            // When the ICE type is already pending, the owner has already been told of a change,
            // so no second event is raised.
            if (!SetSessionConfigurationUpdateTypesAsNotFlushed(SessionConfigurationUpdateType.IceServerConfigurationsUpdate.ToEnumerable()))
            {
                Logger.Verbose("Abandoning declaring delta as it changed during handling of ICE servers configuration update as the corresponding update type was already marked as non-flushed. The non-flushed user update types are '{0}'.", string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes));
                return;
            }

            Logger.Verbose("Declaring session configuration delta as changed as non-flushed update type was changed from reverting ICE server configuration update. The non-flushed user update types are '{0}'.", string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes));

            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        ///     Called when handling event that user photo permission was updated for session.
        /// </summary>
        private void OnSetUserPermissionUpdated(object sender, EventArgs eventArgs)
        {
            // As with ICE servers, an event is raised only when the photo permission type moves
            // from not pending to pending.
            if (!SetSessionConfigurationUpdateTypesAsNotFlushed(SessionConfigurationUpdateType.SetUserPhotoPermissionUpdate.ToEnumerable()))
            {
                Logger.Verbose("Abandoning declaring session configuration delta as it changed during handling of setting user permission update as the corresponding update type was already marked as non-flushed. The non-flushed user update types are '{0}'.", string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes));
                return;
            }

            Logger.Verbose("Declaring session configuration delta as changed as non-flushed update type was changed from reverting setting user photo permission update. The non-flushed user update types are '{0}'.", string.Join(", ", nonFlushedSendableSessionConfigurationUpdateTypes));
            
            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        ///     Sets the given session configuration types in <see cref="nonFlushedSendableSessionConfigurationUpdateTypes"/>.
        ///     IMPORTANT: Not thread-safe; synchronize access externally.
        /// </summary>
        private bool SetSessionConfigurationUpdateTypesAsNotFlushed(IEnumerable<SessionConfigurationUpdateType> sessionConfigurationUpdateTypes)
        {
            AssertionHelper.NotNull(sessionConfigurationUpdateTypes, "sessionConfigurationUpdateTypes");

            // Add is evaluated before the accumulated value, so every type is added even after one
            // returns true. For example, with A already pending, A and B give false, then true, so
            // the result is true.
            return sessionConfigurationUpdateTypes.Aggregate(false, (current, sendableSessionConfigurationUpdateType) =>
                nonFlushedSendableSessionConfigurationUpdateTypes.Add(sendableSessionConfigurationUpdateType) || current);
        }
        
        /// <summary>
        /// Named guard that lets Dispose run its unsubscription only on the first call.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("SessionConfigurationDelta");
        
        private readonly ISessionConfigurationModel sessionConfigModel;
        /// <summary>
        /// Update types whose current model values are still owed to the receiver; each type
        /// appears at most once.
        /// </summary>
        private readonly HashSet<SessionConfigurationUpdateType> nonFlushedSendableSessionConfigurationUpdateTypes;
        private readonly ISessionConfigurationDeltaUtilities sessionConfigurationDeltaUtilities;
        /// <summary>
        /// The full set of types that the plain Flush drains; it matches the two cases handled by
        /// the utilities.
        /// </summary>
        private static readonly IEnumerable<SessionConfigurationUpdateType> AllSessionConfigurationUpdateTypes = EnumerableUtilities.CreateEnumerable(
            SessionConfigurationUpdateType.IceServerConfigurationsUpdate,
            SessionConfigurationUpdateType.SetUserPhotoPermissionUpdate);
    }
}
