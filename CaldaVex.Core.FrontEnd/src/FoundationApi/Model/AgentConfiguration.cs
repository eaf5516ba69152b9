/*
 * Holds one agent's ID, log-on name, channel URIs, metadata, provisioning mode and user IDs as
 * read-only values set at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.FrontEnd.Agent;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    public sealed class AgentConfiguration : AbstractConfiguration
    {
        public AgentConfiguration(string id, string logOnName, IEnumerable<Uri> channels, IDictionary<string, string> metaData, ProvisioningMode provisioningMode, IEnumerable<string> users) : base(id)
        {
            Users = users;
            ProvisioningMode = provisioningMode;
            // Metadata is copied into a new dictionary, so later changes to the caller's
            // dictionary don't reach it, and a null argument throws; channels and users are kept
            // as passed.
            MetaData = new Dictionary<string, string>(metaData);
            Channels = channels;
            LogOnName = logOnName;
        }

        /// <summary>
        /// Leaves every other property null or default.
        /// </summary>
        public AgentConfiguration(string id) : base(id)
        {
        }

        public string LogOnName { get; }
        public IEnumerable<Uri> Channels { get; }
        public IDictionary<string, string> MetaData { get; }

        public ProvisioningMode ProvisioningMode { get; }

        public IEnumerable<string> Users { get; }

        public override string ToString()
        {
            // Null users or channels print a count of 0.
            return string.Format("[Agent Configuration: ID='{0}' LogOnName='{1}' ProvisioningMode='{2}' User Count='{3}' Channel Count='{4}']", Id, LogOnName, ProvisioningMode, Users?.Count() ?? 0, Channels?.Count() ?? 0);
        }
    }
}
