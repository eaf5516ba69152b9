using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for a meeting subject change event.
    /// </summary>
    public sealed class MeetingSubjectMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeetingSubjectMetadata" /> class.
        /// </summary>
        /// <param name="subject">
        /// The new meeting subject.
        /// </param>
        public MeetingSubjectMetadata(String subject)
        {
            // A null subject is allowed and stands for no subject.
            Subject = subject;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The new meeting subject.
        /// </summary>
        public String Subject { get; }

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
            var metadata = other as MeetingSubjectMetadata;

            // String.Equals accepts null on both sides, so two instances with a null subject
            // compare equal.
            return (metadata != null) && String.Equals(metadata.Subject, this.Subject, StringComparison.Ordinal);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="MeetingSubjectMetadata" />,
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
            return Equals(obj as MeetingSubjectMetadata);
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
            // A null subject hashes to the type's hash code, so every null-subject instance gets
            // the same value.
            return Subject != null ? Subject.GetHashCode() : typeof(MeetingSubjectMetadata).GetHashCode();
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
            // Compares only the type, not the subject, so two instances with different subjects
            // still count as the same kind of change.
            return other is MeetingSubjectMetadata;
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
            return "[MeetingSubjectMetadata: " + "Subject='" + (Subject ?? "<none>") + "']";
        }
        #endregion
    }
}
