namespace CaldaVex.Core.Ucma.Session
{
    using System.Threading.Tasks;

    /// <summary>
    /// A group chat enabled policy that always determines the current endpoint is enabled for group chat.
    /// </summary>
    internal sealed class AlwaysEnabledGroupChatEnabledPolicy : IGroupChatEnabledPolicy
    {
        /// <summary>
        /// The single instance of <see cref="AlwaysEnabledGroupChatEnabledPolicy"/>.
        /// </summary>
        public static readonly AlwaysEnabledGroupChatEnabledPolicy Instance = new AlwaysEnabledGroupChatEnabledPolicy();

        /// <inheritdoc/>
        public Task AssertGroupChatEnabledAsync()
        {
            // Never throws, so group chat is treated as allowed without consulting provisioning
            // data.
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"[Always Enabled Group Chat Enabled Policy]";
        }
    }
}
