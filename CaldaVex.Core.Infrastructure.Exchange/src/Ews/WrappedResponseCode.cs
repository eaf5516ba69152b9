namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The response codes of Exchange Web Services responses that the application tells apart; any other code is <see cref="Unknown"/>.
    /// </summary>
    public enum WrappedResponseCode
    {
        /// <summary>
        /// No error occurred.
        /// </summary>
        NoError,

        /// <summary>
        /// The service reported AccessDenied.
        /// </summary>
        AccessDenied,

        /// <summary>
        /// The service reported AccessModeSpecified.
        /// </summary>
        AccessModeSpecified,

        /// <summary>
        /// The service reported AccountDisabled.
        /// </summary>
        AccountDisabled,

        /// <summary>
        /// The service reported AdOperationError.
        /// </summary>
        AdOperationError,

        /// <summary>
        /// The service reported AdSessionFilterError.
        /// </summary>
        AdSessionFilterError,

        /// <summary>
        /// The service reported AdUnavailable.
        /// </summary>
        AdUnavailable,

        /// <summary>
        /// The service reported AddDelegatesFailed.
        /// </summary>
        AddDelegatesFailed,

        /// <summary>
        /// The service reported AddressSpaceNotFound.
        /// </summary>
        AddressSpaceNotFound,

        /// <summary>
        /// The service reported AffectedTaskOccurrencesRequired.
        /// </summary>
        AffectedTaskOccurrencesRequired,

        /// <summary>
        /// The service reported AttachmentNestLevelLimitExceeded.
        /// </summary>
        AttachmentNestLevelLimitExceeded,

        /// <summary>
        /// The service reported AttachmentSizeLimitExceeded.
        /// </summary>
        AttachmentSizeLimitExceeded,

        /// <summary>
        /// The service reported AutoDiscoverFailed.
        /// </summary>
        AutoDiscoverFailed,

        /// <summary>
        /// The service reported AvailabilityConfigNotFound.
        /// </summary>
        AvailabilityConfigNotFound,

        /// <summary>
        /// The service reported BatchProcessingStopped.
        /// </summary>
        BatchProcessingStopped,

        /// <summary>
        /// The service reported CallerIsInvalidAdAccount.
        /// </summary>
        CallerIsInvalidAdAccount,

        /// <summary>
        /// The service reported CannotCreatePostItemInNonMailFolder.
        /// </summary>
        CannotCreatePostItemInNonMailFolder,

        /// <summary>
        /// The service reported CannotGetExternalEcpUrl.
        /// </summary>
        CannotGetExternalEcpUrl,

        /// <summary>
        /// The service reported CannotGetSourceFolderPath.
        /// </summary>
        CannotGetSourceFolderPath,

        /// <summary>
        /// The service reported CannotSpecifySearchFolderAsSourceFolder.
        /// </summary>
        CannotSpecifySearchFolderAsSourceFolder,

        /// <summary>
        /// The service reported CannotUseFolderIdForItemId.
        /// </summary>
        CannotUseFolderIdForItemId,

        /// <summary>
        /// The service reported CannotUseItemIdForFolderId.
        /// </summary>
        CannotUseItemIdForFolderId,

        /// <summary>
        /// The service reported ChangeKeyRequired.
        /// </summary>
        ChangeKeyRequired,

        /// <summary>
        /// The service reported ChangeKeyRequiredForWriteOperations.
        /// </summary>
        ChangeKeyRequiredForWriteOperations,

        /// <summary>
        /// The service reported ClientDisconnected.
        /// </summary>
        ClientDisconnected,

        /// <summary>
        /// The service reported ClientIntentInvalidStateDefinition.
        /// </summary>
        ClientIntentInvalidStateDefinition,

        /// <summary>
        /// The service reported ClientIntentNotFound.
        /// </summary>
        ClientIntentNotFound,

        /// <summary>
        /// The service reported ConnectionFailed.
        /// </summary>
        ConnectionFailed,

        /// <summary>
        /// The service reported ContainsFilterWrongType.
        /// </summary>
        ContainsFilterWrongType,

        /// <summary>
        /// The service reported ContentConversionFailed.
        /// </summary>
        ContentConversionFailed,

        /// <summary>
        /// The service reported CorruptData.
        /// </summary>
        CorruptData,

        /// <summary>
        /// The service reported CreateItemAccessDenied.
        /// </summary>
        CreateItemAccessDenied,

        /// <summary>
        /// The service reported CreateManagedFolderPartialCompletion.
        /// </summary>
        CreateManagedFolderPartialCompletion,

        /// <summary>
        /// The service reported CreateSubfolderAccessDenied.
        /// </summary>
        CreateSubfolderAccessDenied,

        /// <summary>
        /// The service reported CrossSiteRequest.
        /// </summary>
        CrossSiteRequest,

        /// <summary>
        /// The service reported DataSizeLimitExceeded.
        /// </summary>
        DataSizeLimitExceeded,

        /// <summary>
        /// The service reported DataSourceOperationError.
        /// </summary>
        DataSourceOperationError,

        /// <summary>
        /// The service reported DistinguishedUserNotSupported.
        /// </summary>
        DistinguishedUserNotSupported,

        /// <summary>
        /// The service reported DuplicateInputFolderNames.
        /// </summary>
        DuplicateInputFolderNames,

        /// <summary>
        /// The service reported DuplicateUserIdsSpecified.
        /// </summary>
        DuplicateUserIdsSpecified,

        /// <summary>
        /// The service reported EmailAddressMismatch.
        /// </summary>
        EmailAddressMismatch,

        /// <summary>
        /// The service reported ExceededConnectionCount.
        /// </summary>
        ExceededConnectionCount,

        /// <summary>
        /// The service reported ExceededFindCountLimit.
        /// </summary>
        ExceededFindCountLimit,

        /// <summary>
        /// The service reported ExceededSubscriptionCount.
        /// </summary>
        ExceededSubscriptionCount,

        /// <summary>
        /// The service reported ExpiredSubscription.
        /// </summary>
        ExpiredSubscription,

        /// <summary>
        /// The service reported FolderCorrupt.
        /// </summary>
        FolderCorrupt,

        /// <summary>
        /// The service reported FolderExists.
        /// </summary>
        FolderExists,

        /// <summary>
        /// The service reported FolderNotFound.
        /// </summary>
        FolderNotFound,

        /// <summary>
        /// The service reported FolderPropertyRequestFailed.
        /// </summary>
        FolderPropertyRequestFailed,

        /// <summary>
        /// The service reported FolderSaveError.
        /// </summary>
        FolderSaveError,

        /// <summary>
        /// The service reported FolderSaveFailed.
        /// </summary>
        FolderSaveFailed,

        /// <summary>
        /// The service reported FolderSavePropertyError.
        /// </summary>
        FolderSavePropertyError,

        /// <summary>
        /// The service reported ImpersonateUserDenied.
        /// </summary>
        ImpersonateUserDenied,

        /// <summary>
        /// The service reported ImpersonationDenied.
        /// </summary>
        ImpersonationDenied,

        /// <summary>
        /// The service reported ImpersonationFailed.
        /// </summary>
        ImpersonationFailed,

        /// <summary>
        /// The service reported IncorrectSchemaVersion.
        /// </summary>
        IncorrectSchemaVersion,

        /// <summary>
        /// The service reported IncorrectUpdatePropertyCount.
        /// </summary>
        IncorrectUpdatePropertyCount,

        /// <summary>
        /// The service reported IndividualMailboxLimitReached.
        /// </summary>
        IndividualMailboxLimitReached,

        /// <summary>
        /// The service reported InsufficientResources.
        /// </summary>
        InsufficientResources,

        /// <summary>
        /// The service reported InternalServerError.
        /// </summary>
        InternalServerError,

        /// <summary>
        /// The service reported InternalServerTransientError.
        /// </summary>
        InternalServerTransientError,

        /// <summary>
        /// The service reported InvalidAccessLevel.
        /// </summary>
        InvalidAccessLevel,

        /// <summary>
        /// The service reported InvalidArgument.
        /// </summary>
        InvalidArgument,

        /// <summary>
        /// The service reported InvalidAuthorizationContext.
        /// </summary>
        InvalidAuthorizationContext,

        /// <summary>
        /// The service reported InvalidChangeKey.
        /// </summary>
        InvalidChangeKey,

        /// <summary>
        /// The service reported InvalidClientSecurityContext.
        /// </summary>
        InvalidClientSecurityContext,

        /// <summary>
        /// The service reported InvalidExcludesRestriction.
        /// </summary>
        InvalidExcludesRestriction,

        /// <summary>
        /// The service reported InvalidExpressionTypeForSubFilter.
        /// </summary>
        InvalidExpressionTypeForSubFilter,

        /// <summary>
        /// The service reported InvalidExtendedProperty.
        /// </summary>
        InvalidExtendedProperty,

        /// <summary>
        /// The service reported InvalidExtendedPropertyValue.
        /// </summary>
        InvalidExtendedPropertyValue,

        /// <summary>
        /// The service reported InvalidFolderId.
        /// </summary>
        InvalidFolderId,

        /// <summary>
        /// The service reported InvalidFolderTypeForOperation.
        /// </summary>
        InvalidFolderTypeForOperation,

        /// <summary>
        /// The service reported InvalidFractionalPagingParameters.
        /// </summary>
        InvalidFractionalPagingParameters,

        /// <summary>
        /// The service reported InvalidId.
        /// </summary>
        InvalidId,

        /// <summary>
        /// The service reported InvalidIdEmpty.
        /// </summary>
        InvalidIdEmpty,

        /// <summary>
        /// The service reported InvalidIdMalformed.
        /// </summary>
        InvalidIdMalformed,

        /// <summary>
        /// The service reported InvalidIdXml.
        /// </summary>
        InvalidIdXml,

        /// <summary>
        /// The service reported InvalidIndexedPagingParameters.
        /// </summary>
        InvalidIndexedPagingParameters,

        /// <summary>
        /// The service reported InvalidItemForOperationCreateItem.
        /// </summary>
        InvalidItemForOperationCreateItem,

        /// <summary>
        /// The service reported InvalidLicense.
        /// </summary>
        InvalidLicense,

        /// <summary>
        /// The service reported InvalidLogonType.
        /// </summary>
        InvalidLogonType,

        /// <summary>
        /// The service reported InvalidMailbox.
        /// </summary>
        InvalidMailbox,

        /// <summary>
        /// The service reported InvalidNetworkServiceContext.
        /// </summary>
        InvalidNetworkServiceContext,

        /// <summary>
        /// The service reported InvalidOperation.
        /// </summary>
        InvalidOperation,

        /// <summary>
        /// The service reported InvalidPagingMaxRows.
        /// </summary>
        InvalidPagingMaxRows,

        /// <summary>
        /// The service reported InvalidParentFolder.
        /// </summary>
        InvalidParentFolder,

        /// <summary>
        /// The service reported InvalidPropertyForOperation.
        /// </summary>
        InvalidPropertyForOperation,

        /// <summary>
        /// The service reported InvalidProxySecurityContext.
        /// </summary>
        InvalidProxySecurityContext,

        /// <summary>
        /// The service reported InvalidRecipients.
        /// </summary>
        InvalidRecipients,

        /// <summary>
        /// The service reported InvalidRequest.
        /// </summary>
        InvalidRequest,

        /// <summary>
        /// The service reported InvalidRestriction.
        /// </summary>
        InvalidRestriction,

        /// <summary>
        /// The service reported InvalidSchemaVersionForMailboxVersion.
        /// </summary>
        InvalidSchemaVersionForMailboxVersion,

        /// <summary>
        /// The service reported InvalidSecurityDescriptor.
        /// </summary>
        InvalidSecurityDescriptor,

        /// <summary>
        /// The service reported InvalidSerializedAccessToken.
        /// </summary>
        InvalidSerializedAccessToken,

        /// <summary>
        /// The service reported InvalidServerVersion.
        /// </summary>
        InvalidServerVersion,

        /// <summary>
        /// The service reported InvalidSid.
        /// </summary>
        InvalidSid,

        /// <summary>
        /// The service reported InvalidSmtpAddress.
        /// </summary>
        InvalidSmtpAddress,

        /// <summary>
        /// The service reported InvalidValueForProperty.
        /// </summary>
        InvalidValueForProperty,

        /// <summary>
        /// The service reported IrresolvableConflict.
        /// </summary>
        IrresolvableConflict,

        /// <summary>
        /// The service reported ItemCorrupt.
        /// </summary>
        ItemCorrupt,

        /// <summary>
        /// The service reported ItemNotFound.
        /// </summary>
        ItemNotFound,

        /// <summary>
        /// The service reported MailRecipientNotFound.
        /// </summary>
        MailRecipientNotFound,

        /// <summary>
        /// The service reported MailboxConfigurationError.
        /// </summary>
        MailboxConfigurationError,

        /// <summary>
        /// The service reported MailboxFailover.
        /// </summary>
        MailboxFailover,

        /// <summary>
        /// The service reported MailboxLogonFailed.
        /// </summary>
        MailboxLogonFailed,

        /// <summary>
        /// The service reported MailboxMoveInProgress.
        /// </summary>
        MailboxMoveInProgress,

        /// <summary>
        /// The service reported MailboxStoreUnavailable.
        /// </summary>
        MailboxStoreUnavailable,

        /// <summary>
        /// The service reported MessageDispositionRequired.
        /// </summary>
        MessageDispositionRequired,

        /// <summary>
        /// The service reported MessageSizeExceeded.
        /// </summary>
        MessageSizeExceeded,

        /// <summary>
        /// The service reported MimeContentConversionFailed.
        /// </summary>
        MimeContentConversionFailed,

        /// <summary>
        /// The service reported MimeContentInvalid.
        /// </summary>
        MimeContentInvalid,

        /// <summary>
        /// The service reported MimeContentInvalidBase64String.
        /// </summary>
        MimeContentInvalidBase64String,

        /// <summary>
        /// The service reported MissingArgument.
        /// </summary>
        MissingArgument,

        /// <summary>
        /// The service reported MissingEmailAddress.
        /// </summary>
        MissingEmailAddress,

        /// <summary>
        /// The service reported MissingInformationEmailAddress.
        /// </summary>
        MissingInformationEmailAddress,

        /// <summary>
        /// The service reported MissingInformationReferenceItemId.
        /// </summary>
        MissingInformationReferenceItemId,

        /// <summary>
        /// The service reported MissingRecipients.
        /// </summary>
        MissingRecipients,

        /// <summary>
        /// The service reported NameResolutionMultipleResults.
        /// </summary>
        NameResolutionMultipleResults,

        /// <summary>
        /// The service reported NameResolutionNoMailbox.
        /// </summary>
        NameResolutionNoMailbox,

        /// <summary>
        /// The service reported NameResolutionNoResults.
        /// </summary>
        NameResolutionNoResults,

        /// <summary>
        /// The service reported NoPropertyTagForCustomProperties.
        /// </summary>
        NoPropertyTagForCustomProperties,

        /// <summary>
        /// The service reported NonExistentMailbox.
        /// </summary>
        NonExistentMailbox,

        /// <summary>
        /// The service reported NotEnoughMemory.
        /// </summary>
        NotEnoughMemory,

        /// <summary>
        /// The service reported ParentFolderIdRequired.
        /// </summary>
        ParentFolderIdRequired,

        /// <summary>
        /// The service reported ParentFolderNotFound.
        /// </summary>
        ParentFolderNotFound,

        /// <summary>
        /// The service reported PermissionNotAllowedByPolicy.
        /// </summary>
        PermissionNotAllowedByPolicy,

        /// <summary>
        /// The service reported QuotaExceeded.
        /// </summary>
        QuotaExceeded,

        /// <summary>
        /// The service reported RecipientNotFound.
        /// </summary>
        RecipientNotFound,

        /// <summary>
        /// The service reported RequestAborted.
        /// </summary>
        RequestAborted,

        /// <summary>
        /// The service reported RequestStreamTooBig.
        /// </summary>
        RequestStreamTooBig,

        /// <summary>
        /// The service reported RequiredPropertyMissing.
        /// </summary>
        RequiredPropertyMissing,

        /// <summary>
        /// The service reported ResponseSchemaValidationError.
        /// </summary>
        ResponseSchemaValidationError,

        /// <summary>
        /// The service reported RestrictionTooComplex.
        /// </summary>
        RestrictionTooComplex,

        /// <summary>
        /// The service reported RestrictionTooLong.
        /// </summary>
        RestrictionTooLong,

        /// <summary>
        /// The service reported ResultSetTooBig.
        /// </summary>
        ResultSetTooBig,

        /// <summary>
        /// The service reported SchemaValidationError.
        /// </summary>
        SchemaValidationError,

        /// <summary>
        /// The service reported ServerBusy.
        /// </summary>
        ServerBusy,

        /// <summary>
        /// The service reported ServiceDiscoveryFailed.
        /// </summary>
        ServiceDiscoveryFailed,

        /// <summary>
        /// The service reported StaleObject.
        /// </summary>
        StaleObject,

        /// <summary>
        /// The service reported TimeoutExpired.
        /// </summary>
        TimeoutExpired,

        /// <summary>
        /// The service reported TooManyObjectsOpened.
        /// </summary>
        TooManyObjectsOpened,

        /// <summary>
        /// The service reported UnexpectedResponse.
        /// </summary>
        UnexpectedResponse,

        /// <summary>
        /// The service reported UnsupportedMapiPropertyType.
        /// </summary>
        UnsupportedMapiPropertyType,

        /// <summary>
        /// The service reported UnsupportedMimeConversion.
        /// </summary>
        UnsupportedMimeConversion,

        /// <summary>
        /// The service reported UnsupportedPathForQuery.
        /// </summary>
        UnsupportedPathForQuery,

        /// <summary>
        /// The service reported UnsupportedPathForSortGroup.
        /// </summary>
        UnsupportedPathForSortGroup,

        /// <summary>
        /// The service reported UnsupportedPropertyDefinition.
        /// </summary>
        UnsupportedPropertyDefinition,

        /// <summary>
        /// The service reported UnsupportedQueryFilter.
        /// </summary>
        UnsupportedQueryFilter,

        /// <summary>
        /// The service reported UnsupportedTypeForConversion.
        /// </summary>
        UnsupportedTypeForConversion,

        /// <summary>
        /// The service reported ValueOutOfRange.
        /// </summary>
        ValueOutOfRange,

        /// <summary>
        /// The service reported VirusDetected.
        /// </summary>
        VirusDetected,

        /// <summary>
        /// The service reported WebRequestInInvalidState.
        /// </summary>
        WebRequestInInvalidState,

        /// <summary>
        /// The service reported Win32InteropError.
        /// </summary>
        Win32InteropError,

        /// <summary>
        /// The service reported WrongServerVersion.
        /// </summary>
        WrongServerVersion,

        /// <summary>
        /// A response code that is not mapped.
        /// </summary>
        Unknown
    }
}
