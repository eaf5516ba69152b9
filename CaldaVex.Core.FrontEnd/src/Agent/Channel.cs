/*
 * Mutable data object describing a channel: its names, address, description, subject, metadata,
 * file acceptance and message and story length limits, with IsReadOnly marked obsolete.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Agent
{
    public sealed class Channel
    {
        public bool CanAcceptFiles { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }

        public string Id { get; set; }

        [Obsolete("Always returns false. Cannot reliably be determined.")]
        public bool IsReadOnly { get; set; }

        public IDictionary<string, string> Metadata { get; set; }

        public string Subject { get; set; }

        public int MaxMessageLength { get; set; }

        public int MaxStoryLength { get; set; }
    }
}
