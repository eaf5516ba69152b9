using System;
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// <see cref="IServerTimeOffsetHelper" /> implementation.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Few dependencies.")]
    internal sealed class ServerTimeOffsetHelper : IServerTimeOffsetHelper
    {
        private readonly IEndpointResolver<IWrappedGroupChatEndpoint> endpointResolver;
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Null until the endpoint is first established; both conversions throw while it is unset,
        /// and every later establishment overwrites it.
        /// </summary>
        private TimeSpan? serverTimeOffset;

        /// <summary>
        /// Initializes a new <see cref="ServerTimeOffsetHelper" /> instance.
        /// </summary>
        /// <param name="endpointResolver">The wrapper endpoint resolver the helper can subscribe to obtain an establishment notification from.</param>
        /// <param name="timestampProvider">The timestamp provider the helper can use to synchronize local time and remote server time.</param>
        public ServerTimeOffsetHelper(IEndpointResolver<IWrappedGroupChatEndpoint> endpointResolver, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(endpointResolver, nameof(endpointResolver));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            this.endpointResolver = endpointResolver;
            // Subscribed in the constructor, so the offset can only be set by an establishment
            // raised after construction; Dispose removes this handler.
            endpointResolver.EndpointEstablished += OnGroupChatEndpointEstablished;

            this.timestampProvider = timestampProvider;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            endpointResolver.EndpointEstablished -= OnGroupChatEndpointEstablished;
        }

        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">Thrown if the server time offset has not been initialized yet.</exception>
        public DateTimeOffset ConvertGroupChatServerToLocalTime(DateTime groupChatServerTime)
        {
            if (!serverTimeOffset.HasValue)
            {
                throw new InvalidOperationException("Cannot convert group chat server to local time as server time offset helper has not been initialized yet.");
            }

            // Local kind is run through ToUniversalTime, while Unspecified is relabelled as UTC
            // in the same way as the server time used to compute the offset.
            if (!groupChatServerTime.Kind.Equals(DateTimeKind.Utc))
            {
                var newTime = groupChatServerTime.Kind.Equals(DateTimeKind.Local)
                    ? groupChatServerTime.ToUniversalTime()
                    : DateTime.SpecifyKind(groupChatServerTime, DateTimeKind.Utc);
                Logger.Verbose("Calculating group chat server time from local time by first forcing date time kind '{0}' of '{1}' to UTC - '{2}'.", groupChatServerTime.Kind, groupChatServerTime, newTime);
                groupChatServerTime = newTime;
            }

            try
            {
                // The offset is local minus server, so adding it maps server time onto the local
                // clock: server 10:00:00 with an offset of +2.5 s gives 10:00:02.500 UTC.
                return new DateTimeOffset(groupChatServerTime + serverTimeOffset.Value);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                // An out-of-range sum, such as a time near DateTime.MaxValue plus a positive
                // offset, falls back to the unshifted server time instead of failing the caller.
                Logger.Error("Could not convert group chat server time '{0}' to local time based on offset '{1}'. Returning the given server time instead. See the exception for details.", exception, groupChatServerTime, serverTimeOffset);
                return new DateTimeOffset(groupChatServerTime);
            }
        }

        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">Thrown if the server time offset has not been initialized yet.</exception>
        public DateTime ConvertLocalTimeToGroupChatServerTime(DateTimeOffset localTime)
        {
            if (!serverTimeOffset.HasValue)
            {
                throw new InvalidOperationException("Cannot convert local time to group chat server time as server time offset helper has not been initialized yet.");
            }

            var utcLocalTime = localTime.UtcDateTime;

            // Local time converted to group chat server time is not user visible and therefore just
            // calculated in throw-catch.
            try
            {
                // Subtracting reverses the mapping above: local 10:00:02.500 UTC with an offset of
                // +2.5 s gives server 10:00:00.
                return utcLocalTime - serverTimeOffset.Value;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                Logger.Error("Could not convert local time '{0}' to group chat server time based on offset '{1}'. Returning the given local time instead. See the exception for details.", exception, utcLocalTime, serverTimeOffset);
                // On overflow the UTC local time is returned unshifted.
                return utcLocalTime;
            }
        }

        // Endpoint exceptions are thrown from here and should not propagate futher than the unit that subscribes to the event.
        // Exception handling is performed by the consuming unit.
        private void OnGroupChatEndpointEstablished(object sender, EventArgs eventArgs)
        {
            // Calculate and store the difference between the current local UTC time and the group chat server time.
            var groupChatServerTime = endpointResolver.Dependency.GroupChatServices.ServerTimeUtc;
            // The server time is read before the local timestamp, so any delay between the two
            // reads ends up in the offset.
            var localTime = timestampProvider.GetUtcTimestamp();

            Logger.Verbose("Handling group chat endpoint establishment by calculating server offset from local time '{0}' and remote server time '{1}'.", localTime, groupChatServerTime);

            if (!groupChatServerTime.Kind.Equals(DateTimeKind.Utc))
            {
                Logger.Warn("Forcing remote server time to UTC as the current kind is '{0}'.", groupChatServerTime.Kind);
                // SpecifyKind only relabels the value and keeps its ticks, unlike the
                // ToUniversalTime conversion that the local timestamp receives below.
                groupChatServerTime = DateTime.SpecifyKind(groupChatServerTime, DateTimeKind.Utc);
            }

            if (!localTime.Kind.Equals(DateTimeKind.Utc))
            {
                Logger.Warn("Forcing local server time to UTC as the current kind is '{0}'.", localTime.Kind);
                localTime = localTime.ToUniversalTime();
            }

            // A positive difference means the local clock is ahead of the server, for example
            // local 12:00:01.300 minus server 12:00:00 gives +1.3 s.
            var difference = localTime - groupChatServerTime;
    
            // Expected precision is milliseconds, so the difference is rounded accordingly.
            serverTimeOffset = TimeSpan.FromMilliseconds(Math.Round(difference.TotalMilliseconds));
            Logger.Verbose("Setting server time offset as local '{0}' - remote '{1}' = '{2}'.", localTime, groupChatServerTime, serverTimeOffset);
        }
    }
}
