/*
 * Hands out consecutive instance IDs for preferences presence categories. The starting value is
 * derived once by the wrapped generator from the seed and the 28-bit mask setting. Each call
 * returns the current value and then advances it by one.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using Common.Runtime;
	using Ucma.Wrappers.Collaboration.Presence;

	internal sealed class PreferencesPresenceCategoryInstanceIdGenerator : IPreferencesPresenceCategoryInstanceIdGenerator
	{
		private const int NumberOfBitsInMask = 28;

		private readonly string idSeed;
		private long currentInstanceId;

		public PreferencesPresenceCategoryInstanceIdGenerator(
			IWrappedInstanceIdGenerator instanceIdGenerator,
			string idSeed)
		{
			AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");
			AssertionHelper.NotNull(idSeed, "idSeed");

			this.idSeed = idSeed;
			currentInstanceId = instanceIdGenerator.CreateInstanceId(this.idSeed, NumberOfBitsInMask);
		}

		public long GenerateInstanceId()
		{
			// Post-increment: if the constructor produced 500, the first call returns 500 and
			// leaves 501 for the next call.
			return currentInstanceId++;
		}

		public override string ToString()
		{
			return string.Format(
				"[Preferences Presence Category Instance ID Generartor: CurrentInstanceID='{0}', Seed='{1}']",
				currentInstanceId,
				idSeed);
		}
	}
}
