namespace CaldaVex.Core.Host.GroupAliases
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;

    using CaldaVex.Core.Collaboration.Connectors.GroupAlias;
    using CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192;
    using CaldaVex.Core.Collaboration.EventSourcing;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Host.Data.Database;
    using CaldaVex.Core.Host.Data.Database.EventSourcing;

    /// <summary>
    ///     Stores the events of the group alias aggregates in the group alias database (table GroupAliasEvents),
    ///     one row per event; the row's version names the event type and its payload holds the event's values.
    /// </summary>
    internal sealed class GroupAliasEventsStore : IEventsStore<BaseGroupAliasEventData>
    {
        private const string SetGroupAliasVersion = "V192SetGroupAlias";

        private const string ClearGroupAliasVersion = "V192ClearGroupAlias";

        private readonly IEventDbContextFactory dbContextFactory;

        public GroupAliasEventsStore(IEventDbContextFactory dbContextFactory)
        {
            AssertionHelper.NotNull(dbContextFactory, nameof(dbContextFactory));
            this.dbContextFactory = dbContextFactory;
        }

        public async Task AddEventsAsync(IEnumerable<AggregateEvent<BaseGroupAliasEventData>> aggregateEvents, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(aggregateEvents, nameof(aggregateEvents));

            await ExecuteAsync(async context =>
            {
                foreach (var aggregateEvent in aggregateEvents)
                {
                    context.Events.Add(ToEntity(aggregateEvent));
                }

                return await context.SaveChangesAsync(cancellationToken);
            });
        }

        public Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsAsync(string aggregateId, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(aggregateId, nameof(aggregateId));
            return QueryAsync(events => events.Where(e => e.AggregateId == aggregateId).OrderBy(e => e.EventId), cancellationToken);
        }

        public Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsSinceAsync(string aggregateId, long eventId, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(aggregateId, nameof(aggregateId));
            return QueryAsync(events => events.Where(e => e.AggregateId == aggregateId && e.EventId > eventId).OrderBy(e => e.EventId), cancellationToken);
        }

        public Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsSinceAsync(long globalEventId, CancellationToken cancellationToken)
        {
            return QueryAsync(events => events.Where(e => e.GlobalEventId > globalEventId).OrderBy(e => e.GlobalEventId), cancellationToken);
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return "[Group Alias Events Store]";
        }

        private static EventEntity ToEntity(AggregateEvent<BaseGroupAliasEventData> aggregateEvent)
        {
            var data = aggregateEvent.AggregateEventData;
            var payload = new XElement("GroupAliasEvent", new XAttribute("userId", data.UserId));
            string version;
            if (data is V192SetGroupAliasEventData set)
            {
                version = SetGroupAliasVersion;
                payload.Add(new XAttribute("alias", set.Alias));
            }
            else if (data is V192ClearGroupAliasEventData)
            {
                version = ClearGroupAliasVersion;
            }
            else
            {
                throw new EventsStoreOperationException(string.Format("Cannot store group alias event data '{0}' of an unknown type.", data), null, EventsStoreOperationFailureReason.Serialization);
            }

            return new EventEntity
            {
                AggregateId = aggregateEvent.AggregateId,
                EventId = aggregateEvent.EventId,
                Timestamp = aggregateEvent.Timestamp,
                RequestId = aggregateEvent.RequestId,
                Context = aggregateEvent.Context,
                Version = version,
                EventPayload = payload.ToString(SaveOptions.DisableFormatting)
            };
        }

        private static AggregateEvent<BaseGroupAliasEventData> FromEntity(EventEntity entity)
        {
            XElement payload;
            try
            {
                payload = XElement.Parse(entity.EventPayload);
            }
            catch (XmlException ex)
            {
                throw new EventsStoreOperationException(string.Format("Cannot read group alias event '{0}' as its payload is not valid.", entity.GlobalEventId), ex, EventsStoreOperationFailureReason.InvalidData);
            }

            var userId = (string)payload.Attribute("userId");
            BaseGroupAliasEventData data = entity.Version == SetGroupAliasVersion ? new V192SetGroupAliasEventData((string)payload.Attribute("alias"), userId)
                : entity.Version == ClearGroupAliasVersion ? (BaseGroupAliasEventData)new V192ClearGroupAliasEventData(userId)
                : throw new EventsStoreOperationException(string.Format("Cannot read group alias event '{0}' of unknown version '{1}'.", entity.GlobalEventId, entity.Version), null, EventsStoreOperationFailureReason.InvalidData);
            return new AggregateEvent<BaseGroupAliasEventData>(entity.GlobalEventId, entity.EventId, entity.AggregateId, entity.RequestId, entity.Timestamp, entity.Context, data);
        }

        private async Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> QueryAsync(Func<IQueryable<EventEntity>, IQueryable<EventEntity>> query, CancellationToken cancellationToken)
        {
            var entities = await ExecuteAsync(context => context.Events.QueryAsync(query, cancellationToken));
            return entities.Select(FromEntity).ToList();
        }

        private async Task<T> ExecuteAsync<T>(Func<IEventDbContext, Task<T>> operation)
        {
            try
            {
                using (var context = this.dbContextFactory.Create())
                {
                    return await operation(context);
                }
            }
            catch (DatabaseOperationException ex)
            {
                var reason = ex.FailureReason == DatabaseOperationFailureReason.UniqueKeyViolated || ex.FailureReason == DatabaseOperationFailureReason.ConcurrentUpdate
                    ? EventsStoreOperationFailureReason.Concurrency
                    : EventsStoreOperationFailureReason.Infrastructure;
                throw new EventsStoreOperationException("The group alias events store could not reach its database. See the inner exception for details.", ex, reason);
            }
        }
    }
}
