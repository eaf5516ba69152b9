// Stand-in for Microsoft UCMA 5.0's enhanced presence (namespace Microsoft.Rtc.Collaboration.Presence): categories,
// publication by the owner, queries and subscriptions of remote views. The in-process stand-in server keeps one store
// of categories per SIP URI and pushes notifications to the owner's endpoints and to every view that subscribes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration.Presence
{
    public enum PresenceAvailability { None, Online, IdleOnline, Busy, IdleBusy, DoNotDisturb, BeRightBack, Away, Offline }

    public enum PresenceStateType { Unknown, AggregateState, AggregateEndpointState, UserState, PhoneState, EndpointState, CalendarState }

    public enum DeviceType { Undefined, Computer, DeskPhone, Mobile, Web, Custom }

    public enum ExpiryPolicy { Endpoint, Persistent, User, Time, Custom, Undefined }

    public enum NoteType { Unknown, Personal, OutOfOffice }

    public enum PublishOperation { Add, Replace, Delete }

    public enum CollaborationSubscriptionState { Idle, Subscribing, Subscribed, WaitingForRetry, Unsubscribing, Terminated }

    public enum RemotePresentitySubscriptionState { Idle, Subscribing, Subscribed, Polling, WaitingForRetry, Unsubscribing, Terminated }

    public enum RemotePresentitySubscriptionStateTransitionReason { None, SubscriptionLimitReached, AutomatedService }

    public enum ServiceCapabilitySupport { Unknown, Enabled, Disabled }

    public class LocalizedString
    {
        public LocalizedString(long lcid, string value)
        {
            Lcid = lcid;
            Value = value;
        }

        public long Lcid { get; }
        public string Value { get; }
    }

    public class PresenceActivity
    {
        public PresenceActivity(List<LocalizedString> customTokens)
        {
            CustomTokens = new ReadOnlyCollection<LocalizedString>(customTokens ?? new List<LocalizedString>());
        }

        public string ActivityToken { get; set; }
        public ReadOnlyCollection<LocalizedString> CustomTokens { get; }
        public int MinimumAvailability { get; private set; }
        public int MaximumAvailability { get; private set; }

        public void SetAvailabilityRange(int minimum, int maximum)
        {
            if (minimum > maximum)
            {
                throw new ArgumentOutOfRangeException(nameof(minimum), "The minimum availability is above the maximum.");
            }
            MinimumAvailability = minimum;
            MaximumAvailability = maximum;
        }
    }

    /// <summary>A presence category: its name and the XML of its data.</summary>
    public abstract class PresenceCategory
    {
        protected PresenceCategory(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The XML that the category stands as in a publication.</summary>
        public virtual string CreateInnerDataXml() => "<" + Name + " />";

        /// <summary>A stable instance id for <paramref name="id"/>, in the lower <paramref name="numberOfBitsInMask"/> bits.</summary>
        public static long GenerateInstanceId(string id, int numberOfBitsInMask)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }
            if (numberOfBitsInMask < 1 || numberOfBitsInMask > 32)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfBitsInMask));
            }
            // FNV-1a over the UTF-8 bytes: the same id gives the same instance in every process.
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(id))
            {
                hash = (hash ^ b) * 16777619;
            }
            long mask = numberOfBitsInMask == 32 ? uint.MaxValue : (1L << numberOfBitsInMask) - 1;
            return hash & mask;
        }

        internal static string Escape(string text) => SecurityElement.Escape(text ?? string.Empty);
    }

    /// <summary>A category given by its name and ready XML.</summary>
    public class CustomPresenceCategory : PresenceCategory
    {
        private readonly string xml;

        public CustomPresenceCategory(string categoryName, string categoryXml) : base(categoryName)
        {
            xml = categoryXml ?? throw new ArgumentNullException(nameof(categoryXml));
        }

        public override string CreateInnerDataXml() => xml;
    }

    public class Note : PresenceCategory
    {
        public Note(string message) : this(message, NoteType.Personal)
        {
        }

        internal Note(string message, NoteType noteType) : base("note")
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
            NoteType = noteType;
            PublishTime = DateTime.UtcNow;
        }

        public string Message { get; }
        public NoteType NoteType { get; }
        public DateTime PublishTime { get; internal set; }

        public override string CreateInnerDataXml()
            => "<note xmlns=\"http://schemas.microsoft.com/2006/09/sip/note\"><body type=\"" + (NoteType == NoteType.OutOfOffice ? "OOF" : "personal") + "\">" + Escape(Message) + "</body></note>";
    }

    /// <summary>The state category: availability and activity of a user, an endpoint or the aggregate.</summary>
    public class PresenceState : PresenceCategory
    {
        public PresenceState(PresenceStateType stateType, int availability, PresenceActivity activity) : base("state")
        {
            StateType = stateType;
            AvailabilityValue = availability;
            Activity = activity;
            LastActive = DateTime.UtcNow;
            StartTime = DateTime.UtcNow;
        }

        /// <summary>A new user state of 3500 (available), manual.</summary>
        public static PresenceState UserAvailable => new PresenceState(PresenceStateType.UserState, 3500, null) { IsManual = true };

        public PresenceStateType StateType { get; }
        public int AvailabilityValue { get; }
        public PresenceAvailability Availability => AggregateState.ToAvailability(AvailabilityValue);
        public PresenceActivity Activity { get; }
        public DeviceType DeviceType { get; set; } = DeviceType.Computer;
        public string EndpointLocation { get; set; }
        public bool IsManual { get; set; }
        public DateTime LastActive { get; set; }
        public string MeetingLocation { get; set; }
        public string MeetingSubject { get; set; }
        public DateTime StartTime { get; set; }
        public int ExpiryTime { get; private set; } = -1;

        public void SetExpiryTime(int seconds) => ExpiryTime = seconds;

        public override string CreateInnerDataXml()
            => "<state xmlns=\"http://schemas.microsoft.com/2006/09/sip/state\" type=\"" + (StateType == PresenceStateType.UserState ? "userState" : "machineState") + "\"" + (IsManual ? " manual=\"true\"" : string.Empty) + "><availability>" + AvailabilityValue + "</availability>" + (Activity?.ActivityToken != null ? "<activity token=\"" + Escape(Activity.ActivityToken) + "\" />" : string.Empty) + "</state>";
    }

    /// <summary>A category as published: where it stands (instance, container), its version and how long it lives.</summary>
    public class PresenceCategoryWithMetaData : PresenceCategory
    {
        private readonly PresenceCategory category;

        public PresenceCategoryWithMetaData(string categoryName, long instanceId, int containerId) : base(categoryName)
        {
            InstanceId = instanceId;
            ContainerId = containerId;
        }

        public PresenceCategoryWithMetaData(long instanceId, int containerId, PresenceCategory category) : base(category?.Name)
        {
            this.category = category ?? throw new ArgumentNullException(nameof(category));
            InstanceId = instanceId;
            ContainerId = containerId;
        }

        public long InstanceId { get; }
        public int ContainerId { get; }
        public long Version { get; internal set; }
        public DateTime PublishTime { get; internal set; }
        public int Expires { get; set; } = -1;
        public ExpiryPolicy ExpiryPolicy { get; set; } = ExpiryPolicy.Persistent;
        public PresenceCategory Category => category;

        public override string CreateInnerDataXml() => category?.CreateInnerDataXml() ?? "<" + Name + " />";

        internal string Key => Name + "/" + InstanceId + "/" + ContainerId;

        internal PresenceCategoryWithMetaData CopyWith(long version, DateTime publishTime)
        {
            var copy = category == null ? new PresenceCategoryWithMetaData(Name, InstanceId, ContainerId) : new PresenceCategoryWithMetaData(InstanceId, ContainerId, category);
            copy.Version = version;
            copy.PublishTime = publishTime;
            copy.Expires = Expires;
            copy.ExpiryPolicy = ExpiryPolicy;
            return copy;
        }
    }

    /// <summary>The aggregated state the server computes for a user.</summary>
    public class AggregateState
    {
        internal AggregateState(int availabilityValue, PresenceActivity activity, DeviceType deviceType, bool isManual, DateTime lastActive)
        {
            AvailabilityValue = availabilityValue;
            Availability = ToAvailability(availabilityValue);
            Activity = activity;
            DeviceType = deviceType;
            IsManual = isManual;
            LastActive = lastActive;
            StartTime = lastActive;
            StateType = PresenceStateType.AggregateState;
            TimeZoneName = TimeZoneInfo.Local.StandardName;
            TimeZoneBias = (long)-TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
        }

        public int AvailabilityValue { get; }
        public PresenceAvailability Availability { get; }
        public PresenceActivity Activity { get; }
        public DeviceType DeviceType { get; }
        public string EndpointLocation { get; }
        public bool IsManual { get; }
        public DateTime LastActive { get; }
        public string MeetingLocation { get; }
        public string MeetingSubject { get; }
        public DateTime StartTime { get; }
        public PresenceStateType StateType { get; }
        public long TimeZoneBias { get; }
        public string TimeZoneName { get; }

        internal static PresenceAvailability ToAvailability(int value)
        {
            if (value <= 0) return PresenceAvailability.None;
            if (value < 4500) return PresenceAvailability.Online;
            if (value < 6000) return PresenceAvailability.IdleOnline;
            if (value < 7500) return PresenceAvailability.Busy;
            if (value < 9000) return PresenceAvailability.IdleBusy;
            if (value < 12000) return PresenceAvailability.DoNotDisturb;
            if (value < 15000) return PresenceAvailability.BeRightBack;
            if (value < 18000) return PresenceAvailability.Away;
            return PresenceAvailability.Offline;
        }
    }

    public class ContactPhysicalAddress
    {
        public string AddressType { get; internal set; }
        public string CityCode { get; internal set; }
        public string Country { get; internal set; }
        public string State { get; internal set; }
        public string Street { get; internal set; }
        public string ZipCode { get; internal set; }
    }

    public class PhoneNumber
    {
        internal PhoneNumber(string phoneType, string uri)
        {
            PhoneType = phoneType;
            Uri = uri;
        }

        public string PhoneType { get; }
        public string Uri { get; }
    }

    /// <summary>The contact card category, from the server's directory.</summary>
    public class ContactCard
    {
        internal ContactCard(string displayName, string emailAddress)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
        }

        public string Company { get; internal set; }
        public string Department { get; internal set; }
        public string DisplayName { get; }
        public string EmailAddress { get; }
        public bool IsAllowedToShowPhoto { get; internal set; }
        public bool IsAutomatedService { get; internal set; }
        public string JobTitle { get; internal set; }
        public string OfficeLocation { get; internal set; }
        public string PersonalWebUrl { get; internal set; }
        public IEnumerable<PhoneNumber> PhoneNumbers { get; internal set; } = new List<PhoneNumber>();
        public string PhotoHashValue { get; internal set; }
        public ContactPhysicalAddress PhysicalAddress { get; internal set; }

        public string GetCategoryDataXml()
            => "<contactCard xmlns=\"http://schemas.microsoft.com/2006/09/sip/contactcard\"><identity><name><displayName>" + PresenceCategory.Escape(DisplayName) + "</displayName></name><email>" + PresenceCategory.Escape(EmailAddress) + "</email></identity></contactCard>";
    }

    public class Services
    {
        internal Services(ServiceCapabilitySupport instantMessagingEnabled)
        {
            InstantMessagingEnabled = instantMessagingEnabled;
        }

        public ServiceCapabilitySupport InstantMessagingEnabled { get; }
    }

    public class NotificationItem<T>
    {
        internal NotificationItem(T item, PublishOperation operation)
        {
            Item = item;
            Operation = operation;
        }

        public T Item { get; }
        public PublishOperation Operation { get; }
    }

    public class LocalPresentityNotificationEventArgs : EventArgs
    {
        internal LocalPresentityNotificationEventArgs(PresenceSnapshot snapshot)
        {
            AggregatedPresenceState = snapshot.Aggregate;
            AllCategories = snapshot.Categories;
            SelfUsageCategories = new ReadOnlyCollection<PresenceCategoryWithMetaData>(snapshot.Categories.Where(c => c.ContainerId <= 1).ToList());
            ContactCard = snapshot.ContactCard;
            PersonalNote = snapshot.PersonalNote;
            OutOfOfficeNote = snapshot.OutOfOfficeNote;
            ServiceCapabilities = snapshot.Services;
            UserPresenceState = snapshot.UserState;
        }

        public AggregateState AggregatedPresenceState { get; }
        public ReadOnlyCollection<PresenceCategoryWithMetaData> AllCategories { get; }
        public ReadOnlyCollection<PresenceCategoryWithMetaData> SelfUsageCategories { get; }
        public ContactCard ContactCard { get; }
        public PresenceState EndpointPresenceState => null;
        public Note OutOfOfficeNote { get; }
        public Note PersonalNote { get; }
        public Services ServiceCapabilities { get; }
        public PresenceState UserPresenceState { get; }
    }

    public class PresenceSubscriptionStateChangedEventArgs : EventArgs
    {
        internal PresenceSubscriptionStateChangedEventArgs(CollaborationSubscriptionState previousState, CollaborationSubscriptionState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public CollaborationSubscriptionState PreviousState { get; }
        public CollaborationSubscriptionState State { get; }
    }

    public class Subscriber
    {
        internal Subscriber(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public string ContextData { get; internal set; }
        public string DisplayName { get; }
        public string Id { get; }
        public bool IsAcknowledged { get; internal set; }
        public Microsoft.Rtc.Collaboration.SourceNetwork NetworkType { get; internal set; } = Microsoft.Rtc.Collaboration.SourceNetwork.SameEnterprise;
    }

    public class SubscriberNotificationEventArgs : EventArgs
    {
        internal SubscriberNotificationEventArgs(IEnumerable<Subscriber> watchers)
        {
            WatcherList = new Collection<Subscriber>(watchers.ToList());
        }

        public Collection<Subscriber> WatcherList { get; }
    }

    /// <summary>
    /// The presence of the endpoint's owner: what it publishes and what the server tells it back, through the
    /// subscription to its own presence that the platform holds while the endpoint is established.
    /// </summary>
    public class LocalOwnerPresence
    {
        private readonly object syncRoot = new object();
        private readonly LocalEndpoint endpoint;
        private bool subscribed;

        internal LocalOwnerPresence(LocalEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public event EventHandler<LocalPresentityNotificationEventArgs> PresenceNotificationReceived;
        public event EventHandler<PresenceSubscriptionStateChangedEventArgs> SubscriptionStateChange;
        public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

        internal LocalEndpoint Endpoint => endpoint;

        public IAsyncResult BeginPublishPresence(IEnumerable<PresenceCategory> categories, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (categories == null)
                {
                    throw new ArgumentNullException(nameof(categories));
                }
                endpoint.AssertEstablished();
                endpoint.Server.Publish(endpoint.OwnerUri, endpoint, categories.ToList());
            }, userCallback, state);
        }

        public void EndPublishPresence(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginDeletePresence(IEnumerable<PresenceCategoryWithMetaData> categories, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (categories == null)
                {
                    throw new ArgumentNullException(nameof(categories));
                }
                endpoint.AssertEstablished();
                endpoint.Server.DeletePresence(endpoint.OwnerUri, categories.ToList());
            }, userCallback, state);
        }

        public void EndDeletePresence(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginAcknowledgeSubscriber(string subscriberId, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() => endpoint.Server.AcknowledgeSubscriber(endpoint.OwnerUri, subscriberId), userCallback, state);
        }

        public void EndAcknowledgeSubscriber(IAsyncResult result) => Apm.End(result);

        /// <summary>
        /// Starts the subscription to the owner's own presence, once the endpoint is established: its first notification
        /// carries the presence as it stands, and the server's later ones follow it.
        /// </summary>
        internal void Subscribe()
        {
            lock (syncRoot)
            {
                if (subscribed || endpoint.State != LocalEndpointState.Established)
                {
                    return;
                }
                subscribed = true;
                NotifySubscriptionState(CollaborationSubscriptionState.Idle, CollaborationSubscriptionState.Subscribing);
                NotifySubscriptionState(CollaborationSubscriptionState.Subscribing, CollaborationSubscriptionState.Subscribed);
                endpoint.Server.Events.Raise(this, PresenceNotificationReceived, new LocalPresentityNotificationEventArgs(endpoint.Server.GetSnapshot(endpoint.OwnerUri)));
            }
        }

        /// <summary>Ends the subscription to the owner's own presence, when the endpoint terminates.</summary>
        internal void Unsubscribe()
        {
            lock (syncRoot)
            {
                if (!subscribed)
                {
                    return;
                }
                subscribed = false;
                NotifySubscriptionState(CollaborationSubscriptionState.Subscribed, CollaborationSubscriptionState.Unsubscribing);
                NotifySubscriptionState(CollaborationSubscriptionState.Unsubscribing, CollaborationSubscriptionState.Terminated);
            }
        }

        /// <summary>Tells the owner its presence as the server now holds it; nothing before the subscription starts.</summary>
        internal void Notify(PresenceSnapshot snapshot)
        {
            lock (syncRoot)
            {
                if (subscribed)
                {
                    endpoint.Server.Events.Raise(this, PresenceNotificationReceived, new LocalPresentityNotificationEventArgs(snapshot));
                }
            }
        }

        internal void NotifySubscriptionState(CollaborationSubscriptionState previous, CollaborationSubscriptionState next)
            => endpoint.Server.Events.Raise(this, SubscriptionStateChange, new PresenceSubscriptionStateChangedEventArgs(previous, next));

        internal void NotifyWatchers(IEnumerable<Subscriber> watchers)
            => endpoint.Server.Events.Raise(this, SubscriberNotificationReceived, new SubscriberNotificationEventArgs(watchers));
    }

    public class RemoteSubscriptionContext
    {
    }

    public class RemotePresentitySubscriptionTarget
    {
        public RemotePresentitySubscriptionTarget(string uri)
        {
            new SipUriParser(uri); // throws for what is not a SIP URI
            Uri = uri;
        }

        public string Uri { get; }
        public RemoteSubscriptionContext SubscriptionContext { get; set; }
    }

    public class RemotePresentityNotification
    {
        internal RemotePresentityNotification(string presentityUri, PresenceSnapshot snapshot)
        {
            PresentityUri = presentityUri;
            AggregatedPresenceState = snapshot.Aggregate;
            // Container 1 and below hold what only the owner reads (its preferences): subscribers see the rest.
            Categories = new ReadOnlyCollection<PresenceCategoryWithMetaData>(snapshot.Categories.Where(c => c.ContainerId > 1).ToList());
            ContactCard = snapshot.ContactCard;
            PersonalNote = snapshot.PersonalNote;
            OutOfOfficeNote = snapshot.OutOfOfficeNote;
            ServiceCapabilities = snapshot.Services;
        }

        public string PresentityUri { get; }
        public AggregateState AggregatedPresenceState { get; }
        public ReadOnlyCollection<PresenceCategoryWithMetaData> Categories { get; }
        public ContactCard ContactCard { get; }
        public Note OutOfOfficeNote { get; }
        public Note PersonalNote { get; }
        public Services ServiceCapabilities { get; }
        public Microsoft.Rtc.Collaboration.SourceNetwork SourceNetwork => Microsoft.Rtc.Collaboration.SourceNetwork.SameEnterprise;
    }

    public class RemotePresentitiesNotificationEventArgs : EventArgs
    {
        internal RemotePresentitiesNotificationEventArgs(IEnumerable<RemotePresentityNotification> notifications)
        {
            Notifications = new ReadOnlyCollection<RemotePresentityNotification>(notifications.ToList());
        }

        public ReadOnlyCollection<RemotePresentityNotification> Notifications { get; }
    }

    public class RemotePresentityStateChange
    {
        internal RemotePresentityStateChange(RemotePresentitySubscriptionState previousState, RemotePresentitySubscriptionState state, RemotePresentitySubscriptionStateTransitionReason transitionReason)
        {
            PreviousState = previousState;
            State = state;
            TransitionReason = transitionReason;
        }

        public RemotePresentitySubscriptionState PreviousState { get; }
        public RemotePresentitySubscriptionState State { get; }
        public RemotePresentitySubscriptionStateTransitionReason TransitionReason { get; }
    }

    public class RemoteSubscriptionStateChangedEventArgs : EventArgs
    {
        internal RemoteSubscriptionStateChangedEventArgs(IDictionary<RealTimeAddress, RemotePresentityStateChange> changes)
        {
            SubscriptionStateChanges = changes;
        }

        public IDictionary<RealTimeAddress, RemotePresentityStateChange> SubscriptionStateChanges { get; }
    }

    /// <summary>A view of the presence of other users: subscriptions that the server keeps notified.</summary>
    public class RemotePresenceView
    {
        private readonly HashSet<string> targets = new HashSet<string>(StringComparer.Ordinal);
        private bool terminated;

        public RemotePresenceView(LocalEndpoint endpoint)
        {
            Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
        }

        public event EventHandler<RemotePresentitiesNotificationEventArgs> PresenceNotificationReceived;
        public event EventHandler<RemoteSubscriptionStateChangedEventArgs> SubscriptionStateChanged;

        public LocalEndpoint Endpoint { get; }

        internal StandInServer Server => Endpoint.Server;

        public void StartSubscribingToPresentities(IEnumerable<RemotePresentitySubscriptionTarget> subscriptionTargets)
        {
            if (subscriptionTargets == null)
            {
                throw new ArgumentNullException(nameof(subscriptionTargets));
            }
            List<string> added = new List<string>();
            lock (targets)
            {
                if (terminated)
                {
                    throw new InvalidOperationException("The view has been terminated.");
                }
                foreach (RemotePresentitySubscriptionTarget target in subscriptionTargets)
                {
                    if (targets.Add(StandInServer.Normalize(target.Uri)))
                    {
                        added.Add(target.Uri);
                    }
                }
            }
            if (added.Count == 0)
            {
                return;
            }
            RaiseStates(added, RemotePresentitySubscriptionState.Subscribing, RemotePresentitySubscriptionState.Subscribed, RemotePresentitySubscriptionStateTransitionReason.None);
            Server.Subscribe(this, added);
        }

        public void StartUnsubscribingToPresentities(IEnumerable<string> presentityUris)
        {
            if (presentityUris == null)
            {
                throw new ArgumentNullException(nameof(presentityUris));
            }
            List<string> removed = new List<string>();
            lock (targets)
            {
                foreach (string uri in presentityUris)
                {
                    if (targets.Remove(StandInServer.Normalize(uri)))
                    {
                        removed.Add(uri);
                    }
                }
            }
            Server.Unsubscribe(this, removed);
            RaiseStates(removed, RemotePresentitySubscriptionState.Subscribed, RemotePresentitySubscriptionState.Terminated, RemotePresentitySubscriptionStateTransitionReason.None);
        }

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                List<string> removed;
                lock (targets)
                {
                    terminated = true;
                    removed = targets.ToList();
                    targets.Clear();
                }
                Server.Unsubscribe(this, removed);
                RaiseStates(removed, RemotePresentitySubscriptionState.Subscribed, RemotePresentitySubscriptionState.Terminated, RemotePresentitySubscriptionStateTransitionReason.None);
            }, userCallback, state);
        }

        public void EndTerminate(IAsyncResult result) => Apm.End(result);

        internal bool IsSubscribedTo(string normalizedUri)
        {
            lock (targets) { return targets.Contains(normalizedUri); }
        }

        internal void Notify(IEnumerable<RemotePresentityNotification> notifications)
            => Server.Events.Raise(this, PresenceNotificationReceived, new RemotePresentitiesNotificationEventArgs(notifications));

        private void RaiseStates(IEnumerable<string> uris, RemotePresentitySubscriptionState previous, RemotePresentitySubscriptionState next, RemotePresentitySubscriptionStateTransitionReason reason)
        {
            var changes = uris.ToDictionary(u => new RealTimeAddress(u), u => new RemotePresentityStateChange(previous, next, reason));
            if (changes.Count > 0)
            {
                Server.Events.Raise(this, SubscriptionStateChanged, new RemoteSubscriptionStateChangedEventArgs(changes));
            }
        }
    }

    /// <summary>Presence services of any endpoint: one-shot queries.</summary>
    public class LocalEndpointPresenceServices
    {
        internal LocalEndpointPresenceServices(LocalEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        internal LocalEndpoint Endpoint { get; }

        public IAsyncResult BeginPresenceQuery(IEnumerable<string> targets, string[] categories, EventHandler<RemotePresentitiesNotificationEventArgs> queryResultHandler, AsyncCallback userCallback, object state)
        {
            return Apm.Run<IEnumerable<RemotePresentityNotification>>(() =>
            {
                if (targets == null)
                {
                    throw new ArgumentNullException(nameof(targets));
                }
                Endpoint.AssertEstablished();
                List<RemotePresentityNotification> notifications = targets.Select(t => new RemotePresentityNotification(t, Endpoint.Server.GetSnapshot(t))).ToList();
                if (queryResultHandler != null)
                {
                    // The results are raised before the query completes, as the server's answer to the query carries them.
                    var raised = new ManualResetEventSlim();
                    Endpoint.Server.Events.Post(() =>
                    {
                        try
                        {
                            queryResultHandler(this, new RemotePresentitiesNotificationEventArgs(notifications));
                        }
                        finally
                        {
                            raised.Set();
                        }
                    });
                    raised.Wait();
                }
                return notifications;
            }, userCallback, state);
        }

        public IEnumerable<RemotePresentityNotification> EndPresenceQuery(IAsyncResult result) => Apm.End<IEnumerable<RemotePresentityNotification>>(result);
    }

    /// <summary>Presence services of a user endpoint: it also sets the user's own state.</summary>
    public class UserEndpointPresenceServices : LocalEndpointPresenceServices
    {
        internal UserEndpointPresenceServices(LocalEndpoint endpoint) : base(endpoint)
        {
        }

        public IAsyncResult BeginUpdatePresenceState(PresenceState presenceState, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (presenceState == null)
                {
                    throw new ArgumentNullException(nameof(presenceState));
                }
                Endpoint.AssertEstablished();
                Endpoint.Server.Publish(Endpoint.OwnerUri, Endpoint, new List<PresenceCategory> { presenceState });
            }, userCallback, state);
        }

        public void EndUpdatePresenceState(IAsyncResult result) => Apm.End(result);
    }

    /// <summary>What the server knows of one user's presence at one moment.</summary>
    internal sealed class PresenceSnapshot
    {
        public AggregateState Aggregate;
        public ReadOnlyCollection<PresenceCategoryWithMetaData> Categories;
        public ContactCard ContactCard;
        public Note PersonalNote;
        public Note OutOfOfficeNote;
        public Services Services;
        public PresenceState UserState;
    }
}
