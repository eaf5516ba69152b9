using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Provides information about a history capacity changed event.
    /// </summary>
    internal sealed class HistoryCapacityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initialises a new instance of <see cref="HistoryCapacityChangedEventArgs"/> with the specified parameters.
        /// </summary>
        /// <param name="modelId">The ID of the model for which the history capacity has changed.</param>
        /// <param name="capacity">The new history capacity.</param>
        public HistoryCapacityChangedEventArgs(string modelId, int capacity)
        {
            // validate
            AssertionHelper.NotNullOrEmpty(modelId, "modelId");

            // Capacity is not range-checked; any int, including zero or negative, is passed
            // through.
            this.ModelId = modelId;
            this.Capacity = capacity;
        }

        /// <summary>
        /// Returns the ID of the model for which the history capacity has changed.
        /// </summary>
        public string ModelId { get; }

        /// <summary>
        /// Returns the new history capacity.
        /// </summary>
        public int Capacity { get; }
    }
}
