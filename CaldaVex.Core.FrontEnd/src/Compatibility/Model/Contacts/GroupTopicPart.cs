namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Represents the part of a group topic.
    /// </summary>
    public enum GroupTopicPart
    {
        /// <summary>
        /// Part of the group topic describing the group.
        /// </summary>
        Description = 0,

        /// <summary>
        /// Part of the group topic displayed by the endpoint.
        /// Also known as the group subject.
        /// </summary>
        Subject = 1,
    }
}
