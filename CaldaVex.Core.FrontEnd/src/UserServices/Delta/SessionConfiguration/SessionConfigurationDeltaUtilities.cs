/*
 * Maps among session configuration update types, the model's properties and the concrete update
 * classes, for use by the delta. One method builds an update of a given type from the model's
 * current values, one lists the types whose properties differ from their defaults, and one
 * recovers the type from an update object. All of them recognize the same two types and throw
 * ArgumentException for anything else.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.SessionConfiguration
{
    /// <summary>
    ///     Logic utilities for <see cref="SessionConfigurationDelta"/>.
    ///     Primarily used to cut back on coupling for huge switch cases, which would otherwise have to exist in <see cref="SessionConfigurationDelta"/> for full extendibility.
    ///     Delta code does not need to be extended for usual session configuration changes, only this helper class.
    /// </summary>
    internal sealed class SessionConfigurationDeltaUtilities : ISessionConfigurationDeltaUtilities
    {
        /// <see cref="ISessionConfigurationDeltaUtilities.CreateSendableSessionConfigurationUpdate"/>
        public ISessionConfigurationUpdate CreateSendableSessionConfigurationUpdate(SessionConfigurationUpdateType sessionConfigurationUpdateType, ISessionConfigurationModel sessionConfigurationModel)
        {
            // The model must be non-null because the chosen case reads a property from it.
            AssertionHelper.NotNull(sessionConfigurationModel, "sessionConfigurationModel");

            // Each case copies one model property into a new update, so the update reflects the
            // model at call time.
            switch (sessionConfigurationUpdateType)
            {
                case(SessionConfigurationUpdateType.IceServerConfigurationsUpdate):
                    return new IceServerConfigurationsUpdate(sessionConfigurationModel.IceServersConfigurations);
                case(SessionConfigurationUpdateType.SetUserPhotoPermissionUpdate):
                    return new SetUserPhotoPermissionUpdate(sessionConfigurationModel.CanSetUserPhoto);
                default:
                    // Reached for any enum value other than the two supported types.
                    throw new ArgumentException(string.Format("Cannot create sendable session configurable update for unrecognized session configuration update type '{0}'.", sessionConfigurationUpdateType));
            }
        }

        /// <see cref="ISessionConfigurationDeltaUtilities.GetSessionConfigurationUpdateTypesForNonDefaultProperties"/>
        public IEnumerable<SessionConfigurationUpdateType> GetSessionConfigurationUpdateTypesForNonDefaultProperties(ISessionConfigurationModel sessionConfigurationModel)
        {
            // This is an iterator, so the null check and the property reads run only when the
            // result is first enumerated, not when the method is called.
            AssertionHelper.NotNull(sessionConfigurationModel, "sessionConfigurationModel");

            // Photo permission counts as non-default when it is false.
            if (!sessionConfigurationModel.CanSetUserPhoto)
            {
                yield return SessionConfigurationUpdateType.SetUserPhotoPermissionUpdate;
            }
            
            // The ICE configuration counts as non-default whenever it is non-null, including an
            // empty collection.
            if (sessionConfigurationModel.IceServersConfigurations != null)
            {
                yield return SessionConfigurationUpdateType.IceServerConfigurationsUpdate;
            }
        }

        /// <see cref="ISessionConfigurationDeltaUtilities.GetUpdateTypeFromUpdate"/>
        public SessionConfigurationUpdateType GetUpdateTypeFromUpdate(ISessionConfigurationUpdate sessionConfigUpdate)
        {
            // Types are tested in order, photo permission first and then ICE servers.
            AssertionHelper.NotNull(sessionConfigUpdate, "sessionConfigUpdate");

            // Use-simple-if-statements-instead-of-as-and-is-because-FxCop permits only single form down cast make me be...
            if (sessionConfigUpdate is SetUserPhotoPermissionUpdate)
            {
                return SessionConfigurationUpdateType.SetUserPhotoPermissionUpdate;
            }

            if (sessionConfigUpdate is IceServerConfigurationsUpdate)
            {
                return SessionConfigurationUpdateType.IceServerConfigurationsUpdate;
            }

            // Any other update class is rejected with the parameter name attached.
            throw new ArgumentException(string.Format("Cannot get session configuration update type for unrecognized update '{0}'.", sessionConfigUpdate), "sessionConfigUpdate");
        }
    }
}
