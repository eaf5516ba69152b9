namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  /// <summary>
  /// A change to the user list of a group, carried by a group user list update response.
  /// </summary>
  public sealed class GroupUserListUpdate
  {
  }
}
