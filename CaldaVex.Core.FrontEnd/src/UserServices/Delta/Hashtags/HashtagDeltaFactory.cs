using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// Builds one <see cref="HashtagDelta"/> per hashtag model.
    /// </summary>
    internal sealed class HashtagDeltaFactory : IHashtagDeltaFactory
    {
        /// <inheritdoc />
        public IHashtagDelta CreateHashtagDelta(IHashtagModel hashtagModel)
        {
            AssertionHelper.NotNull(hashtagModel, nameof(hashtagModel));

            return new HashtagDelta(hashtagModel);
        }
    }
}
