/*
 * Describes which contacts a filter matches: the Me flag, a collection of names, or both, together
 * with a Negative flag.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Filter
{
	using System.Collections.Generic;

	public class ContactMatchCriteria
	{
		public ContactMatchCriteria()
		{
		}

		public ContactMatchCriteria(bool me, bool negative)
		{
			this.Me = me;
			this.Negative = negative;
		}

		public ContactMatchCriteria(ICollection<string> names)
			: this(names, false)
		{
		}

		public ContactMatchCriteria(ICollection<string> names, bool negative)
		{
			this.Names = names;
			this.Negative = negative;
		}

		public bool Me
		{
			get;
			set;
		}

		/// <summary>
		/// Getter-only and stored by reference. It stays null unless one of the names overloads is
		/// used.
		/// </summary>
		public ICollection<string> Names
		{
			get;
		}

		public bool Negative
		{
			get;
			set;
		}
	}
}
