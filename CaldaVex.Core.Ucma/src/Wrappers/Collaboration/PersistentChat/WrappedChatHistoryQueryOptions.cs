/*
 * Mutable option set for a chat history query with public setters and no defaults assigned. Unset
 * values stay at their type defaults: null Authors and SearchString, DateTime.MinValue dates, zero
 * ResultLimit and StartingMessageId, and false flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public class WrappedChatHistoryQueryOptions
    {   
        #region Properties

        public ICollection<Uri> Authors { get; set; }

        public DateTime DateBeginning { get; set; }

        public DateTime DateEnding { get; set; }

        public bool MatchCaseSensitive { get; set; }

        public bool MatchExactPhrase { get; set; }

        public int ResultLimit { get; set; }

        public bool SearchOrderReversed { get; set; }

        public string SearchString { get; set; }

        public bool SortOrderReversed { get; set; }

        public long StartingMessageId { get; set; }
        
        #endregion
    }
}
