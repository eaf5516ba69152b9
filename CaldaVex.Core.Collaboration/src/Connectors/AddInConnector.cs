namespace CaldaVex.Core.Collaboration.Connectors
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The add-in connector provides connector support for arbitrary web service add-ins. It uses an URL rewriter to
    /// rewrite add-in URLs before sending them to end-clients to allow them to load the add-in web service instead.
    /// </summary>
    public sealed class AddInConnector : AbstractDecoratorConnector
    {
        private readonly bool addInsEnabled;
        private readonly IAddInUrlRewriter addInUrlRewriter;

        /// <summary>
        /// Creates a new instance of the <see cref="AddInConnector"/>.
        /// </summary>
        /// <param name="connector">The connector delegated to when operations are performed.</param>
        /// <param name="addInsEnabled">Whether or not add-ins are enabled.</param>
        /// <param name="addInUrlRewriter">The add-in URL rewriter to use to rewrite add-in URLs before sending them to
        /// end-clients.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when any parameter is <c>null</c>.</exception>
        public AddInConnector(IShimmableConnector connector, bool addInsEnabled, IAddInUrlRewriter addInUrlRewriter)
            : base(connector, "Add-in Connector")
        {
            // Only the rewriter is checked here; the null check on the decorated connector is left
            // to the base constructor.
            AssertionHelper.NotNull(addInUrlRewriter, nameof(addInUrlRewriter));

            this.addInsEnabled = addInsEnabled;
            this.addInUrlRewriter = addInUrlRewriter;
        }

        public override async Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            //// NOTE: Join the group - group add-ins will return the raw URL matching the add-in URL rewrite rules and
            //// must be rewritten to point to a local web service to host the add-in.
            var joinGroupResult = await base.JoinGroupAsync(groupId);
            // The decorated connector's result is only read, never mutated, so other holders of
            // the same instance keep seeing the raw add-in URLs.
            var groupMetadata = joinGroupResult.Metadata;

            Logger.Verbose(
                "Processing '{0}' metadata items for newly joined group '{1}' by inspecting for add-in metadata to " +
                "rewrite.",
                groupMetadata.Count(),
                groupId);

            // The "joined" and "updated" labels only change the log wording; both paths apply the
            // same rewrite rules.
            var rewrittenGroupMetadata = this.RewriteAddInMetadata(groupMetadata, groupId, "joined");

            //// NOTE: It is IMPORTANT that we return a new instance of the join group result rather than updating the
            //// instance returned by the decorated connector as we do not want other consumers which do not rely on the
            //// add-in connector to accidentally receive the rewritten metadata.
            return new JoinGroupResult(
                joinGroupResult.GroupParticipants,
                rewrittenGroupMetadata,
                joinGroupResult.GroupAliasesDiscoveryTask);
        }

        /// <summary>
        /// Group property updates are filtered through the same rewrite as joins, so clients never
        /// receive an unrewritten add-in URL from either path.
        /// </summary>
        protected override void OnGroupPropertiesChanged(
            object sender,
            GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            var groupMetadata = groupPropertiesChangedEventArgs.Metadata;
            var groupId = groupPropertiesChangedEventArgs.GroupId;

            Logger.Verbose(
                "Handling '{0}' updates of metadata for group '{1}' by inspecting for add-in metadata to rewrite.",
                groupMetadata.Count(),
                groupId);

            var rewrittenMetadata = this.RewriteAddInMetadata(groupMetadata, groupId, "updated");

            // With add-ins disabled, an update that carried only add-in metadata becomes empty,
            // and raising an empty update would tell clients nothing changed, so the event is
            // dropped.
            if (!rewrittenMetadata.Any())
            {
                Logger.Verbose(
                    "Abandoning propagating update of group metadata as no group metadata was resolved after add-in " +
                    "rewriting.");
                return;
            }

            // A fresh event args instance is raised, leaving the incoming one untouched for any
            // other subscribers.
            base.OnGroupPropertiesChanged(
                sender,
                new GroupPropertiesChangedEventArgs(groupId, rewrittenMetadata));
        }

        /// <summary>
        /// Returns the input sequence unchanged when there is nothing to rewrite. Otherwise it
        /// returns a new list with all add-in metadata removed and, when add-ins are enabled, a
        /// single rewritten entry appended at the end.
        /// </summary>
        private IEnumerable<IGroupMetadata> RewriteAddInMetadata(
            IEnumerable<IGroupMetadata> groupMetadata,
            string groupId,
            string description)
        {
            AssertionHelper.NotNull(groupMetadata, nameof(groupMetadata));
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(description, nameof(description));

            // Only the first add-in entry is rewritten; any further add-in entries are removed
            // along with it by the filter below.
            var addInMetadata = groupMetadata.OfType<AddInMetadata>().FirstOrDefault();

            if (addInMetadata == null)
            {
                Logger.Verbose(
                    "Skipping re-writing add-in URL for {0} group '{1}' as no add-in metadata was generated.",
                    description,
                    groupId);
                // The input is returned as-is, so callers must not assume a copy was made.
                return groupMetadata;
            }

            if (addInMetadata.Url == null)
            {
                Logger.Verbose(
                    "Skipping re-writing add-in URL for {0} group '{1}' as no add-in URL is specified in the " +
                    "generated metadata.",
                    description,
                    groupId);
                return groupMetadata;
            }

            // Every add-in entry is stripped, not only the first, so at most one add-in entry
            // survives the rewrite.
            var rewrittenGroupMetadata = groupMetadata.Where(md => !(md is AddInMetadata)).ToList();

            if (!this.addInsEnabled)
            {
                Logger.Verbose(
                    "Removing add-in URL '{0}' from add-in metadata for {1} group '{2}' as add-ins are disabled.",
                    addInMetadata.Url,
                    description,
                    groupId);

                // Disabled add-ins remove the URL entirely rather than passing the raw URL through
                // to clients.
                return rewrittenGroupMetadata;
            }

            Logger.Verbose(
                "Rewriting add-in URL '{0}' for {1} group '{2}' using add-in URL rewriter '{3}'.",
                addInMetadata.Url,
                description,
                groupId,
                this.addInUrlRewriter);

            var rewrittenUrl = this.addInUrlRewriter.RewriteUrl(addInMetadata.Url);

            Logger.Verbose(
                "Sending rewritten add-in URL '{0}' from '{1}' for {2} group '{3}'.",
                rewrittenUrl,
                addInMetadata.Url,
                description,
                groupId);

            // The rewritten entry goes to the end of the list, so metadata order can differ from
            // the input.
            rewrittenGroupMetadata.Add(new AddInMetadata(rewrittenUrl));
            return rewrittenGroupMetadata;
        }
    }
}
