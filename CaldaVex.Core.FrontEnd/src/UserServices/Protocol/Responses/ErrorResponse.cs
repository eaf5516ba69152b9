/*
 * Error response whose properties all have public setters and which has no explicit constructor.
 * The ErrorCode and ErrorType enum values live in private fields and are exposed as strings
 * through Description and Error. Accept hands the object to a push-response visitor.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
	[DataContract(Namespace = DataContractNamespace.Response)]
	public sealed class ErrorResponse : IPersistentResponse
	{
		#region Fields
		private ErrorCode errorCode;
		private ErrorType errorType;
		#endregion

		#region Properties
		[DataMember]
		public string RequestId { get; set; }
		[DataMember]
		public ChatType ChatType { get; set; }
		[DataMember]
		public string Description
		{
			// Until Description is set, errorCode holds the enum's zero value. The getter then
			// returns that member's name, or "0" if ErrorCode has no zero member.
			get { return errorCode.ToString(); }
			// Enum.Parse with this overload is case-sensitive. It throws ArgumentNullException on
			// null and ArgumentException on an unrecognized name, and it also accepts numeric
			// strings.
			set { errorCode = (ErrorCode)System.Enum.Parse(typeof(ErrorCode), value); }
		}
		[DataMember]
		public string Destination { get; set; }
		[DataMember]
		public string Error
		{
			get
			{
				return errorType.ToString();

			}
			set
			{
				// Follows the same parse rules as Description, applied to ErrorType. A failed
				// parse leaves errorType unchanged.
				errorType = (ErrorType)System.Enum.Parse(typeof(ErrorType), value);
			}
		}
		[DataMember]
		public bool IsAlert { get; set; }
		[DataMember]
		public IEnumerable<string> Messages { get; set; }
		#endregion

		#region Visitor Methods

		/// <summary>
		/// Visit(this) binds at compile time to the visitor's ErrorResponse overload, so the
		/// visitor gets the concrete type without a cast.
		/// </summary>
		public T Accept<T>(IPushResponseVisitor<T> pushResponseVisitor)
		{
			return pushResponseVisitor.Visit(this);
		}

		#endregion
	}
}
