/*
 * Checks a set-folders request. Other request types yield nothing, and a null folder list yields
 * one FoldersNotSpecified error and stops. Otherwise each folder is checked in turn, with at most
 * one error per folder, so an empty list yields none.
 */
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to set folders is valid.
    /// </summary>
    internal sealed class SetFoldersRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            SetFoldersRequest request = data as SetFoldersRequest;
            if (request == null)
            {
                yield break;
            }

            // This is checked before the loop so that foreach never runs over a null list.
            if (request.Folders == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.FoldersNotSpecified, "SetFoldersRequest's folders were not specified");
                yield break;
            }

            foreach (Protocol.Model.Preferences.Folder folder in request.Folders)
            {
                // The checks run in the order ID, name, node IDs and stop at the first failure, so
                // a folder with a blank ID and a blank name reports only FolderIdNotSpecified.
                // Whitespace-only values such as "  " count as missing.
                if (string.IsNullOrWhiteSpace(folder.Id))
                {
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.FolderIdNotSpecified, "SetFoldersRequest folder is invalid as the ID was not specified.");
                }
                else if (string.IsNullOrWhiteSpace(folder.FolderName))
                {
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.FolderNameNotSpecified, "SetFoldersRequest folder is invalid as the name was not specified.");
                }
                else if (folder.NodeIds == null)
                {
                    // An empty node ID list passes; only null is rejected.
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.FolderNodeIdsNotSpecified, "SetFoldersRequest folder is invalid as the node IDs were not specified.");
                }
            }
        }
    }
}
