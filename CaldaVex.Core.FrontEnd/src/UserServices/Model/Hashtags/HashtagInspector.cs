namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Finds the hashtags of a message in its hashtag parts, in the order they appear; a hashtag
    /// used twice is returned twice, so that counts stay per use.
    /// </summary>
    internal sealed class HashtagInspector : IHashtagInspector
    {
        /// <inheritdoc />
        public IEnumerable<string> GetHashtags(IEnumerable<IMessagePart> messageParts)
        {
            AssertionHelper.NotNull(messageParts, "messageParts");

            return messageParts.OfType<HashtagMessagePart>().Select(part => part.Hashtag).ToList();
        }
    }
}
