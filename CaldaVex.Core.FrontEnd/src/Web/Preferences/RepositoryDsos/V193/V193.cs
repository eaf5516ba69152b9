/*
 * Declares the enum forms that the repository layer serializes with the data contract serializer,
 * all in one shared contract namespace; each member carries EnumMember, so its name, not its
 * number, is what gets written and read back.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V193
{
	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193MessageLayoutTypeDso
	{
		[EnumMember]
		ParagraphLayout = 0,

		[EnumMember]
		TableLayout = 1
	}

	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193MarkingAsReadModeDso
	{
		[EnumMember]
		Automatic = 0,

		[EnumMember]
		Manual = 1
	}

	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193ConversationsOrderingModeDso
	{
		[EnumMember]
		MostRecentMessage = 0,

		[EnumMember]
		Alphabetical = 1
	}

	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193MessageDisplayModeDso
	{
		[EnumMember]
		Expanded = 0,

		[EnumMember]
		Collapsed = 1,

		[EnumMember]
		ProfilePictures = 2
	}
	
	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193ContactsOrderingModeDso
	{
		[EnumMember]
		Alphabetical = 0,

		[EnumMember]
		Presence = 1,
	}

	/// <summary>
	/// Member names, not numbers, reach the serialized form, so renaming Grouped or Ungrouped
	/// changes what is stored while renumbering does not.
	/// </summary>
	[DataContract(Namespace = "http://schemas.messaging.example/web/v19/3/repository")]
	public enum V193UnreadConversationsGroupingModeDso
	{
		[EnumMember]
		Grouped = 0,

		[EnumMember]
		Ungrouped = 1,
	}
}
