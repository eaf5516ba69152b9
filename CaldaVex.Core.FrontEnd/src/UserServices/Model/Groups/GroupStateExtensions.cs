namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
	/// <summary>
	/// Extension methods for group states.
	/// </summary>
	internal static class GroupStateExtensions
	{
		/// <summary>
		/// Whether the group state represents an internal state.
		/// </summary>
		/// <param name="groupState">
		/// The group state.
		/// </param>
		/// <returns>
		/// <c>true</c> if the group state is any of the internal states such as <see cref="GroupState.Initial"/>, otherwise <c>false</c>.
		/// </returns>
		public static bool IsInternalGroupState(this GroupState groupState)
		{
			// Initial, Ended and Disposed count as internal; every other state, including any
			// added later, falls to the default and counts as external.
			switch (groupState)
			{
				case GroupState.Initial:
				case GroupState.Ended:
				case GroupState.Disposed:
					return true;

				default:
					return false;
			}
		}
	}
}
