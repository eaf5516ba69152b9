/*
 * Policy that says which presence states get published and checks whether a given presence
 * operation is valid.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPresencePublicationPolicy
    {
        bool PublishMachineState { get; }
        bool PublishAggregateState { get; }
        bool PublishUserState { get; }

        void AssertValidPresenceOperation(PresenceOperationType presenceOperationType);
    }
}
