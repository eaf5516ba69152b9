using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
  /// <summary>
  /// This object allows clients to query the state of session capabilities.
  /// </summary>
  internal sealed class SessionCapabilities : ISessionCapabilities, IDisposable
  {
    /// <summary>
    /// Capabilities are built only when this model reports ProfileLoading, so they depend on its
    /// event being raised.
    /// </summary>
    private readonly ISessionStateModel sessionStateModel;
    private readonly IShimmableConnector connector;
    private readonly ICapabilities connectorCapabilities;
    private readonly SupportedModalities supportedModalities;
    /// <summary>
    /// This stays null until the first ProfileLoading transition, and each later ProfileLoading
    /// replaces the whole dictionary. Get throws while it is null.
    /// </summary>
    private IDictionary<string, object> capabilities;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionCapabilities"/> class.
    /// </summary>
    /// <param name="sessionStateModel">The connection state model which contains what is the state of the session</param>
    /// <param name="connector">The connector.</param>
    /// <param name="connectorCapabilities">The connector capabilities.</param>
    /// <param name="supportedModalities">The supported modalities.</param>
    public SessionCapabilities(ISessionStateModel sessionStateModel, IShimmableConnector connector, ICapabilities connectorCapabilities, SupportedModalities supportedModalities)
    {
      AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
      AssertionHelper.NotNull(connector, "connector");
      AssertionHelper.NotNull(connectorCapabilities, "connectorCapabilities");

      this.sessionStateModel = sessionStateModel;
      this.connector = connector;
      this.connectorCapabilities = connectorCapabilities;
      this.supportedModalities = supportedModalities;

      // Subscribing keeps this instance reachable from the state model, and Dispose must
      // unsubscribe with the same handler.
      this.sessionStateModel.StateChanged += OnStateChanged;
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      sessionStateModel.StateChanged -= OnStateChanged;
    }

    /// <summary>
    /// Gets the string capability.
    /// </summary>
    /// <param name="capability">The capability.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns>The string value for the capability if it exists, the default value otherwise.</returns>
    public string GetCapability(string capability, string defaultValue)
    {
      // Convert.ToString turns a stored value of any type into text, so string lookups of numeric
      // or boolean entries succeed.
      return Get(capability, defaultValue, Convert.ToString);
    }

    /// <summary>
    /// Gets a boolean capability.
    /// </summary>
    /// <param name="capability">The capability.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns>The boolean value for the capability if it exists, the default value otherwise.</returns>
    public bool GetCapability(string capability, bool defaultValue)
    {
      // Convert.ToBoolean accepts booleans and "true"/"false" strings. A value such as "private"
      // from message.story throws, and Get turns that into a CapabilityLookupException.
      return Get(capability, defaultValue, Convert.ToBoolean);
    }

    /// <summary>
    /// Gets the chat capabilities for conversation based capability.
    /// </summary>
    /// <param name="chatCapabilitySupport">The chat capability support.</param>
    /// <returns>False if there are no supported types, both if both are supported, group for group based chat and private for 1:1 based chat.</returns>
    private static object GetChatCapabilitiesForConversationBasedCapability(ChatCapabilitySupport chatCapabilitySupport)
    {
      // None is checked before the flag tests. HasFlag(None) is always true, so the flag checks
      // cannot detect it.
      if (chatCapabilitySupport == ChatCapabilitySupport.None)
      {
        // Everything is piggybacked on top of the chat capability in the old frontend.
        // We just return false since no services are available.
        return false;
      }

      // Both flags must be set to report true. This check runs before the single-flag comparison
      // below, which compares with equality and would otherwise report such a value as "private".
      if (chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Private) && 
          chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Group))
      {
        // We just return true here for backwards compatibility since both are supported.
        return true;
      }

      // Exact equality with Group gives "group". Any other remaining value gives
      // "private", which includes Private and any extra flags combined with group.
      return chatCapabilitySupport == ChatCapabilitySupport.Group ? "group" : "private";
    }

    /// <summary>
    /// Gets the message maximum length.
    /// </summary>
    /// <returns>The maximum length of a text message in the supplied user services session.</returns>
    /// <remarks>
    /// It is an assumption that textual content is shipped as RTF or HTML in the new code (i.e. it can be formatted).
    /// </remarks>
    private int GetMessageMaxLength()
    {
      // We don't have a textual content type anymore, so we check if APIs api can ship RTF or HTML content and use that instead.
      if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
      {
        // A connector that supports formatted text reports the group limit. Both branches read
        // MaxFormattedLength, so the flag only chooses the chat type.
        return connector.GetMaxMessageLength(ChatType.Group).MaxFormattedLength;
      }

      return connector.GetMaxMessageLength(ChatType.Private).MaxFormattedLength;
    }

    /// <summary>
    /// Gets the specified capability.
    /// </summary>
    /// <typeparam name="T">The type to return the capability as.</typeparam>
    /// <param name="capability">The capability.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="converter">The converter.</param>
    /// <returns>The value for the specified capability converted to the specified type.</returns>
    /// <exception cref="InvalidOperationException">When the session capabilities hasn't been initialized.</exception>
    /// <exception cref="CapabilityLookupException">When the specified capability is not of the specified type.</exception>
    private T Get<T>(string capability, T defaultValue, Func<object, T> converter)
    {
      // Reading before the first ProfileLoading transition is a usage error. It is not treated as
      // a missing key.
      if (capabilities == null)
      {
        throw new InvalidOperationException("Cannot retrieve capability as the session capabilities have not been initialized.");
      }

      // An absent key returns the caller's default. A present key with an unconvertible value
      // throws instead.
      if (capabilities.ContainsKey(capability) == false)
      {
        return defaultValue;
      }

      try
      {
        // Any converter failure, such as FormatException or InvalidCastException, is rewrapped so
        // callers only handle CapabilityLookupException.
        return converter(capabilities[capability]);
      }
      catch (Exception)
      {
        throw new CapabilityLookupException(capability, "Could not lookup capability '" + capability + "' as the capability is not of the expected type.");
      }
    }

    /// <summary>
    /// Called when the state has changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="stateChangedEventArgs">The <see cref="Common.Concurrency.StateChangedEventArgs{T}"/> instance containing the event data.</param>
    private void OnStateChanged(object sender, Common.Concurrency.StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
    {
      // Only the transition into ProfileLoading builds capabilities. Every other state change
      // leaves the current dictionary untouched.
      if (stateChangedEventArgs.NewState != UserServicesSessionState.ProfileLoading)
      {
        return;
      }

      Logger.Verbose("Handling session state changed to profile loading for session '{0}' by initializing chat capabilities.", sessionStateModel.SessionId);

      // The new dictionary is assigned as one reference, so a reader sees either the old set or
      // the complete new one. The values are snapshots taken at this moment.
      capabilities = new Dictionary<string, object>
          {
            { "alias.maxlength", connectorCapabilities.AliasMaxLength },
            { "convention.groupshavehash", false },
            { "convention.id.contactprefix", connector.UserIdPrefix },
            { "message.story", GetChatCapabilitiesForConversationBasedCapability(connectorCapabilities.SendingStoriesSupported) },
            { "message.story.rich", connectorCapabilities.SendingFormattedStoriesSupported },
            { "message.maxlength", GetMessageMaxLength() },
            { "message.sendoffline", connectorCapabilities.SendingMessagesToOfflineUsersSupported },
            { "message.story.subject.maxlength", 60 },
            { "contact.addself", connectorCapabilities.AddingSelfAsContactSupported },
            { "composing.state.timeout", connectorCapabilities.ComposingStateTimeoutInterval.TotalSeconds }
          };
    }
  }
}
