/*
 * Wraps conference services with one asynchronous query that turns the Begin/End capabilities call
 * into a Task and converts the result to its wrapped form.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedConferenceServices : IWrappedConferenceServices
    {
        private readonly ConferenceServices conferenceServices;

        public WrappedConferenceServices(ConferenceServices conferenceServices)
        {
            AssertionHelper.NotNull(conferenceServices, "conferenceServices");
            this.conferenceServices = conferenceServices;
        }

        public async Task<IWrappedConferencingCapabilities> GetConferencingCapabilitiesAsync()
        {
            // FromAsync passes null as state. Exceptions from starting or awaiting the call go
            // through ExceptionWrappingHelper, and ToWrapped converts the capabilities only after
            // a successful await.
            return (await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task<ConferencingCapabilities>.Factory.FromAsync(this.conferenceServices.BeginGetConferencingCapabilities, this.conferenceServices.EndGetConferencingCapabilities, null))).ToWrapped();
        }
    }
}
