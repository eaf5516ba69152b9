/*
 * Maps emoticon text, such as ":)" or "(kiss)", to chat emoticon values by handing a fixed lookup
 * table to the base entity mapper.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    public class EmoticonToWrappedChatEmoticonMapper : AbstractEntityMapper<string, WrappedChatEmoticon>
    {
        /// <summary>
        /// The table is static and shared by every instance. Its keys compare ordinally but ignore
        /// case, so ":d" maps like ":D", ":p" like ":P" and "b-)" like "B-)".
        /// </summary>
        private static readonly IDictionary<string, WrappedChatEmoticon> EmoticonToChatEmoticon =
            new Dictionary<string, WrappedChatEmoticon>(StringComparer.OrdinalIgnoreCase)
            {
                {":)", WrappedChatEmoticon.Smile},
                {":(", WrappedChatEmoticon.Frown},
                {"B-)", WrappedChatEmoticon.Cool},
                {":D", WrappedChatEmoticon.Laughing},
                {":O", WrappedChatEmoticon.Shocked},
                {":S", WrappedChatEmoticon.Confused},
                {":'(", WrappedChatEmoticon.Crying},
                {":P", WrappedChatEmoticon.Tongue},
                {";)", WrappedChatEmoticon.Wink},
                {":@", WrappedChatEmoticon.Angry},
                {"(kiss)", WrappedChatEmoticon.Kissing}
            };

        public EmoticonToWrappedChatEmoticonMapper() : base(EmoticonToChatEmoticon)
        {
        }

        /// <summary>
        /// Only null is rejected here. Text that is not a key is left to the base mapper.
        /// </summary>
        protected override void AssertEntityValid(string entity)
        {
            AssertionHelper.NotNull(entity, "entity");
        }
    }
}
