using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;
using DeltaChangedEventArgs = CaldaVex.Core.FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object>;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    /// <summary>
    /// Manages a collection of call deltas, creating and destroying them as models are added and removed.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    internal sealed class CallDeltaCollection : AbstractModelDependentCollection<ICallDelta, ICallModel>,
                                                ICallDeltaCollection
    {
        /// <summary>
        /// The delta factory used to create deltas.
        /// </summary>
        private readonly ICallDeltaFactory deltaFactory;


        /// <summary>
        /// Constructs a call delta collection.
        /// </summary>
        /// <param name="modelCollection">The collection of models on which this delta collection is based.</param>
        /// <param name="deltaFactory">The delta factory used to create deltas.</param>
        public CallDeltaCollection(
            IModelCollection<ICallModel> modelCollection,
            ICallDeltaFactory deltaFactory
            )
            : base(modelCollection, "call", "CallDeltaCollection")
        {
            // Assertions
            AssertionHelper.NotNull(deltaFactory, "deltaFactory");

            // Establish state
            this.deltaFactory = deltaFactory;
        }


        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs> DeltaChanged;


        /// <inheritdoc />
        public void Revert(IDictionary<string, IEnumerable<AbstractCallUpdate>> updates)
        {
            // Updates for calls whose delta is already gone, such as ended calls, are silently
            // dropped.
            AssertionHelper.NotNull(updates, "updates");

            foreach (var key in updates.Keys)
            {
                if (HasModel(key))
                {
                    // Each call's delta raises its own DeltaChanged, which is forwarded through
                    // HandleCallDeltaChanged.
                    GetModel(key).Revert(updates[key]);
                }
            }
        }


        /// <inheritdoc />
        protected override ICallDelta CreateModel(string modelId, ICallModel underlyingModel)
        {
            // Assertions
            AssertionHelper.NotNull(modelId, "modelId");
            // The handler is attached here and detached in CleanUpModel; both must stay paired so
            // no removed delta remains attached.
            AssertionHelper.NotNull(underlyingModel, "underlyingModel");

            // Create call delta and wire in event handler
            var callDelta = this.deltaFactory.CreateCallDelta(underlyingModel);
            callDelta.DeltaChanged += HandleCallDeltaChanged;

            return callDelta;
        }

        /// <inheritdoc />
        protected override void CleanUpModel(ICallDelta model)
        {
            // Assertions
            AssertionHelper.NotNull(model, "model");

            // The base cleanup runs first, then the handler is detached, so the disposed delta
            // raises nothing further through this collection.
            base.CleanUpModel(model);

            // Unhook handlers and dispose of delta
            model.DeltaChanged -= HandleCallDeltaChanged;
            // Disposing the delta detaches it from the underlying call model's events.
            model.Dispose();
        }

        /// <summary>
        /// Handles the event of a single call delta changing.
        /// </summary>
        /// <param name="sender">The sender of the event (call delta).</param>
        /// <param name="eventArgs">Additional event arguments.</param>
        private void HandleCallDeltaChanged(object sender, DeltaChangedEventArgs eventArgs)
        {
            // The delta's event args, including the call id, are forwarded unchanged to
            // subscribers of the collection.
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, eventArgs);
        }
    }
}
