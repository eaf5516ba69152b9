/*
 * States of a filter messages model. It waits for the matching conversations' history and then is
 * loaded.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    internal enum FilterMessagesModelState
    {
        WaitingForMatchingConversationsHistoryLoad,
        Loaded
    }
}
