using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
    /// <summary>
    /// The IGroupAliasDelta class represents a delta structure for group alias details.
    /// </summary>
    internal interface IGroupAliasDelta : IDisposable
    {
        /// <summary>
        /// Raised when the group alias model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Get a list of group alias updates.
        /// </summary>
        /// <returns>A list of <see cref="AbstractGroupAliasUpdate"/>.</returns>
        IEnumerable<AbstractGroupAliasUpdate> Flush();

        /// <summary>
        /// Revert a list of group alias updates.
        /// </summary>
        /// <param name="groupAliasUpdates">The list of <see cref="AbstractGroupAliasUpdate"/> to revert to.</param>
        void Revert(IEnumerable<AbstractGroupAliasUpdate> groupAliasUpdates);

        /// <summary>
        /// Revert the group alias updates.
        /// </summary>
        void Revert();
    }
}
