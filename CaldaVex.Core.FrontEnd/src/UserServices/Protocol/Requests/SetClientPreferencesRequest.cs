/*
 * Client request wrapping a whole client preferences package.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Sets the client preferences.
  /// </summary>
  public sealed class SetClientPreferencesRequest
    : BaseClientRequest
  {
    public SetClientPreferencesRequest(int incomingRequestId, IClientPreferencesPackage clientPreferencesPackage)
      : base(incomingRequestId)
    {
      this.ClientPreferencesPackage = clientPreferencesPackage;
    }

    public IClientPreferencesPackage ClientPreferencesPackage { get; }


    public override string ToString()
    {
      return $"[Set Client Preferences Request: Request ID='{this.IncomingRequestId}, Client Preferences Package='{this.ClientPreferencesPackage?.ToString() ?? "<none>"}']";
    }
  }
}
