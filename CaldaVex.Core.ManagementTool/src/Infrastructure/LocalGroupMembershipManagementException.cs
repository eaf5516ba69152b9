using System;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	/// Thrown when there has been an error managing local group membership.
	/// </summary>
	internal sealed class LocalGroupMembershipManagementException : ManagementToolException
	{
		/// <summary>
		/// Constructs a new <see cref="LocalGroupMembershipManagementException"/>.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
		public LocalGroupMembershipManagementException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
