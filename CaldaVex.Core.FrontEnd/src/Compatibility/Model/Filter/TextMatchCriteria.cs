/*
 * Models text-matching criteria for filters. A top-level object holds positive parts, which may be
 * plain text parts or conjunctive parts grouping several text parts, and negative parts, which are
 * text parts only. Each text part carries its text plus case, whole-word and regex flags.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Filter
{
	using System.Collections.Generic;

	public class TextMatchCriteria
	{
		public TextMatchCriteria()
		{
		}

		/// <summary>
		/// Passes null for the negative parts, so NegativeParts stays null rather than empty. The
		/// default constructor leaves both collections null, and being getter-only they cannot be
		/// set later.
		/// </summary>
		public TextMatchCriteria(ICollection<BaseTextMatchCriteriaPart> positiveParts)
			: this(positiveParts, null)
		{
		}

		public TextMatchCriteria(ICollection<BaseTextMatchCriteriaPart> positiveParts, ICollection<TextMatchCriteriaTextPart> negativeParts)
		{
			this.PositiveParts = positiveParts;
			this.NegativeParts = negativeParts;
		}

		public ICollection<TextMatchCriteriaTextPart> NegativeParts
		{
			get;
		}

		public ICollection<BaseTextMatchCriteriaPart> PositiveParts
		{
			get;
		}
	}

	public class TextMatchCriteriaConjunctivePart : BaseTextMatchCriteriaPart
	{
		public TextMatchCriteriaConjunctivePart()
		{
		}

		public TextMatchCriteriaConjunctivePart(ICollection<TextMatchCriteriaTextPart> childParts)
		{
			// ChildParts is getter-only, so the default constructor leaves it null with no way to
			// fill it afterwards.
			this.ChildParts = childParts;
		}

		public ICollection<TextMatchCriteriaTextPart> ChildParts
		{
			get;
		}
	}

	public class TextMatchCriteriaTextPart : BaseTextMatchCriteriaPart
	{
		public TextMatchCriteriaTextPart()
		{
		}

		public TextMatchCriteriaTextPart(string text, bool matchCase, bool matchWholeWord)
		{
			this.Text = text;
			this.MatchCase = matchCase;
			this.MatchWholeWord = matchWholeWord;
		}

		/// <summary>
		/// Adds IsRegex on top of the three-argument overload, which leaves IsRegex false.
		/// </summary>
		public TextMatchCriteriaTextPart(string text, bool matchCase, bool matchWholeWord, bool isRegex)
			: this(text, matchCase, matchWholeWord)
		{
			this.IsRegex = isRegex;
		}

		public bool IsRegex
		{
			get;
			set;
		}

		public bool MatchCase
		{
			get;
			set;
		}

		public bool MatchWholeWord
		{
			get;
			set;
		}

		public string Text
		{
			get;
			set;
		}
	}
}
