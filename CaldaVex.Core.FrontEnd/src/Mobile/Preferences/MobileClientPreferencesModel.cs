using System;
using System.Threading.Tasks;

using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// No op implementation of <see cref="IClientPreferencesModel"/>.
	/// </summary>
	internal sealed class MobileClientPreferencesModel : IClientPreferencesModel
	{
		/// <summary>Not used; never raised.</summary>
		public event EventHandler<EventArgs> ClientPreferencesUpdated
		{
			add { }
			remove { }
		}

		/// <inheritdoc />
		public Task InitializeAsync()
		{
			return Task.CompletedTask;
		}

		/// <inheritdoc />
		public Task SavePendingUpdatesAsync()
		{
			return Task.CompletedTask;
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}

		/// <inheritdoc />
		public IClientPreferencesPackage ClientPreferencesPackage => null;

		/// <inheritdoc />
		public void SetClientPreferencesPackage(IClientPreferencesPackage clientPreferencesPackage)
		{
			// No-op; client preferences are not supported here.
		}
	}
}
