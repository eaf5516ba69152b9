using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens
{
  /// <summary>
  /// An identifier for a subscribable resource.
  /// </summary>
  public sealed class SubscriptionIdentifier
    : ISubscriptionDefinition, IEquatable<ISubscriptionDefinition>
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="SubscriptionIdentifier"/> type.
    /// </summary>
    public SubscriptionIdentifier(SubscriptionType subscriptionType, string metaData)
    {
      // Neither value is checked; a null meta data string is allowed.
      this.SubscriptionType = subscriptionType;
      this.MetaData = metaData;
    }

    /// <summary>
    /// Gets the type of the subscription.
    /// </summary>
    public SubscriptionType SubscriptionType { get; }

    /// <summary>
    /// Gets the subscription meta data, used to identify the resource (e.g. item type, identifier).
    /// </summary>
    public string MetaData { get; }

    /// <summary>
    /// Equal only to another SubscriptionIdentifier with the same type and with meta data matching
    /// ignoring case, so "Chat1" and "chat1" match.
    /// </summary>
    public bool Equals(ISubscriptionDefinition other)
    {
      SubscriptionIdentifier typed = other as SubscriptionIdentifier;

      if (typed == null)
      {
        return false;
      }

      // string.Equals with two nulls returns true, so two identifiers with no meta data and the
      // same type are equal.
      return this.SubscriptionType == typed.SubscriptionType
             && string.Equals(this.MetaData, typed.MetaData, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
      SubscriptionIdentifier identifier = obj as SubscriptionIdentifier;

      // Any object not of this type becomes null here and compares unequal.
      return Equals(identifier);
    }

    public override string ToString()
    {
      return string.Format("[Subscription: Type='{0}', MetaData='{1}']", this.SubscriptionType,
        this.MetaData ?? "<empty>");
    }

    /// <summary>
    /// Lower cases the meta data so values equal ignoring case hash alike; null meta data adds only
    /// the type.
    /// </summary>
    public override int GetHashCode()
    {
      HashCodeBuilder builder = new HashCodeBuilder();

      builder.AddItem(this.SubscriptionType);

      if (this.MetaData != null)
      {
        builder.AddItem(this.MetaData.ToLowerInvariant());
      }

      return builder.Result;
    }
  }
}
