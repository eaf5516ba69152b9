/*
 * Request policy for the inactive state; it declares no members, so all its behaviour comes from
 * BaseRequestPolicy.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies {

    internal sealed class InactiveRequestPolicy : BaseRequestPolicy {
    }
}
