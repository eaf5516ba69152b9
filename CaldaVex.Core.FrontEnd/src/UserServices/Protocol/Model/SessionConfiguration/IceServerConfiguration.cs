/*
 * Immutable settings for one ICE server: an address, optional credentials and an
 * IETF-compatibility flag. The constructor asserts that the address is neither null nor empty but
 * does not check the credentials.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration
{
  /// <summary>
  /// Class implementing an ICE server.
  /// </summary>
  public sealed class IceServerConfiguration
  {
    public IceServerConfiguration(string serverAddress, string userName, string password, bool isIetfStandardCompatible)
    {
      AssertionHelper.NotNullOrEmpty(serverAddress, "serverAddress");
      this.ServerAddress = serverAddress;
      this.UserName = userName;
      this.Password = password;
      this.IsIetfStandardCompatible = isIetfStandardCompatible;
    }

    public string ServerAddress { get; }

    public string UserName { get; }

    public string Password { get; }

    public bool IsIetfStandardCompatible { get; }


    public override string ToString()
    {
      return $"[ICE Server Configuration: Server Address='{this.ServerAddress}', User Name='{this.UserName ?? "<none>"}', Password='{(this.Password == null ? "<none>" : "<hidden>")}', Is IETF Standards Compatible='{this.IsIetfStandardCompatible}']";
    }
  }
}
