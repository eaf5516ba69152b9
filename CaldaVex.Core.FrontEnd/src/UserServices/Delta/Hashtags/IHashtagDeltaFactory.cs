using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Hashtags
{
    /// <summary>
    /// Builds one delta per hashtag model; the caller disposes it.
    /// </summary>
    internal interface IHashtagDeltaFactory
    {
        /// <summary>
        /// Create an <see cref="IHashtagDelta"/> from an <see cref="IHashtagModel"/>.
        /// </summary>
        /// <param name="hashtagModel">
        /// The <see cref="IHashtagModel"/> to create the delta from.
        /// </param>
        /// <returns>
        /// An instance of an <see cref="IHashtagDelta"/>.
        /// </returns>
        IHashtagDelta CreateHashtagDelta(IHashtagModel hashtagModel);
    }
}
