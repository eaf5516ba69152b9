using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a job title change event.
    /// </summary>
    public sealed class JobTitleMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JobTitleMetadata" /> class.
        /// </summary>
        /// <param name="jobTitle">
        /// The job title.
        /// </param>
        public JobTitleMetadata(String jobTitle)
        {
            // A null job title is allowed and stands for no title.
            JobTitle = jobTitle;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The job title.
        /// </summary>
        public String JobTitle { get; }

        #endregion


        #region Implementation of ICollaborationMetadata
        /// <summary>
        /// true if the metadata has the same state as the current instance and is of the
        /// same type as the current instance; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public Boolean Equals(IUserMetadata other)
        {
            var metadata = other as JobTitleMetadata;

            // Ordinal comparison: titles that differ only in case compare unequal, and two null
            // titles compare equal.
            return (metadata != null) && String.Equals(metadata.JobTitle, this.JobTitle, StringComparison.Ordinal);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="JobTitleMetadata" />,
        /// its state is compared to the current instance's state.
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // A null or differently typed obj becomes null after the cast, and the typed Equals
            // then returns false.
            return Equals(obj as JobTitleMetadata);
        }
        /// <summary>
        /// Serves as a hash code function for a particular type.
        /// Returns the hash code of the current instance's state.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // A null title hashes to the type's hash code, so every null-title instance gets the
            // same value.
            return JobTitle != null ? JobTitle.GetHashCode() : typeof(JobTitleMetadata).GetHashCode();
        }
        #endregion
        #region Implementation of ITypeEquatable<IUserMetadata>
        /// <summary>
        /// true if the current instance's type is equal to <paramref name="other"/>'s type; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance's types are equal; otherwise, false.
        /// </returns>
        public Boolean TypeEquals(IUserMetadata other)
        {
            // Compares only the type, not the title, so two instances with different titles still
            // count as the same kind of change.
            return other is JobTitleMetadata;
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString
        /// method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            return "[JobTitleMetadata: JobTitle='" + (JobTitle ?? "<none>") + "']";
        }
        #endregion
    }
}
