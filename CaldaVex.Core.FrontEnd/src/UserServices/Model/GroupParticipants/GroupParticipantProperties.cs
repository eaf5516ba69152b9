namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;

    /// <summary>
    /// Flags so that several changed participant properties can be reported together.
    /// </summary>
    [Flags]
    internal enum GroupParticipantProperties
    {
        /// <summary>
        /// No properties.
        None = 0,

        /// <summary>
        /// Alias field for <see cref="Collaboration.Model.Groups.IGroupParticipant"/>
        Alias = 1,
    }
}
