/*
 * Carries a group alias model's previous and new states, plus a flag saying whether the alias
 * itself changed with this transition. Subscribers can check the flag instead of comparing alias
 * values themselves.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    #region Class GroupAliasStateChangedEventArgs

    internal sealed class GroupAliasStateChangedEventArgs : EventArgs
    {
        #region - Construction -

        public GroupAliasStateChangedEventArgs(GroupAliasModelState previousState, GroupAliasModelState newState, bool aliasHasChanged)
        {
            PreviousState = previousState;
            NewState = newState;
            AliasHasChanged = aliasHasChanged;
        }

        #endregion

        #region - Properties -

        public GroupAliasModelState PreviousState { get; }

        public GroupAliasModelState NewState { get; }

        public bool AliasHasChanged { get; }

        #endregion
    }

    #endregion
}
