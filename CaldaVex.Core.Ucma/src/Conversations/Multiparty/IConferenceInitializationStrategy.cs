using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides the basis for a multiparty conversation join strategy.
    /// </summary>
    internal interface IConferenceInitializationStrategy
    {
        /// <summary>
        /// Builds the options used when joining the conference session.
        /// </summary>
        Task<WrappedConferenceJoinOptions> CreateConferenceJoinOptionsAsync();

        /// <summary>
        /// Sets the conference properties once the session for this multiparty chat has been
        /// joined.
        /// </summary>
        Task InitializeConferencePropertiesAsync(string multipartyChatId, IWrappedConferenceSession conferenceSession);
    }
}
