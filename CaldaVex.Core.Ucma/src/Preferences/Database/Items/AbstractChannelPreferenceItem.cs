/*
 * Exposes a channel item's stored members as typed properties over the inherited member attribute
 * accessors, and normalises values as they are set. The parted date doubles as the joined flag,
 * message ids are clamped at zero, any time in 1970 is moved to year 1001, and setting the URI
 * also rewrites the item key.
 */
using System;
using Xml = System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
	internal abstract class AbstractChannelPreferenceItem : AbstractDockPreferenceItem
	{
		private const string LastReadMessageIdMember = "lastReadMessageId";
		private const string LastReadMessageTimeMember = "lastReadMessageTime";
		private const string LastReceivedMessageIdMember = "lastReceivedMessageId";
		private const string LastReceivedMessageTimeMember = "lastReceivedMessageTime";
		private const string PartedDateMember = "partedDate";
		private const string UriMember = "uri";

		internal AbstractChannelPreferenceItem()
		{ }

		protected AbstractChannelPreferenceItem(string defaultXml) : base(defaultXml)
		{ }

		/// <summary>
		/// Joined is encoded in the parted date: true stores DateTime.MinValue (year 1) and false
		/// stores the current local time, so reading back any date in year 1 gives true.
		/// </summary>
		public bool Joined
		{
			get
			{
				return ((DateTime)GetMemberAttributeValue(PartedDateMember)).Year == 1;
			}
			set
			{
				SetMemberAttributeValue(PartedDateMember, value ? DateTime.MinValue : DateTime.Now);
			}
		}

		public long LastReadMessageId
		{
			get
			{
				return (long)GetMemberAttributeValue(LastReadMessageIdMember);
			}
			set
			{
				// For example, -5 is stored as 0, while 0 and positive ids pass through unchanged.
				if (value < 0)
				{
					// Don't throw, just set the min value of 0.
					value = 0;
				}
				SetMemberAttributeValue(LastReadMessageIdMember, value);
			}
		}

		public DateTime LastReadMessageTime
		{
			get
			{
				return (DateTime)GetMemberAttributeValue(LastReadMessageTimeMember);
			}
			set
			{
				DateTime datetime = value;
				// Any date in 1970 is replaced, not only the epoch instant: 1970-06-15 10:30
				// becomes 1001-01-01 00:00, which drops the time of day as well.
				if (datetime.Year == 1970)
				{
					// Cannot be 1970 or more than likely the client will not display this correctly.
					datetime = new DateTime(1001, 1, 1);
				}
				SetMemberAttributeValue(LastReadMessageTimeMember, datetime);
			}
		}

		public long LastReceivedMessageId
		{
			get
			{
				return (long)GetMemberAttributeValue(LastReceivedMessageIdMember);
			}
			set
			{
				// Same clamping as LastReadMessageId.
				if (value < 0)
				{
					// Don't throw, just set the min value of 0.
					value = 0;
				}
				SetMemberAttributeValue(LastReceivedMessageIdMember, value);
			}
		}

		public DateTime LastReceivedMessageTime
		{
			get
			{
				return (DateTime)GetMemberAttributeValue(LastReceivedMessageTimeMember);
			}
			set
			{
				DateTime datetime = value;
				// Same year-1970 substitution as LastReadMessageTime, applied to the received
				// time.
				if (datetime.Year == 1970)
				{
					// Cannot be 1970 or more than likely the client will not display this correctly.
					datetime = new DateTime(1001, 1, 1);
				}
				SetMemberAttributeValue(LastReceivedMessageTimeMember, datetime);
			}
		}

		public virtual string? Uri
		{
			get
			{
				return (string?)GetMemberAttributeValue(UriMember);
			}
			set
			{
				// The value is written to both the uri member and the inherited key member, so
				// setting the URI keeps the item's key equal to it.
				SetMemberAttributeValue(UriMember, value);
				SetMemberAttributeValue(KeyMember, value);
			}
		}
	}
}
