/*
 * Checks a LogOnRequest for its required fields and for two consistency rules on its modality
 * flags, yielding one error for each failed check. The checks run independently and in order, so
 * one request can produce several errors, such as a null device ID together with an empty token.
 * Requests of any other type pass through with no errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class LogOnRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Because Validate is an iterator, this assertion fires on first enumeration rather
            // than when the method is called.
            AssertionHelper.NotNull(data, "data");

            var request = data as LogOnRequest;

            if (request == null)
                yield break;

            // Only null is rejected. The device ID is not inspected any further.
            if (request.DeviceId == null)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.DeviceIdNotSpecified,
                        "LogOnRequest's device ID not specified");
            }

            // Null and "" are rejected, but a whitespace-only token passes this check.
            if (string.IsNullOrEmpty(request.AuthenticationToken))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.AuthenticationTokenNotSpecified,
                        "LogOnRequest's device authentication token not specified");
            }

            var disabledModalities = request.DisabledModalities;

            // Disabling just one of the two user-configurable modalities is allowed. Disabling
            // both, as with GroupChat | InstantMessaging, is rejected.
            if (
                disabledModalities.HasFlag(Protocol.Model.Modality.UserConfigurableModalities.GroupChat) &&
                disabledModalities.HasFlag(Protocol.Model.Modality.UserConfigurableModalities.InstantMessaging))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidDisabledModalities,
                        "LogOnRequest specified all modalities as disabled.");
            }

            // Zero is treated as the unset value, and any other value passes.
            if (request.SynchronizationId == 0)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SynchronizationIdNotSpecified,
                        "LogOnRequest's synchronization ID not specified.");
            }

            var clientUnsupportedModalities = request.ClientUnsupportedModalities;

            // Marking PrivateAudio unsupported requires MultipartyAudio to be marked unsupported
            // too. So {PrivateAudio} fails, {PrivateAudio, MultipartyAudio} passes, and
            // {MultipartyAudio} alone passes.
            if (clientUnsupportedModalities.HasFlag(Protocol.Model.Modality.ClientConfigurableModalities.PrivateAudio) &&
                !clientUnsupportedModalities.HasFlag(Protocol.Model.Modality.ClientConfigurableModalities.MultipartyAudio))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidUnsupportedModalities,
                        "LogOnRequest specified invalid client unsupported modalities.");
            }
        }

        #endregion
    }
}
