/*
 * Merges several ICE server configuration providers into one: its configurations are those of each
 * inner provider in turn, and an update from any inner provider is re-raised as this provider's
 * ConfigurationUpdated. Disposal detaches from and disposes every inner provider, so the composite
 * owns them.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using CaldaVex.Core.Common.Concurrency;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Common.Utilities;
	using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

	internal sealed class CompositeIceServerConfigurationProvider : IIceServerConfigurationProvider
	{
		private readonly IEnumerable<IIceServerConfigurationProvider> innerProviders;

		private readonly DisposalFlag disposalFlag = new DisposalFlag("CompositeIceServerConfigurationProvider");

		public CompositeIceServerConfigurationProvider(IEnumerable<IIceServerConfigurationProvider> innerProviders)
		{
			AssertionHelper.NotNull(innerProviders, "innerProviders");
			this.innerProviders = innerProviders;

			foreach (var innerProvider in this.innerProviders)
			{
				innerProvider.ConfigurationUpdated += this.OnInnerConfigurationUpdated;
			}
		}

		public event EventHandler<EventArgs> ConfigurationUpdated;

		public void Dispose()
		{
			// TrySet fails once the flag is set, so a repeated Dispose returns without touching
			// the inner providers again.
			if (!this.disposalFlag.TrySet())
			{
				return;
			}

			foreach (var innerProvider in this.innerProviders)
			{
				innerProvider.ConfigurationUpdated -= this.OnInnerConfigurationUpdated;
				innerProvider.Dispose();
			}
		}

		public IEnumerable<IceServerConfiguration> GetIceServerConfigurations()
		{
			// SelectMany is lazy, so the inner providers are queried when the result is
			// enumerated, not when this method returns.
			return this.innerProviders.SelectMany(p => p.GetIceServerConfigurations());
		}

		private void OnInnerConfigurationUpdated(object sender, EventArgs eventArgs)
		{
			EventUtilities.SafeRaise(this, ref this.ConfigurationUpdated, eventArgs);
		}
	}
}
