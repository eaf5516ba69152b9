using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="AbstractEntityMapper{TOriginalEntity,TMappedEntity}"/> which can map
    /// various expressive emoticons to emojis.
    /// </summary>
    public sealed class EmoticonToEmojiMapper : AbstractEntityMapper<string, string>
    {
        /// <summary>
        /// Initializes a new <see cref="EmoticonToEmojiMapper"/> instance.
        /// </summary>
        public EmoticonToEmojiMapper()
            : base(EmojiEmoticonMappingProvider.EmoticonToEmojiMapping)
        {
        }

        /// <summary>
        /// Asserts the specified entity is valid.
        /// </summary>
        /// <exception cref="ArgumentException">The entity is not valid.</exception>
        protected override void AssertEntityValid(string entity)
        {
            // Only null is rejected, so any other string, including an empty one, passes this
            // check; whether it maps is decided by the table passed to the base.
            AssertionHelper.NotNull(entity, "entity");
        }
    }
}
