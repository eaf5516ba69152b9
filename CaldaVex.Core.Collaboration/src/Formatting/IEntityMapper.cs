/*
 * Maps one entity to another type, and CanMap reports whether a given entity is supported.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IEntityMapper<in TIn, out TOut>
    {
        TOut Map(TIn entity);

        bool CanMap(TIn entity);
    }
}
