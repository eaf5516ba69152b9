/*
 * A disposable preferences model that initializes and saves its pending updates asynchronously.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Threading.Tasks;

    interface IPreferencesModel : IDisposable
    {
        Task InitializeAsync();
        Task SavePendingUpdatesAsync();
    }
}
