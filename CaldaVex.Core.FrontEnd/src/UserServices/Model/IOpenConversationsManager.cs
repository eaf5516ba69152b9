/*
 * A disposable manager that initializes and saves its pending updates asynchronously.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Threading.Tasks;

    interface IOpenConversationsManager : IDisposable
    {
        Task InitializeAsync();

        Task SavePendingUpdatesAsync();
    }
}
