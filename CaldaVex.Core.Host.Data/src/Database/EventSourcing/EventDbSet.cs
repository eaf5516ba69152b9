using System.Data.Entity;

namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
	/// <summary>
	/// Represents a wrapped set of <see cref="EventEntity"/>.
	/// </summary>
	internal sealed class EventDbSet : AbstractDbSet<EventEntity>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EventDbSet"/> class.
		/// </summary>
		/// <param name="set">The wrapped <see cref="IDbSet{TEntity}"/>.</param>
		public EventDbSet(IDbSet<EventEntity> set) : base(set)
		{
		}
	}
}
