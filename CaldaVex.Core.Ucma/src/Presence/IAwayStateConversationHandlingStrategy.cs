/*
 * Handles conversations when the user goes away and when the user returns.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IAwayStateConversationHandlingStrategy
    {
        void HandleAway();

        void HandleReturn();
    }
}
