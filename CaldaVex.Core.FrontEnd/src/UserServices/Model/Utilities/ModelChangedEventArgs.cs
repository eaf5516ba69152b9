/*
 * Carries the ID of a model added to or removed from a model collection. A null ID is rejected at
 * construction.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal sealed class ModelChangedEventArgs : EventArgs
    {
        public ModelChangedEventArgs(string modelId)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));

            ModelId = modelId;
        }

        public string ModelId { get; }
    }
}
