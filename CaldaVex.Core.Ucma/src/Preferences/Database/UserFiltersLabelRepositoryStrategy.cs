/*
 * Supplies the user filters label to the shared repository strategy base class: the fixed label
 * name, plus how to turn a UserFiltersPreferencesLabel into stored text and back.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;


using Common.Concurrency.Tap;
using Common.Runtime;
using Labels;
using Items;
using V28;

internal sealed class UserFiltersLabelRepositoryStrategy : AbstractSharedRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>, UserFiltersPreferencesLabel>
{
    private const string LabelName = "kedzie.UserFilters";
    
    public UserFiltersLabelRepositoryStrategy(ILocalPreferencesRepository localPreferencesRepository,
        IRemotePreferencesRepository remotePreferencesRepository, ISequenceIdManager sequenceIdManager, string endpointId,
        ISimpleAsyncOperationBuffer asyncOperationBuffer) :
        base(localPreferencesRepository, remotePreferencesRepository, sequenceIdManager, LabelName, endpointId, asyncOperationBuffer)
    {
    }

    /// <summary>
    /// The default is a label loaded from an empty string, the same result that
    /// Deserialize(string.Empty) gives.
    /// </summary>
    protected override IItemisedPreferencesLabel<IFilterPreferenceItem> CreateDefaultValue()
    {
        var result = new UserFiltersPreferencesLabel();

        result.Load(string.Empty);

        return result;
    }

    protected override IItemisedPreferencesLabel<IFilterPreferenceItem> Deserialize(string value)
    {
        AssertionHelper.NotNull(value, nameof(value));

        var result = new UserFiltersPreferencesLabel();

        result.Load(value);

        return result;
    }

    /// <summary>
    /// Serialize takes the concrete label type while Deserialize returns the itemised interface,
    /// matching the base class's two type arguments.
    /// </summary>
    protected override string Serialize(UserFiltersPreferencesLabel value)
    {
        AssertionHelper.NotNull(value, nameof(value));

        return value.Save();
    }
}
