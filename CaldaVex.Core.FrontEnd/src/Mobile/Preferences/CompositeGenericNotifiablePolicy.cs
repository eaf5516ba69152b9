using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A composite generic notifiable policy, constructed from one or more generic notifiable policies, which acts as a logical OR.
	/// </summary>
	internal sealed class CompositeGenericNotifiablePolicy : IGenericNotifiablePolicy
	{
		/// <summary>
		/// The inner notifiable policies.
		/// </summary>
		public IEnumerable<IGenericNotifiablePolicy> NotifiablePolicies { get; }

		/// <summary>
		/// Constructs a composite generic notifiable policy with the specified inner generic notifiable policies.
		/// </summary>
		/// <param name="notifiablePolicies">The generic notifiable policies to use to evaluate notifiability.</param>
		public CompositeGenericNotifiablePolicy(IEnumerable<IGenericNotifiablePolicy> notifiablePolicies)
		{
			// An empty policy list is allowed, and then nothing is ever notifiable, because Any
			// over no items is false.
			AssertionHelper.NotNull(notifiablePolicies, nameof(notifiablePolicies));

			NotifiablePolicies = notifiablePolicies;
		}

		/// <inheritdoc />
		public bool IsNotifiable(bool isAlert, IEnumerable<string> matchedFilters)
		{
			// Evaluation stops at the first inner policy that returns true, so later policies may
			// not be called at all.
			AssertionHelper.NotNull(matchedFilters, nameof(matchedFilters));

			return NotifiablePolicies.Any(genericNotifiablePolicy => genericNotifiablePolicy.IsNotifiable(isAlert, matchedFilters));
		}

		public override string ToString()
		{
			return $"[Composite Generic Notifiable Policy: Notifiable Policies='{string.Join(", ", NotifiablePolicies)}']";
		}
	}
}
