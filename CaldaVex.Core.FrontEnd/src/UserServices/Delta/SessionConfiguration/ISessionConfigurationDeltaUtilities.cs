/*
 * Helpers that map between SessionConfigurationUpdateType values and sendable updates. They build
 * an update for one type from the model, list the types whose model properties are non-default,
 * and recover the type from an existing update.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration
{
    internal interface ISessionConfigurationDeltaUtilities
    {
        ISessionConfigurationUpdate CreateSendableSessionConfigurationUpdate(SessionConfigurationUpdateType sessionConfigurationUpdateType, Model.ISessionConfigurationModel sessionConfigurationModel);
        IEnumerable<SessionConfigurationUpdateType> GetSessionConfigurationUpdateTypesForNonDefaultProperties(Model.ISessionConfigurationModel sessionConfigurationModel);
        SessionConfigurationUpdateType GetUpdateTypeFromUpdate(ISessionConfigurationUpdate sessionConfigUpdate);
    }
}
