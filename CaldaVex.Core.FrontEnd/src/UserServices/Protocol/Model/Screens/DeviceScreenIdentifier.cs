/*
 * Identifies a device screen by its screen type and an optional chat ID, and acts as a
 * subscription definition with value equality. Equals and GetHashCode both ignore chat ID case.
 * The hash lowercases the chat ID to stay consistent with Equals, and a null chat ID adds nothing
 * to the hash.
 */
using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
  /// <summary>
  /// Identifies a device screen.
  /// </summary>
  public sealed class DeviceScreenIdentifier
    : ISubscriptionDefinition, IEquatable<ISubscriptionDefinition>
  {
    public DeviceScreenIdentifier(DeviceScreenType screenType, string chatId)
    {
      this.ScreenType = screenType;
      this.ChatId = chatId;
    }

    /// <summary>
    /// Gets the screen type.
    /// </summary>
    public DeviceScreenType ScreenType { get; }

    /// <summary>
    /// Gets the chat ID (if the screen is a chat screen).
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Any other ISubscriptionDefinition, including a SubscriptionIdentifier, is never equal to
    /// this one.
    /// </summary>
    public bool Equals(ISubscriptionDefinition other)
    {
      DeviceScreenIdentifier typed = other as DeviceScreenIdentifier;

      if (typed == null)
      {
        return false;
      }

      // Example: (Chat, "AbC") equals (Chat, "abc"). Two null chat IDs also compare equal.
      return this.ScreenType == typed.ScreenType && string.Equals(this.ChatId, typed.ChatId, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
      DeviceScreenIdentifier identifier = obj as DeviceScreenIdentifier;

      return Equals(identifier);
    }

    public override string ToString()
    {
      return $"[Screen: Type='{this.ScreenType}', Chat ID='{this.ChatId ?? "<empty>"}']";
    }

    public override int GetHashCode()
    {
      HashCodeBuilder builder = new HashCodeBuilder().AddItem(this.ScreenType);

      if (this.ChatId != null)
      {
        builder.AddItem(this.ChatId.ToLowerInvariant());
      }

      return builder.Result;
    }
  }
}
