// Stand-in, in process, for the presence store of the Skype for Business server that Microsoft UCMA 5.0 endpoints
// publish to and subscribe at: categories per SIP URI, the aggregated state (the user state when one is set, else the
// most available machine state of the user's endpoints), and notifications to owner and watchers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.Presence;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        private readonly Dictionary<string, PresenceRecord> presence = new Dictionary<string, PresenceRecord>(StringComparer.Ordinal);
        private readonly List<RemotePresenceView> views = new List<RemotePresenceView>();

        /// <summary>Sets the availability (e.g. 3500 online, 6500 busy) a user stands at without any endpoint publishing it.</summary>
        public void SetPresence(string uri, int availability, string activityToken = null)
        {
            var activity = activityToken == null ? null : new PresenceActivity(new List<LocalizedString>()) { ActivityToken = activityToken };
            Publish(uri, null, new List<PresenceCategory> { new PresenceState(PresenceStateType.UserState, availability, activity) { IsManual = true } });
        }

        /// <summary>Stores what <paramref name="publisher"/> (null: the server itself) publishes for <paramref name="uri"/>.</summary>
        internal void Publish(string uri, LocalEndpoint publisher, List<PresenceCategory> categories)
        {
            string key = Normalize(uri);
            lock (syncRoot)
            {
                PresenceRecord record = GetRecord(key);
                foreach (PresenceCategory category in categories)
                {
                    switch (category)
                    {
                        case PresenceCategoryWithMetaData withMetaData:
                            record.Categories.TryGetValue(withMetaData.Key, out PresenceCategoryWithMetaData old);
                            record.Categories[withMetaData.Key] = withMetaData.CopyWith((old?.Version ?? 0) + 1, DateTime.UtcNow);
                            record.Publishers[withMetaData.Key] = publisher;
                            if (withMetaData.Category is PresenceState published && published.StateType == PresenceStateType.UserState)
                            {
                                record.UserState = published;
                            }
                            break;
                        case PresenceState state when state.StateType == PresenceStateType.UserState:
                            record.UserState = state.ExpiryTime == 0 ? null : state;
                            break;
                        case PresenceState state:
                            // A machine state is its endpoint's own, kept apart from the user state and the other endpoints'.
                            if (state.ExpiryTime == 0) { record.MachineStates.Remove(publisher); } else { record.MachineStates[publisher] = state; }
                            break;
                        case Note note:
                            if (note.NoteType == NoteType.OutOfOffice) { record.OutOfOfficeNote = note; } else { record.PersonalNote = note; }
                            break;
                        default:
                            var placed = new PresenceCategoryWithMetaData(0, 2, category);
                            record.Categories.TryGetValue(placed.Key, out PresenceCategoryWithMetaData previous);
                            record.Categories[placed.Key] = placed.CopyWith((previous?.Version ?? 0) + 1, DateTime.UtcNow);
                            break;
                    }
                }
            }
            NotifyPresence(key);
        }

        internal void DeletePresence(string uri, List<PresenceCategoryWithMetaData> categories)
        {
            string key = Normalize(uri);
            lock (syncRoot)
            {
                PresenceRecord record = GetRecord(key);
                foreach (PresenceCategoryWithMetaData category in categories)
                {
                    record.Categories.Remove(category.Key);
                    record.Publishers.Remove(category.Key);
                }
            }
            NotifyPresence(key);
        }

        internal void AcknowledgeSubscriber(string ownerUri, string subscriberId)
        {
            lock (syncRoot)
            {
                GetRecord(Normalize(ownerUri)).AcknowledgedWatchers.Add(Normalize(subscriberId));
            }
        }

        internal PresenceSnapshot GetSnapshot(string uri)
        {
            string key = Normalize(uri);
            lock (syncRoot)
            {
                PresenceRecord record = GetRecord(key);
                bool online = registry.TryGetValue(key, out List<LocalEndpoint> endpoints) && endpoints.Count > 0;
                RemoveExpiredCategories(record, online ? endpoints : new List<LocalEndpoint>());
                PresenceState user = record.UserState;
                PresenceState machine = record.MachineStates.Values.Where(m => m.AvailabilityValue > 0).OrderBy(m => m.AvailabilityValue).FirstOrDefault();
                PresenceState aggregated = user != null && (online || user.IsManual) ? user : machine;
                int availability = aggregated?.AvailabilityValue ?? (online ? 3500 : 18500);
                directory.TryGetValue(key, out StandInUser person);
                return new PresenceSnapshot
                {
                    Aggregate = new AggregateState(availability, aggregated?.Activity, aggregated?.DeviceType ?? DeviceType.Computer, aggregated?.IsManual ?? false, aggregated?.LastActive ?? DateTime.UtcNow),
                    Categories = new ReadOnlyCollection<PresenceCategoryWithMetaData>(record.Categories.Values.ToList()),
                    ContactCard = new ContactCard(person?.DisplayName, person?.Email),
                    PersonalNote = record.PersonalNote,
                    OutOfOfficeNote = record.OutOfOfficeNote,
                    Services = new Services(online ? ServiceCapabilitySupport.Enabled : ServiceCapabilitySupport.Disabled),
                    UserState = user
                };
            }
        }

        internal void Subscribe(RemotePresenceView view, List<string> uris)
        {
            lock (syncRoot)
            {
                if (!views.Contains(view))
                {
                    views.Add(view);
                }
            }
            view.Notify(uris.Select(u => new RemotePresentityNotification(u, GetSnapshot(u))));
            foreach (string uri in uris)
            {
                NotifyWatchers(Normalize(uri));
            }
        }

        internal void Unsubscribe(RemotePresenceView view, List<string> uris)
        {
            foreach (string uri in uris)
            {
                NotifyWatchers(Normalize(uri));
            }
        }

        partial void OnRegistrationChanged(string uri)
        {
            NotifyPresence(uri);
        }

        private void NotifyPresence(string key)
        {
            PresenceSnapshot snapshot = GetSnapshot(key);
            List<LocalEndpoint> owners;
            List<RemotePresenceView> watching;
            lock (syncRoot)
            {
                owners = registry.TryGetValue(key, out List<LocalEndpoint> endpoints) ? endpoints.ToList() : new List<LocalEndpoint>();
                watching = views.Where(v => v.IsSubscribedTo(key)).ToList();
            }
            foreach (LocalEndpoint owner in owners)
            {
                owner.LocalOwnerPresence.Notify(snapshot);
            }
            foreach (RemotePresenceView view in watching)
            {
                view.Notify(new[] { new RemotePresentityNotification(key, snapshot) });
            }
        }

        private void NotifyWatchers(string key)
        {
            List<Subscriber> watchers;
            List<LocalEndpoint> owners;
            lock (syncRoot)
            {
                PresenceRecord record = GetRecord(key);
                watchers = views.Where(v => v.IsSubscribedTo(key)).Select(v => v.Endpoint).GroupBy(e => Normalize(e.OwnerUri))
                    .Select(g => new Subscriber(g.Key, g.First().OwnerDisplayName) { IsAcknowledged = record.AcknowledgedWatchers.Contains(g.Key) }).ToList();
                owners = registry.TryGetValue(key, out List<LocalEndpoint> endpoints) ? endpoints.ToList() : new List<LocalEndpoint>();
            }
            foreach (LocalEndpoint owner in owners)
            {
                owner.LocalOwnerPresence.NotifyWatchers(watchers);
            }
        }

        /// <summary>
        /// Drops categories whose life is over: Endpoint ones once their publisher is gone, User ones once no endpoint of
        /// the user is registered, Time ones once their seconds ran out; and the machine states of endpoints that are gone.
        /// </summary>
        private static void RemoveExpiredCategories(PresenceRecord record, List<LocalEndpoint> registered)
        {
            foreach (LocalEndpoint gone in record.MachineStates.Keys.Where(e => !registered.Contains(e)).ToList())
            {
                record.MachineStates.Remove(gone);
            }
            DateTime now = DateTime.UtcNow;
            foreach (PresenceCategoryWithMetaData category in record.Categories.Values.ToList())
            {
                record.Publishers.TryGetValue(category.Key, out LocalEndpoint publisher);
                bool expired = (category.ExpiryPolicy == ExpiryPolicy.Endpoint && publisher != null && !registered.Contains(publisher))
                    || (category.ExpiryPolicy == ExpiryPolicy.User && registered.Count == 0)
                    || (category.ExpiryPolicy == ExpiryPolicy.Time && category.Expires >= 0 && category.PublishTime.AddSeconds(category.Expires) < now);
                if (expired)
                {
                    record.Categories.Remove(category.Key);
                    record.Publishers.Remove(category.Key);
                }
            }
        }

        private PresenceRecord GetRecord(string key)
        {
            if (!presence.TryGetValue(key, out PresenceRecord record))
            {
                presence[key] = record = new PresenceRecord();
            }
            return record;
        }

        private sealed class PresenceRecord
        {
            public readonly Dictionary<string, PresenceCategoryWithMetaData> Categories = new Dictionary<string, PresenceCategoryWithMetaData>(StringComparer.Ordinal);
            public readonly HashSet<string> AcknowledgedWatchers = new HashSet<string>(StringComparer.Ordinal);
            public readonly Dictionary<string, LocalEndpoint> Publishers = new Dictionary<string, LocalEndpoint>(StringComparer.Ordinal);
            public readonly Dictionary<LocalEndpoint, PresenceState> MachineStates = new Dictionary<LocalEndpoint, PresenceState>();
            public PresenceState UserState;
            public Note PersonalNote;
            public Note OutOfOfficeNote;
        }
    }
}
