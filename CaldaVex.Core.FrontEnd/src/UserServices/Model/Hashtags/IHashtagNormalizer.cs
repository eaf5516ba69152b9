namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    /// <summary>
    /// An object that can normalize a hashtag for comparison.
    internal interface IHashtagNormalizer
    {
        /// <summary>
        /// Normalize the given hashtag for comparison.
        /// <param name="hashtag">The hashtag to normalize.</param>
        /// <returns>A normalized hashtag.</returns>
        string NormalizeHashtag(string hashtag);
    }
}
