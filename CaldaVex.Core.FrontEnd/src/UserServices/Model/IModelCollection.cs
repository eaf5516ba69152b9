/*
 * A read-only view of models keyed by string id. It raises events when a model is added or
 * removed.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The type parameter is covariant, so a collection of a derived model type can be used as a
    /// collection of its base type.
    /// </summary>
    internal interface IModelCollection<out TModel> : IDisposable
    {
        event EventHandler<ModelChangedEventArgs> ModelAdded;
        event EventHandler<ModelChangedEventArgs> ModelRemoved;

        IEnumerable<string> ModelIds { get; }

        TModel GetModel(string modelId);
        bool HasModel(string modelId);
    }
}
