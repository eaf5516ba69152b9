/*
 * Provides one hashtag model for each conversation messages model, through a base collection built
 * over the messages model collection. CreateModel wraps each underlying model in a HashtagModel
 * under the same id, passing the single shared inspector. CleanUpModel disposes a model, which
 * detaches its MessagesChanged handler so a discarded model stops receiving changes.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    /// <summary>
    /// Maintains a live collection of hashtag objects for conversations.
    /// </summary>
    internal sealed class HashtagModelCollection : AbstractModelDependentCollection<IHashtagModel, IConversationMessagesModel>
    {
        /// <summary>
        /// Shared by every HashtagModel this collection creates.
        /// </summary>
        private readonly IHashtagInspector hashtagUtilities;

        public HashtagModelCollection(IModelCollection<IConversationMessagesModel> conversationMessagesModelCollection, IHashtagInspector hashtagUtilities)
            : base(conversationMessagesModelCollection, "hashtags", typeof(HashtagModelCollection).Name)
        {
            AssertionHelper.NotNull(hashtagUtilities, "hashtagUtilities");

            this.hashtagUtilities = hashtagUtilities;
        }

        protected override void CleanUpModel(IHashtagModel model)
        {
            model.Dispose();
        }

        protected override IHashtagModel CreateModel(string modelId, IConversationMessagesModel underlyingModel)
        {
            return new HashtagModel(modelId, underlyingModel, hashtagUtilities);
        }
    }
}
