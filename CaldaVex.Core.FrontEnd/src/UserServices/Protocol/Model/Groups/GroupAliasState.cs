namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
    /// <summary>
    /// Specifies states that a group alias may be in.
    /// </summary>
    public enum GroupAliasState
    {
        /// <summary>
        /// The client with this device id does not have permission to setup this group alias, 
        /// and thus this alias may never be available to this client.  This may change if the client
        /// leaves and rejoins the host group.
        /// </summary>
        Unpublishable,

        /// <summary>
        /// The alias is neither published nor pending publication. To make the alias available to
        /// this client and others, one must first publish the alias via the SetGroupAlias request.
        /// </summary>
        NotPublished,

        /// <summary>
        /// The alias is currently published, but the operation has not been processed at all infrastructure,
        /// or published at the server for distribution.
        /// </summary>
        Publishing,

        /// <summary>
        /// The alias has been published and can be accessed by clients.
        /// </summary>
        Published, 

        /// <summary>
        /// The alias has been unpublished and is in the process of being removed.  The alias may still be
        /// accessed by clients until the remove process completes.
        /// </summary>
        Unpublishing
    }
}
