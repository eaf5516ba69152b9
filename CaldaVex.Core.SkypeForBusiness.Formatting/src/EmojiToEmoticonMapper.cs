/*
 * Maps emoji strings to emoticon strings using the shared table from EmojiEmoticonMappingProvider;
 * its only check of its own is that an entity is non-null.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public class EmojiToEmoticonMapper : AbstractEntityMapper<string, string>
    {
        public EmojiToEmoticonMapper() : base(EmojiEmoticonMappingProvider.EmojiToEmoticonMapping)
        {
        }

        protected override void AssertEntityValid(string entity)
        {
            AssertionHelper.NotNull(entity, nameof(entity));
        }
    }
}
