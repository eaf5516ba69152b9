/*
 * Creates a get/set repository strategy for one custom preferences label, chosen by its name.
 */
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal interface ICustomPreferencesLabelRepositoryStrategyFactory
    {
        IRepositoryStrategy<ICustomPreferencesLabel> CreateStrategy(string labelName);
    }
}
