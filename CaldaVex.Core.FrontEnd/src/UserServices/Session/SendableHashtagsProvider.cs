namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Common;
    using Core.Common.Logging;
    using Core.Common.Runtime;
    using Model;
    using Model.Hashtags;

    /// <summary>
    /// Provides sendable hashtags.
    /// This class is thread-safe.
    /// </summary>
    internal sealed class SendableHashtagsProvider : ISendableHashtagsProvider
    {
        /// <summary>The hashtag model collection.</summary>
        private readonly IModelCollection<IHashtagModel> hashtagModelCollection;

        /// <summary>The hashtag normalizer.</summary>
        private readonly IHashtagNormalizer hashtagNormalizer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SendableHashtagsProvider"/> class.
        /// </summary>
        /// <param name="hashtagModelCollection">The hashtag model collection.</param>
        /// <param name="hashtagNormalizer">The hashtag normalizer.</param>
        public SendableHashtagsProvider(IModelCollection<IHashtagModel> hashtagModelCollection, IHashtagNormalizer hashtagNormalizer)
        {
            AssertionHelper.NotNull(hashtagModelCollection, nameof(hashtagModelCollection));
            AssertionHelper.NotNull(hashtagNormalizer, nameof(hashtagNormalizer));

            this.hashtagModelCollection = hashtagModelCollection;
            this.hashtagNormalizer = hashtagNormalizer;
        }

        /// <summary>
        /// Gets the matching hashtags with the given search term in the given conversation.
        /// The search term is case-insensitive and is normalized before matching.
        /// </summary>
        /// <param name="chatId">The conversation where the hashtags are to be searched.</param>
        /// <param name="searchTerm">The search term.</param>
        /// <returns>The hashtags matching the given search term in the given conversation.</returns>
        public IEnumerable<string> GetHashtags(string chatId, string searchTerm)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(searchTerm, nameof(searchTerm));

            try
            {
                // A conversation with no hashtag model is a normal case, so it yields an empty
                // result rather than an error.
                if (!this.hashtagModelCollection.HasModel(chatId))
                {
                    Logger.Verbose("Processing hashtags search in conversation '{0}' for term '{1}' by returning empty results as there is no hashtag model for the given conversation.", chatId, searchTerm);

                    return Enumerable.Empty<string>();
                }

                // The term is normalized before matching, so matching sees it in normalized form
                // rather than as typed.
                var normalizedSearchTerm = this.hashtagNormalizer.NormalizeHashtag(searchTerm);

                Logger.Verbose("Processing hashtags search in conversation '{0}' for term '{1}' by searching hashtag model collection with normalized search term '{2}'.", chatId, searchTerm, normalizedSearchTerm);

                var allHashtags = this.hashtagModelCollection.GetModel(chatId).HashtagsByName.Keys;
                // Matching is an ordinal, case-insensitive prefix test on the hashtag names. For
                // example, "ab" matches "AbC" but not "cab". An empty normalized term matches
                // every hashtag in the conversation.
                var matchingHashtags = from hashtag in allHashtags where hashtag.StartsWith(normalizedSearchTerm, StringComparison.OrdinalIgnoreCase) select hashtag;

                // Count() runs the deferred query once for this log entry. The caller runs it
                // again when it enumerates the result.
                Logger.Verbose("Returning '{0}' matching hashtags of a total of '{1}' for search in conversation '{2}' for term '{3}' normalized to '{4}'.", matchingHashtags.Count(), allHashtags.Count, chatId, searchTerm, normalizedSearchTerm);

                return matchingHashtags;
            }
            catch (InvalidModelStateException e)
            {
                // An invalid model state is logged and turned into an empty result, so callers
                // never see this exception from this method.
                Logger.Error("Cannot process hashtags search request for chat '{0}' and term '{1}' because an invalid model state was detected.", e, chatId, searchTerm);

                return Enumerable.Empty<string>();
            }
        }
    }
}
