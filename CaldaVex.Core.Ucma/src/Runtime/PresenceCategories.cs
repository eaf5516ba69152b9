using CaldaVex.Core.Ucma.Preferences;


namespace CaldaVex.Core.Ucma.Runtime
{
	/// <summary>
	/// Defines the collaboration presence categories that make up the core set of categories.
	/// </summary>
	internal static class PresenceCategories
	{
		/// <summary>
		/// Represents a collaboration presence category.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This field is read-only.
		/// </para>
		/// </remarks>
		public static readonly IPresenceCategoryItemProperties RoomSettings = new PresenceCategoryItemProperties("roomSetting", 1);


		/// <summary>
		/// Represents a collaboration presence category.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This field is read-only.
		/// </para>
		/// </remarks>
		public static readonly IPresenceCategoryItemProperties RoomUpdates = new PresenceCategoryItemProperties("roomUpdate", 1);


		/// <summary>
		/// Represents a collaboration presence category.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This field is read-only.
		/// </para>
		/// </remarks>
		public static readonly IPresenceCategoryItemProperties Filters = new PresenceCategoryItemProperties("gcFilterSetting", 1);


		/// <summary>
		/// Represents a collaboration presence category.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This field is read-only.
		/// </para>
		/// </remarks>
		public static readonly IPresenceCategoryItemProperties Invitations = new PresenceCategoryItemProperties("roomInvitation", 1);
	}
}
