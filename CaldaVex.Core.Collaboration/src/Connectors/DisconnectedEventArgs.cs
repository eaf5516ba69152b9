using System;

namespace CaldaVex.Core.Collaboration.Connectors
{
   /// <summary>
   /// Describes information with regards to a connector disconnecting from the
   /// network.
   /// </summary>
   public sealed class DisconnectedEventArgs : EventArgs
   {
      /// <summary>
      /// Carries only the reason for the connector's disconnect.
      /// </summary>
      public DisconnectedEventArgs(DisconnectionReason disconnectionReason)
      {
         DisconnectionReason = disconnectionReason;
      }

      /// <summary>
      /// Represents the reason for an <see cref="IConnector"/>
      /// disconnecting from the network.
      /// </summary>
      public DisconnectionReason DisconnectionReason { get; }
   }
}
