namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// Updates the company name.
  /// </summary>
  public sealed class CompanyUpdate
    : AbstractUserUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="CompanyUpdate"/> type.
    /// </summary>
    public CompanyUpdate(string company)
    {
      // The company name is not checked.
      this.Company = company;
    }

    /// <summary>
    /// Gets the update company name.
    /// </summary>
    public string Company { get; }
  }
}
