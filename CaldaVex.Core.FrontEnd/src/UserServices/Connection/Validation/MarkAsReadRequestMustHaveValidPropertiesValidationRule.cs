/*
 * Rejects a MarkAsReadRequest whose map of last-read message IDs by chat ID holds no entries.
 * Other request types yield nothing.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class MarkAsReadRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // As an iterator body, this null check runs on first enumeration, not at call time.
            AssertionHelper.NotNull(data, "data");

            var request = data as MarkAsReadRequest;

            if (request == null)
                yield break;

            // Only emptiness is checked: one entry is enough to pass, and the IDs inside are not
            // inspected. The failure is reported under ConversationIdNotSpecified.
            if (!request.LastReadMessageIdsByChatId.Any())
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "MarkAsReadRequest's last read message IDs dictionary is empty");
            }
        }

        #endregion
    }
}
