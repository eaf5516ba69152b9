using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
	/// <summary>
	/// Creates connectors that add group alias support.
	/// </summary>
	public sealed class GroupAliasConnectorFactory : IGroupAliasConnectorFactory, IDisposable
	{
		#region Fields
		/// <summary>
		/// Dispose is guarded by this flag so that repeated calls have no further effect.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(GroupAliasConnectorFactory));

		/// <summary>
		/// aliasMaxLength is not range-checked here. It is passed unchanged to every sessions
		/// manager this factory creates.
		/// </summary>
		private readonly int aliasMaxLength;
		private readonly IGroupAliasServices groupAliasServices;
		private readonly IUniqueIdProvider uniqueIdProvider;
		#endregion //Fields

		#region Constructors
		/// <summary>
		/// Constructs a new <see cref="GroupAliasConnectorFactory"/> and initializes it to the specified <paramref name="aliasMaxLength"/>, <paramref name="groupAliasServices"/> and <paramref name="uniqueIdProvider"/>.
		/// </summary>
		/// <param name="aliasMaxLength">The maximum length of aliases supported by the local connector</param>
		/// <param name="groupAliasServices">The group alias services to use for communicating with remote sessions</param>
		/// <param name="uniqueIdProvider">The unique ID provider to use for supplying unique alias identifiers</param>
		/// <exception cref="ArgumentNullException">thrown if any parameter is null</exception>
		public GroupAliasConnectorFactory(int aliasMaxLength, IGroupAliasServices groupAliasServices, IUniqueIdProvider uniqueIdProvider)
		{
			AssertionHelper.NotNull(groupAliasServices, nameof(groupAliasServices));
			AssertionHelper.NotNull(uniqueIdProvider, nameof(uniqueIdProvider));

			this.aliasMaxLength = aliasMaxLength;
			this.groupAliasServices = groupAliasServices;
			this.uniqueIdProvider = uniqueIdProvider;
		}
		#endregion //Constructors

		#region IDisposable Members
		/// <summary>
		/// Disposes of resources held by this instance.
		/// </summary>
		public void Dispose()
		{
			// If TrySet returns false, Dispose has already run and returns at once without disposing the services again.
			if (!disposalFlag.TrySet())
			{
				return;
			}

			// The group alias services are shared by every connector this factory creates, so
			// disposing them here affects all of them.
			groupAliasServices.Dispose();
		}
		#endregion //IDisposable Members

		#region IGroupAliasConnectorFactory Members
		/// <summary>
		/// Creates an alias connector that wraps the specified <paramref name="shimmableConnector"/> and adds functionality concerning alias support to it.
		/// </summary>
		/// <param name="shimmableConnector">the inner connector to build the alias connector upon</param>
		/// <returns>an alias connector</returns>
		/// <exception cref="ArgumentNullException">thrown if <paramref name="shimmableConnector"/> is null</exception>
		/// <exception cref="ObjectDisposedException">thrown if the underlying instance has already been disposed when calling this method</exception>
		public IShimmableConnector CreateConnector(IShimmableConnector shimmableConnector)
		{
			AssertionHelper.NotNull(shimmableConnector, nameof(shimmableConnector));
			disposalFlag.AssertNotDisposed("Cannot create group alias connector as this instance has been disposed.");

			// Each connector gets its own sessions manager and session factory, but all of them
			// share groupAliasServices and uniqueIdProvider.
			return new GroupAliasConnector(shimmableConnector, new GroupAliasAwareSessionsManager(aliasMaxLength, new GroupAliasAwareSessionFactory(groupAliasServices), uniqueIdProvider));
		}
		#endregion //IGroupAliasConnectorFactory Members
	}
}
