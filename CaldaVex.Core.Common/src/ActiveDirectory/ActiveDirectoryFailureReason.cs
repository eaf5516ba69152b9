namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// The reasons an Active Directory operation can fail with.
    /// </summary>
    public enum ActiveDirectoryFailureReason
    {
        ServerCommunicationError,
        InternalError,
        InvalidAccountCredentials,
        AccountNotFound,
        AccountDisabled,
        TopologyNotFound,
        TimeOut,
        InvalidSearchParameters,
        NullSearchParameters,
        NoSearchResultsFound,
        InvalidInput,
        DomainWithSpecifiedNameOrNeitherTargetDomainControllerNorGlobalCatalogDiscovered,
        SiteWithSpecifiedIndexOrLocalMachineNotMemberOfDomainOrModerationEnabledAndSiteCouldNotBeDiscovered,
        InvalidSearchFilter,
        InvalidQuery,
        LdapProtocolError,
        ServerNotOperational,
        ServerBusy,
        NotEstablished,
        QueryFormat
    }
}
