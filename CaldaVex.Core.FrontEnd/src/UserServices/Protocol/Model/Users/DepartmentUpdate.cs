namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Update department of a user.
  /// </summary>
  public sealed class DepartmentUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// The department is not checked.
    /// </summary>
    public DepartmentUpdate(string department)
    {
      this.Department = department;
    }

    public string Department { get; }
  }
}
