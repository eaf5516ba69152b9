namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
    using CollaborationConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

    /// <summary>
    /// Contract of <see cref="MovePrivateConversationStrategy"/>, as its callers use it.
    /// </summary>
    internal interface IMovePrivateConversationStrategy
    {
        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions. Failures are
        /// reported only through error responses and logs.
        /// </summary>
        void MovePrivateConversationToGroup(string fromConversationId, string toGroupId, IEnumerable<long> messageIds);
    }
}
