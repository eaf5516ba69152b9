/*
 * Creates custom label strategies on demand, handing each one the same remote repository and
 * sequence ID manager supplied once at construction. The caller's name is prefixed through
 * CustomPreferencesLabelNameGenerator before use.
 */
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class CustomPreferencesLabelRepositoryStrategyFactory : ICustomPreferencesLabelRepositoryStrategyFactory
    {
        [NotNull] private readonly IRemotePreferencesRepository remotePreferencesRepository;
        [NotNull] private readonly ISequenceIdManager sequenceIdManager;

        public CustomPreferencesLabelRepositoryStrategyFactory([NotNull] IRemotePreferencesRepository remotePreferencesRepository, [NotNull] ISequenceIdManager sequenceIdManager)
        {
            AssertionHelper.NotNull(remotePreferencesRepository, "remotePreferencesRepository");
            AssertionHelper.NotNull(sequenceIdManager, "sequenceIdManager");

            this.remotePreferencesRepository = remotePreferencesRepository;
            this.sequenceIdManager = sequenceIdManager;
        }

        public IRepositoryStrategy<Labels.ICustomPreferencesLabel> CreateStrategy([NotNull] string labelName)
        {
            AssertionHelper.NotNull(labelName, "labelName");

            // Each call returns a new instance, so two calls with one name give separate
            // strategies that still share the sequence ID manager and the same prefixed key.
            return new CustomPreferencesLabelRepositoryStrategy(remotePreferencesRepository, sequenceIdManager, CustomPreferencesLabelNameGenerator.GetLabelName(labelName));
        }
    }
}
