/*
 * Packages preferences from a session model into a writable custom preferences environment.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface IPreferencesPackager
    {
        void Package(IWritableCustomPreferencesEnvironment environment, ISessionModel sessionModel);
    }
}
