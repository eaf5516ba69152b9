namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Normalizes a hashtag as typed by a user for comparison with the hashtags of a conversation:
    /// surrounding white space and leading hash signs are removed. Case is left alone, since
    /// hashtags compare ignoring case.
    /// </summary>
    internal sealed class HashtagNormalizer : IHashtagNormalizer
    {
        /// <inheritdoc />
        public string NormalizeHashtag(string hashtag)
        {
            AssertionHelper.NotNull(hashtag, nameof(hashtag));

            return hashtag.Trim().TrimStart('#');
        }
    }
}
