namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using System;
	using System.Runtime.Serialization;

	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Thrown when an error occurs uploading a file.
	/// </summary>
	[Serializable]
	public sealed class FileUploadException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FileUploadException" /> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception that was raised when the error occurred.</param>
		/// <param name="failureReason">The reason for the failure.</param>
		public FileUploadException(string message, Exception innerException, FileUploadFailureReason failureReason)
			: base(message, innerException)
		{
			// The reason is stored both as a property and in Data, so it is still visible to code
			// that reads only Exception.Data.
			this.FailureReason = failureReason;
			this.Data.Add("FailureReason", failureReason);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FileUploadException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized data.</param>
		/// <param name="context">The source of this serialization.</param>
		private FileUploadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.FailureReason = (FileUploadFailureReason)info.GetValue("FailureReason", typeof(FileUploadFailureReason));
		}


		/// <summary>
		/// Gets the failure reason.
		/// </summary>
		/// <value>
		/// The failure reason.
		/// </value>
		public FileUploadFailureReason FailureReason { get; }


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
			// The base data is written first. The reason is then added under the same key name
			// used in Data.
			base.GetObjectData(info, context);

			// This check runs after the base call has already used the info object.
			AssertionHelper.NotNull(info, "info");

			info.AddValue("FailureReason", this.FailureReason);
		}
	}
}
