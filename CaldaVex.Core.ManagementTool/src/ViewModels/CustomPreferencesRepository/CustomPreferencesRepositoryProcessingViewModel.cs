using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.CustomPreferencesRepository
{
    /// <summary>
    ///     Defines a view model for the state of the custom preferences repository setup workflow that represents a processing
    ///     state where the user is presented with information about a processing operation.
    /// </summary>
    internal sealed class CustomPreferencesRepositoryProcessingViewModel
        : ViewModelBase
    {
        /// <summary>
        ///     Initialises the view model.
        /// </summary>
        /// <param name="description">
        ///     The description to provide to the user for this processing state.
        /// </param>
        public CustomPreferencesRepositoryProcessingViewModel(string description)
        {
            // Null is rejected, but an empty description is accepted.
            AssertionHelper.NotNull(description, nameof(description));
            this.Description = description;
        }

        /// <summary>
        ///     Gets the description of the processing state supported by this view model.
        /// </summary>
        public string Description { get; }
    }
}
