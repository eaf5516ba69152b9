/*
 * Reports a failed pool address resolution together with a failure reason. Both constructors set
 * FailureReason and also add it to Data under "FailureReason", so code that reads only the Data
 * dictionary can see it.
 */
using System;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	public sealed class ResolveGroupPoolAddressException : Exception
	{
		public ResolveGroupPoolAddressFailureReason FailureReason { get; }

		public ResolveGroupPoolAddressException(string message, ResolveGroupPoolAddressFailureReason failureReason)
			: base(message)
		{
			FailureReason = failureReason;
			base.Data.Add("FailureReason", FailureReason);
		}

		public ResolveGroupPoolAddressException(string message, Exception innerException, ResolveGroupPoolAddressFailureReason failureReason)
			: base(message, innerException)
		{
			FailureReason = failureReason;
			base.Data.Add("FailureReason", FailureReason);
		}
	}
}
