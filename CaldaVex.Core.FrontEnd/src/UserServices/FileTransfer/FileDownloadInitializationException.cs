namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.Runtime.Serialization;

	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Thrown when an error occurs initializing a file download.
	/// </summary>
	[Serializable]
	public sealed class FileDownloadInitializationException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FileDownloadInitializationException" /> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception that was raised when the error occurred.</param>
		/// <param name="failureReason">The reason for the failure.</param>
		public FileDownloadInitializationException(string message, Exception innerException, FileDownloadInitializationFailureReason failureReason) 
			: base(message, innerException)
		{
			// The reason is recorded in Data as well as in the property. This mirrors
			// FileUploadException.
			this.FailureReason = failureReason;
			this.Data.Add("FailureReason", failureReason);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FileDownloadInitializationException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized data.</param>
		/// <param name="context">The source of this serialization.</param>
		private FileDownloadInitializationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.FailureReason = (FileDownloadInitializationFailureReason)info.GetValue("FailureReason", typeof(FileDownloadInitializationFailureReason));
		}


		/// <summary>
		/// Gets the failure reason.
		/// </summary>
		/// <value>
		/// The failure reason.
		/// </value>
		public FileDownloadInitializationFailureReason FailureReason { get; }


		/// <summary>
		/// Sets the <see cref="SerializationInfo" /> with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.Demand,
			SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base fields are serialized before FailureReason is added.
			base.GetObjectData(info, context);

			AssertionHelper.NotNull(info, "info");

			info.AddValue("FailureReason", this.FailureReason);
		}
	}
}
