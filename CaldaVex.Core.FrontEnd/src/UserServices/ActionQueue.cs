/*
 * Holds actions back until Start is called, then runs them in the order they were enqueued. After
 * Start, Enqueue runs each action at once on the calling thread. Every action goes through
 * SafeExecuteAction, which logs non-critical exceptions under the queue's description, so one
 * failing action does not stop the ones after it.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Logging;
  using CaldaVex.Core.Common.Runtime;
  using System;
  using System.Collections.Generic;

  internal sealed class ActionQueue : IActionQueue {

    /* Private Fields */
    private readonly Queue<Action> actionQueue;
    private readonly String description;

    private Boolean isStarted;

    /* Constructor */
    public ActionQueue(String description) {
      AssertionHelper.NotNullOrEmpty(description, nameof(description));
      this.description = description;
      this.actionQueue = new Queue<Action>();
    }

    /* Start Method */
    public void Start() {
      if (isStarted) {
        throw new InvalidOperationException("Cannot start processing action queue as it is already started.");
      }

      // The flag is set before the drain. An action that enqueues another during the drain
      // therefore runs it inline, ahead of actions still buffered.
      isStarted = true;

      while (actionQueue.Count > 0) {
        actionQueue.Dequeue().Invoke();
      }
    }

    /* Enqueue Method */
    public void Enqueue<TState>(Action<TState> action, TState state) {
      AssertionHelper.NotNull(action, nameof(action));

      if (isStarted) {
        SafeExecuteAction(action, state);
      } else {
        actionQueue.Enqueue(() => SafeExecuteAction(action, state));
      }
    }

    /* ToString Method */
    public override String ToString() => $"[Action Queue: description='{description}']";

    /* Private Methods */
    private void SafeExecuteAction<TState>(Action<TState> action, TState state) {
      AssertionHelper.NotNull(action, nameof(action));

      try {
        action.Invoke(state);
      } catch (Exception exception) {
        // Critical exceptions are rethrown with their stack kept. When this happens inside a
        // buffered action, it ends the drain in Start and leaves the remaining actions in the
        // queue.
        if (ExceptionHelper.IsCriticalException(exception)) {
          throw;
        }

        Logger.Error("Failed to execute action as part of action queue '{0}'. See the exception for details.", exception, description);
      }
    }
  }
}
