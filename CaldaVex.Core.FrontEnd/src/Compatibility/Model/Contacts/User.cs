namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Chat user. Conveys information about particular user, including the user's presence / availability /user name /user display name /phone number /email, etc.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Creates an instance of <see cref="User" />.
        /// </summary>
        public User()
        {
        }

        /// <summary>
        /// Create a new instance of the user class.
        /// </summary>
        /// <param name="name">Name of the user</param>
        /// <param name="displayName">Display name</param>
        /// <param name="presence">Presence state and description</param>
        /// <param name="note">Presence note</param>
        /// <param name="external">SIP address for users on external domains</param>
        /// <param name="email">Mail address</param>
        /// <param name="company">The company</param>
        /// <param name="telephone">The telephone</param>
        /// <param name="userID">The User Id of the user</param>
        /// <param name="photoUri">The photo Uri of the user</param>
        public User(string name, string displayName, PresenceStateDescriptionPair presence,
                    string note, string external, string email, string company, string telephone,
                    string userID, string photoUri)
        {
            // No argument is checked; all of them may be null.
            Name = name;
            DisplayName = displayName;
            Presence = presence;
            Note = note;
            External = external;
            Email = email;
            Company = company;
            Telephone = telephone;
            UserId = userID;
            // NotePublishTime is not a parameter here and stays zero until it is set.
            PhotoUri = photoUri;
        }
        
        /// <summary>
        /// Gets or sets the Company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the DisplayName
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the External
        /// </summary>
        public string External { get; set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Presence Note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets the NotePublishTime
        /// </summary>
        public long NotePublishTime { get; set; }

        /// <summary>
        /// Gets or sets the PhotoUri
        /// </summary>
        public string PhotoUri { get; set; }

        /// <summary>
        /// Gets or sets the Presence
        /// </summary>
        public PresenceStateDescriptionPair Presence { get; set; }

        /// <summary>
        /// Gets or sets the Telephone
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// Gets or sets the UserId
        /// </summary>
        public string UserId { get; set; }
    }
}
