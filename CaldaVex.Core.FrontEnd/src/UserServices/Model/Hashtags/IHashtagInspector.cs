namespace CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags
{
    using System.Collections.Generic;

    using Collaboration.Model.Messages;

    /// <summary>
    /// An object that can extract hastags from messages.
    internal interface IHashtagInspector
    {
        /// <summary>
        /// Parses the given message parts for hashtags and returns them in normalized form.
        /// Each hashtag will only be returned once, irrespective of how many instances are in the message.
        /// <param name="messageParts">The message to parse.</param>
        /// <returns>A collection of normalized hashtags.</returns>
        IEnumerable<string> GetHashtags(IEnumerable<IMessagePart> messageParts);
    }
}
