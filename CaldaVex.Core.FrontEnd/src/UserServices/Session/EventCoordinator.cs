/*
 * Forwards typed chat events from a chat event router to the event policy of an observation
 * policies manager, and counts every incoming event through a generic event on the same router.
 * The constructor stores the three dependencies and then subscribes all sixteen handlers. Dispose
 * removes the same sixteen handlers. Apart from the three injected references, the class holds no
 * state, so all the work happens in the router's event callbacks.
 */
using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Observation;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
  /// <summary>
  /// The router keeps delegates that point at this instance, so the instance stays reachable from
  /// the router until Dispose unsubscribes them.
  /// </summary>
  internal sealed class EventCoordinator : IDisposable
  {
    /// <summary>
    /// EventPolicy is read again on every event rather than cached here, so each event goes to
    /// whatever policy the manager exposes at that moment.
    /// </summary>
    private readonly IObservationPoliciesManager observationPoliciesManager;
    /// <summary>
    /// May be null: OnEventReceived uses a null-conditional call, so a null counter turns off
    /// counting without affecting the typed handlers.
    /// </summary>
    private readonly ICounter incomingEventCounter;

    /// <summary>
    /// Source of every subscribed event; the same instance must be used when registering and
    /// unregistering, or the handlers would stay attached.
    /// </summary>
    private readonly IChatEventRouter chatEventRouter;

    /// <summary>
    /// Arguments are stored without checks. A null router fails at once during registration, while
    /// a null policies manager only fails when a typed event arrives.
    /// </summary>
    public EventCoordinator(IChatEventRouter chatChatEventRouter, IObservationPoliciesManager observationPoliciesManager, ICounter incomingEventCounter)
    {
      this.observationPoliciesManager = observationPoliciesManager;
      chatEventRouter = chatChatEventRouter;
      this.incomingEventCounter = incomingEventCounter;

      // Runs after every field is assigned, so a handler raised during or right after registration
      // already sees initialized dependencies.
      RegisterEventListeners();
    }

    public void Dispose()
    {
      // Removes exactly the delegates added at construction. After this the router no longer calls
      // into this instance, and it no longer keeps it alive.
      UnregisterEventListeners();
    }

    /// <summary>
    /// Each typed handler below has the same shape: it passes e.ChatEvent, typed as the specific
    /// event class, to EventPolicy.Handle.
    /// </summary>
    private void OnChatRequestAutoAcceptedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ChatRequestAutoAcceptedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnChatRequestCanceledEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ChatRequestCanceledEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnChatRequestReceivedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ChatRequestReceivedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnContactAddedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ContactAddedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnContactRemovedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ContactRemovedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    /// <summary>
    /// The local variable only renames e.ChatEvent; the behavior matches the other typed handlers.
    /// </summary>
    private void OnErrorEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ErrorEvent> e)
    {
      var eventSource = e.ChatEvent;
      observationPoliciesManager.EventPolicy.Handle(eventSource);
    }

    /// <summary>
    /// Subscribed to the router's generic event and only counts; the event itself is not passed to
    /// any policy here.
    /// </summary>
    private void OnEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.ChatEvent> e)
    {
      incomingEventCounter?.Increment();
    }

    private void OnGroupDirectoryListEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.GroupDirectoryListEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnGroupJoinedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.GroupJoinedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnGroupLeaveEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.GroupLeaveEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnGroupMemberModeEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.GroupMemberModeEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnMessageReceivedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.MessageReceivedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnQuitEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.QuitEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnPreferencesEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.PreferencesEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnStoryReceivedEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.StoryReceivedEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    private void OnUserDirectoryListEventReceived(object sender, ChatEventEventArgs<Compatibility.Model.Events.UserDirectoryListEvent> e)
    {
      observationPoliciesManager.EventPolicy.Handle(e.ChatEvent);
    }

    /// <summary>
    /// Adds one handler to each of sixteen router events: fifteen typed ones that forward to the
    /// policy, and the generic EventReceived that counts. Each event holds its own handler list, so
    /// the order of these lines has no effect.
    /// </summary>
    private void RegisterEventListeners()
    {
      chatEventRouter.ChatRequestAutoAcceptedEventReceived += OnChatRequestAutoAcceptedEventReceived;
      chatEventRouter.ChatRequestCanceledEventReceived += OnChatRequestCanceledEventReceived;
      chatEventRouter.ChatRequestReceivedEventReceived += OnChatRequestReceivedEventReceived;
      chatEventRouter.ContactAddedEventReceived += OnContactAddedEventReceived;
      chatEventRouter.ContactRemovedEventReceived += OnContactRemovedEventReceived;
      chatEventRouter.ErrorEventReceived += OnErrorEventReceived;
      chatEventRouter.GroupDirectoryListEventReceived += OnGroupDirectoryListEventReceived;
      chatEventRouter.GroupJoinedEventReceived += OnGroupJoinedEventReceived;
      chatEventRouter.GroupLeaveEventReceived += OnGroupLeaveEventReceived;
      chatEventRouter.GroupMemberModeEventReceived += OnGroupMemberModeEventReceived;
      chatEventRouter.MessageReceivedEventReceived += OnMessageReceivedEventReceived;
      chatEventRouter.PreferencesEventReceived += OnPreferencesEventReceived;
      chatEventRouter.QuitEventReceived += OnQuitEventReceived;
      chatEventRouter.StoryReceivedEventReceived += OnStoryReceivedEventReceived;
      chatEventRouter.UserDirectoryListEventReceived += OnUserDirectoryListEventReceived;
      chatEventRouter.EventReceived += OnEventReceived;
    }

    /// <summary>
    /// Has to mirror RegisterEventListeners one for one; a handler added there but left out here
    /// would keep this instance subscribed after Dispose. The order differs from registration,
    /// which is harmless because each line touches a separate event.
    /// </summary>
    private void UnregisterEventListeners()
    {
      chatEventRouter.ChatRequestAutoAcceptedEventReceived -= OnChatRequestAutoAcceptedEventReceived;
      chatEventRouter.ChatRequestCanceledEventReceived -= OnChatRequestCanceledEventReceived;
      chatEventRouter.ChatRequestReceivedEventReceived -= OnChatRequestReceivedEventReceived;
      chatEventRouter.ContactAddedEventReceived -= OnContactAddedEventReceived;
      chatEventRouter.ContactRemovedEventReceived -= OnContactRemovedEventReceived;
      chatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
      chatEventRouter.EventReceived -= OnEventReceived;
      chatEventRouter.GroupDirectoryListEventReceived -= OnGroupDirectoryListEventReceived;
      chatEventRouter.GroupJoinedEventReceived -= OnGroupJoinedEventReceived;
      chatEventRouter.GroupLeaveEventReceived -= OnGroupLeaveEventReceived;
      chatEventRouter.GroupMemberModeEventReceived -= OnGroupMemberModeEventReceived;
      chatEventRouter.MessageReceivedEventReceived -= OnMessageReceivedEventReceived;
      chatEventRouter.PreferencesEventReceived -= OnPreferencesEventReceived;
      chatEventRouter.QuitEventReceived -= OnQuitEventReceived;
      chatEventRouter.StoryReceivedEventReceived -= OnStoryReceivedEventReceived;
      chatEventRouter.UserDirectoryListEventReceived -= OnUserDirectoryListEventReceived;
    }
  }
}
