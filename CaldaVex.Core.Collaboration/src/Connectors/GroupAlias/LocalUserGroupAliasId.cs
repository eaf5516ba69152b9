using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
	/// <summary>
	/// Default implementation of the <see cref="ILocalUserGroupAliasId"/> interface.
	/// </summary>
	internal sealed class LocalUserGroupAliasId : ILocalUserGroupAliasId
	{
		/// <summary>
		/// Constructs a new <see cref="LocalUserGroupAliasId"/>.
		/// </summary>
		/// <param name="version">the version that uniquely identifies a state transition of the associated alias</param>
		public LocalUserGroupAliasId(long version)
		{
			Version = version;
		}

		/// <see cref="ILocalUserGroupAliasId.Version"/>
		public long Version { get; }

		/// <see cref="IEquatable{T}.Equals(T)"/>
		public bool Equals(ILocalUserGroupAliasId other)
		{
			// Identifiers are equal only when both are LocalUserGroupAliasId with the same
			// Version. A null argument or any other implementation gives false.
			return other is LocalUserGroupAliasId localUserGroupAliasId ? Version.Equals(localUserGroupAliasId.Version) : false;
		}

		/// <see cref="object.Equals(object)"/>
		public override bool Equals(object obj)
		{
			return Equals(obj as ILocalUserGroupAliasId);
		}

		/// <see cref="object.GetHashCode()"/>
		public override int GetHashCode()
		{
			return Version.GetHashCode();
		}

		/// <see cref="IComparable{T}.CompareTo(T)"/>
		public int CompareTo(ILocalUserGroupAliasId other)
		{
			// Unlike Equals, comparing against null or a different implementation throws instead
			// of returning a result.
			AssertionHelper.NotNull(other, nameof(other));

			LocalUserGroupAliasId localUserGroupAliasId = other as LocalUserGroupAliasId;
			if (localUserGroupAliasId == null)
			{
				throw new ArgumentException($"Cannot compare this instance '{GetType()}' to local group alias ID of different type '{other.GetType()}'.");
			}

			// Ordering follows Version, so a smaller version sorts first. For example, version 3
			// compared with version 5 gives a negative result.
			return Version.CompareTo(localUserGroupAliasId.Version);
		}

		/// <see cref="Object.ToString()"/>
		public override string ToString()
		{
			return $"[Local User Group Alias ID: {nameof(Version)}='{Version}']";
		}
	}
}
