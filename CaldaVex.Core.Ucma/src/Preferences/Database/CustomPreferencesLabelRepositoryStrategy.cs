/*
 * Gives AbstractCustomRepositoryStrategy the default, parse and save steps for a custom label.
 * Unlike the shared strategies, it is built from only a remote repository, a sequence ID manager,
 * a retry provider and a label name, with no local repository, endpoint ID or operation buffer.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal sealed class CustomPreferencesLabelRepositoryStrategy : AbstractCustomRepositoryStrategy<ICustomPreferencesLabel, CustomPreferencesLabel>
    {
        /// <summary>
        /// Count handed to the ActionRetryProvider created for each instance; internal, so other
        /// code in the assembly can read it.
        /// </summary>
        internal const int TimesToRepeatSetOperation = 5;

        public CustomPreferencesLabelRepositoryStrategy(
            IRemotePreferencesRepository remoteRepository,
            ISequenceIdManager sequenceIdManager,
            string labelName
        )
            : base(remoteRepository, sequenceIdManager, new ActionRetryProvider(TimesToRepeatSetOperation), labelName)
        {
        }

        protected override ICustomPreferencesLabel CreateDefaultValue()
        {
            var preferencesLabel = new CustomPreferencesLabel();
            preferencesLabel.Load(string.Empty);
            return preferencesLabel;
        }

        protected override ICustomPreferencesLabel Deserialize(string value)
        {
            AssertionHelper.NotNull(value, "value");

            var preferencesLabel = new CustomPreferencesLabel();
            preferencesLabel.Load(value);

            return preferencesLabel;
        }

        protected override string Serialize(CustomPreferencesLabel value)
        {
            AssertionHelper.NotNull(value, "value");

            return value.Save();
        }
    }
}
