/*
 * Gives shim helpers the logged-on user's id; IShimHelperFactory.CreateHelpers receives it.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimConnectorState
    {
        string LoggedOnUserId { get; }
    }
}
