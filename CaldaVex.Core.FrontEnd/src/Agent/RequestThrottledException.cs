using System;
using System.Runtime.Serialization;



namespace CaldaVex.Core.FrontEnd.Agent
{
	/// <summary>
	/// <para>Identifies an exception for when a request to a channel implies that the agent is exceeding 
	/// some throttle set on the channel.</para>
	/// 
	/// <para>This exception should be thrown in reponse to when the method has been called too many times or
	///  with overly large parameters; preventing it from doing its job.</para>
	/// </summary>
	[Serializable]
	public sealed class RequestThrottledException : ChannelRequestFailedException
	{
		public RequestThrottledException(string message)
			: base(message)
		{
		}

		private RequestThrottledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
