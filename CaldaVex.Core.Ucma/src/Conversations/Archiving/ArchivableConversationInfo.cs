using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal sealed class ArchivableConversationInfo
    {
        public ArchivableConversationInfo(IEnumerable<UserInfo> participants, string customSubject, bool isMissed)
        {
            AssertionHelper.NotNull(participants, "participants");
            Participants = participants;
            CustomSubject = customSubject;
            IsMissed = isMissed;
        }

        /// <summary>
        /// Stores the given sequence as is; Count() in ToString enumerates it again on each call.
        /// </summary>
        public IEnumerable<UserInfo> Participants { get; }

        public string CustomSubject { get; }

        public bool IsMissed { get; }

        public override string ToString()
        {
            return string.Format("[Archivable conversation info: Participants='{0} participants' Custom Subject='{1}' Is Missed='{2}']", Participants.Count(), CustomSubject ?? "<none>", IsMissed);
        }
    }
}
