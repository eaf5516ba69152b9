namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users
{
  public sealed class PhysicalAddress
  {
    /// <summary>
    /// Every part may be null; none is checked.
    /// </summary>
    public PhysicalAddress(string cityCode, string country, string state, string street, string zipCode)
    {
      CityCode = cityCode;
      Country = country;
      State = state;
      Street = street;
      ZipCode = zipCode;
    }

    /// <summary>
    /// Gets the city code.
    /// </summary>
    public string CityCode { get; }

    /// <summary>
    /// Gets the country.
    /// </summary>
    public string Country { get; }

    /// <summary>
    /// Gets the state.
    /// </summary>
    public string State { get; }

    /// <summary>
    /// Gets the street.
    /// </summary>
    public string Street { get; }

    /// <summary>
    /// Gets the Zip Code.
    /// </summary>
    public string ZipCode { get; }

    public override string ToString()
    {
      return $"[Physical Address: Street='{this.Street ?? "<none>"}', CityCode='{this.CityCode ?? "<none>"}', State='{this.State ?? "<none>"}', Country='{this.Country ?? "<none>"}', ZipCode='{this.ZipCode ?? "<none>"}']";
    }
  }
}
