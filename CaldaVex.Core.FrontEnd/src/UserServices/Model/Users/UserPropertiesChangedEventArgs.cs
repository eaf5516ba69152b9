/*
 * Event data carrying a UserProperties value that is set once in the constructor; the value is not
 * checked for null.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
	internal sealed class UserPropertiesChangedEventArgs : EventArgs
	{
		#region Constructors
		public UserPropertiesChangedEventArgs(UserProperties userProperties)
		{
		    UserProperties = userProperties;
		}
		#endregion

		#region Public Accessors
	    public UserProperties UserProperties
	    {
	        get;
	    } 
		#endregion
	}
}
