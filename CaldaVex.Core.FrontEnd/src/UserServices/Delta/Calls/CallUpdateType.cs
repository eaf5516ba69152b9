/*
 * Kinds of update a call delta can report for a call.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    internal enum CallUpdateType
    {
        CallStateUpdate,
        CallAnswerUpdate,
        CallOfferUpdate
    }
}
