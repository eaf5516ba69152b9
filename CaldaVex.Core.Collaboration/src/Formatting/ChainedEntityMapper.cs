/*
 * Composes two mappers: the first maps an input, and the second maps that result, giving one
 * mapping from the first input type to the last output type.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public sealed class ChainedEntityMapper<TEntityIn, TEntityIntermediate, TEntityOut> : IEntityMapper<TEntityIn, TEntityOut>
    {
        private readonly IEntityMapper<TEntityIn, TEntityIntermediate> first;
        private readonly IEntityMapper<TEntityIntermediate, TEntityOut> second;

        public ChainedEntityMapper(IEntityMapper<TEntityIn, TEntityIntermediate> first, IEntityMapper<TEntityIntermediate, TEntityOut> second)
        {
            AssertionHelper.NotNull(first, "first");
            AssertionHelper.NotNull(second, "second");
            this.second = second;
            this.first = first;
        }

        public TEntityOut Map(TEntityIn entity)
        {
            return this.second.Map(this.first.Map(entity));
        }

        public bool CanMap(TEntityIn entity)
        {
            // The short-circuit keeps first.Map from running on an input that first cannot map.
            // For an input that passes, first.Map runs here and again inside Map.
            return this.first.CanMap(entity) && this.second.CanMap(this.first.Map(entity));
        }
    }
}
