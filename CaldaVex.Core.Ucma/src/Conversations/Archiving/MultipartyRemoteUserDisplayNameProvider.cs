/*
 * Answers remote display-name requests for a multiparty conversation from the names stored in its
 * archiver state provider, after rejecting a null or empty user ID.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using Common.Runtime;

    internal sealed class MultipartyRemoteUserDisplayNameProvider : IRemoteUserDisplayNameProvider
    {
        #region fields

        private readonly IMultipartyConversationArchiverStateProvider stateProvider;

        #endregion



        #region construction

        public MultipartyRemoteUserDisplayNameProvider(IMultipartyConversationArchiverStateProvider stateProvider)
        {
            AssertionHelper.NotNull(stateProvider, "stateProvider");

            this.stateProvider = stateProvider;
        }

        #endregion



        #region interface implementations

        public string GetDisplayName(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            return this.stateProvider.GetRemoteParticipantDisplayName(userId);
        }

        #endregion



        #region methods

        /// <summary>
        /// Fixed label, so logs that print this provider show its role rather than the default type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return "[Multiparty Remote User Display Name Resolver]";
        }

        #endregion
    }
}
