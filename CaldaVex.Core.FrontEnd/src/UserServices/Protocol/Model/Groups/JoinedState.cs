/*
 * States of group membership, with Joining and Leaving as the in-between steps.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
    public enum JoinedState
    {
        Idle,
        Joining,
        Joined,
        Leaving
    }
}
