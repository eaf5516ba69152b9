/*
 * Loads notification preferences asynchronously from a readable custom preferences environment.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface INotificationPreferencesLoader
    {
        Task LoadAsync(IReadableCustomPreferencesEnvironment environment);
    }
}
