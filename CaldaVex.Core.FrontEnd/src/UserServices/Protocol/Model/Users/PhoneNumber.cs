namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  /// <summary>
  /// A phone number.
  /// </summary>
  public sealed class PhoneNumber
  {
    public PhoneNumber(string number, PhoneType phoneType)
    {
      this.Number = number;
      this.PhoneType = phoneType;
    }

    /// <summary>
    /// Gets the number.
    /// </summary>
    public string Number { get; }

    /// <summary>
    /// Gets the phone type.
    /// </summary>
    public PhoneType PhoneType { get; }

    public override string ToString()
    {
      // The number prints as given, empty when null.
      return $"[PhoneNumber: Number='{this.Number}', PhoneType='{this.PhoneType}']";
    }
  }
}
