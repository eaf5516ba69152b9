/*
 * Turns UCMA presence publication into task-based calls for user endpoints, and provides an
 * application endpoint variant that refuses publication. Both classes build on the shared local
 * endpoint presence wrapper. The user variant turns the wrapped state, availability, activity and
 * optional device type into a UCMA PresenceState. It publishes that state by bridging the
 * BeginUpdatePresenceState/EndUpdatePresenceState pair into a Task with Task.Factory.FromAsync,
 * run through ExceptionWrappingHelper. The application variant throws NotSupportedException from
 * all three of its publishing methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.Presence;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Meets the user presence interface for application endpoints but rejects each publication
    /// call. These methods are not async, so they throw at the call site before any Task is
    /// returned, not when the result is awaited.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class WrappedApplicationEndpointPresenceServices :
        WrappedLocalEndpointPresenceServices, IWrappedUserEndpointPresenceServices
    {
        #region Constructors
        public WrappedApplicationEndpointPresenceServices(
            LocalEndpointPresenceServices localEndpointPresenceServices, IExecutionContext executionContext)
            : base(localEndpointPresenceServices, executionContext)
        {
        }
        #endregion

        #region IWrappedUserEndpointPresenceServices Method Implementations
        public Task UpdatePresenceStateAsync(
            WrappedPresenceStateType stateType, int availability, IWrappedPresenceActivity activity)
        {
            throw new System.NotSupportedException("Presence publication is not supported on an application endpoint.");
        }

        public Task UpdatePresenceStateAsync(
            WrappedPresenceStateType stateType, Int32 availability, IWrappedPresenceActivity activity,
            WrappedDeviceType deviceType)
        {
            throw new System.NotSupportedException("Presence publication is not supported on an application endpoint.");
        }

        public Task ResetUserStateAsync()
        {
            throw new System.NotSupportedException("Presence publication is not supported on an application endpoint.");
        }
        #endregion
    }

    [ExcludeFromCodeCoverage]
    internal sealed class WrappedUserEndpointPresenceServices : WrappedLocalEndpointPresenceServices,
        IWrappedUserEndpointPresenceServices
    {
        #region Private and Protected Fields
        /// <summary>
        /// The typed user service is kept because the publishing calls below need its
        /// BeginUpdatePresenceState and EndUpdatePresenceState methods.
        /// </summary>
        private readonly UserEndpointPresenceServices userEndpointPresenceServices;
        #endregion

        #region Constructors
        public WrappedUserEndpointPresenceServices(
            UserEndpointPresenceServices userEndpointPresenceServices, IExecutionContext executionContext)
            : base(userEndpointPresenceServices, executionContext)
        {
            // The base constructor has already received this same reference, since base
            // constructor arguments are evaluated before this body runs.
            AssertionHelper.NotNull(userEndpointPresenceServices, "userEndpointPresenceServices");
            
            this.userEndpointPresenceServices = userEndpointPresenceServices;
        }
        #endregion

        #region IWrappedUserEndpointPresenceServices Method Implementations
        public async Task UpdatePresenceStateAsync(
            WrappedPresenceStateType stateType, int availability, IWrappedPresenceActivity activity)
        {
            // Because of the ?. operator, a null activity reaches PresenceState as null instead of
            // being converted. This overload leaves the device type as PresenceState sets it.
            var presenceState = new PresenceState(stateType.ToUcma(), availability, activity?.ToUcma());
            // FromAsync passes presenceState as the single Begin argument and null as the async
            // state. Failures from EndUpdatePresenceState surface through the awaited helper call.
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    userEndpointPresenceServices.BeginUpdatePresenceState,
                    userEndpointPresenceServices.EndUpdatePresenceState, presenceState, null));
        }

        public async Task UpdatePresenceStateAsync(
            WrappedPresenceStateType stateType, int availability, IWrappedPresenceActivity activity, 
            WrappedDeviceType deviceType)
        {
            // Same as the three-argument overload, except that the converted device type is set on
            // the state before publishing.
            var presenceState = new PresenceState(stateType.ToUcma(), availability, activity?.ToUcma())
            {
                DeviceType = deviceType.ToUcma()
            };
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    userEndpointPresenceServices.BeginUpdatePresenceState,
                    userEndpointPresenceServices.EndUpdatePresenceState, presenceState, null));
        }

        public async Task ResetUserStateAsync()
        {
            // Resets by publishing the UserAvailable state with an expiry time of 1 set on it. It
            // uses the same FromAsync bridge and exception helper as the update methods.
            var presenceState = PresenceState.UserAvailable;

            presenceState.SetExpiryTime(1);

            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    userEndpointPresenceServices.BeginUpdatePresenceState,
                    userEndpointPresenceServices.EndUpdatePresenceState, presenceState, null));
        }
        #endregion
    }
}
