using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes contact information on a user that is exchanged in Microsoft
    /// Skype for Business Online and management client through the Unified Communications Managed
    /// API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedContactCard
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedContactCard"/> class.
        /// </summary>
        /// <param name="displayName">The display name of the user.</param>
        /// <param name="emailAddress">The email address of the user.</param>
        /// <param name="isAllowedToShowPhoto">A value that indicates when photos can be shared.</param>
        /// <param name="photoHashValue">A hash of the updated photo value.</param>
        /// <param name="company">The name of the company for which the user works.</param>
        /// <param name="department">The department the user works in.</param>
        /// <param name="officeLocation">The office location of the user.</param>
        /// <param name="personalWebUrl">The personal webUrl of the user.</param>
        /// <param name="physicalAddress">A <see cref="WrappedPhysicalAddress"/> value that describes the physical address of the user.</param>
        /// <param name="phoneNumbers">An <see cref="IEnumerable{T}"/> that contains the phone numbers of the user.</param>
        /// <param name="isAgent">A <see cref="bool"/> value that describes if the user is an Agent.</param>
        /// <param name="jobTitle">The job title of the user.</param>
        /// <param name="categoryDataXml">The raw XML of the user role categories.</param>
        public WrappedContactCard(string displayName, string emailAddress, bool isAllowedToShowPhoto, string photoHashValue, string company, string department, string officeLocation, string personalWebUrl, WrappedPhysicalAddress physicalAddress, IEnumerable<WrappedPhoneNumber> phoneNumbers, bool isAgent, string jobTitle, string categoryDataXml)
        {
            // No argument is checked, so every reference field, including the phone number list
            // and the address, may be null.
            this.DisplayName = displayName;
            this.EmailAddress = emailAddress;
            this.IsAllowedToShowPhoto = isAllowedToShowPhoto;
            this.PhotoHashValue = photoHashValue;
            this.Company = company;
            this.Department = department;
            // The job title is assigned in a different order from the parameter list, which is
            // harmless because each property is assigned exactly once.
            this.JobTitle = jobTitle;
            this.OfficeLocation = officeLocation;
            this.PersonalWebUrl = personalWebUrl;
            this.PhysicalAddress = physicalAddress;
            // The sequence is stored without being copied or materialised.
            this.PhoneNumbers = phoneNumbers;
            this.IsAgent = isAgent;
            // The XML is kept as raw text and is not parsed or validated here.
            this.CategoryDataXml = categoryDataXml;
        }

        /// <summary>
        /// Gets the display name of the user.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Gets the email address of the user.
        /// </summary>
        public string EmailAddress { get; }

        /// <summary>
        /// Gets a value that indicates when photos can be shared.
        /// </summary>
        public bool IsAllowedToShowPhoto { get; }

        /// <summary>
        /// Gets a hash of the updated photo value.
        /// </summary>
        public string PhotoHashValue { get; }

        /// <summary>
        /// Gets the name of the company for which the user works.
        /// </summary>
        public string Company { get; }

        /// <summary>
        /// Gets the department the user works in.
        /// </summary>
        public string Department { get; }

        /// <summary>
        /// Gets the job title of the user.
        /// </summary>
        public string JobTitle { get; }

        /// <summary>
        /// Gets the office location of the user.
        /// </summary>
        public string OfficeLocation { get; }

        /// <summary>
        /// Gets the personal webUrl of the user.
        /// </summary>
        public string PersonalWebUrl { get; }

        /// <summary>
        /// Gets a <see cref="WrappedPhysicalAddress"/> value that describes the physical address of the user.
        /// </summary>
        public WrappedPhysicalAddress PhysicalAddress { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> that contains the phone numbers of the user.
        /// </summary>
        public IEnumerable<WrappedPhoneNumber> PhoneNumbers { get; }

        /// <summary>
        /// Gets a <see cref="bool"/> value that describes if the user is an Agent.
        /// </summary>
        public bool IsAgent { get; }

        /// <summary>
        /// Gets the raw XML of the user role categories.
        /// </summary>
        public string CategoryDataXml { get; }
    }
}
