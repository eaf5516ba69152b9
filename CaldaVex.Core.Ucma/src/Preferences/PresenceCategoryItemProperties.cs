/*
 * Pairs a presence category name with a container ID. The name must be non-empty, and the
 * container ID must pass UcmaAssertionHelper.ValidContainerId.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using Common.Runtime;

	internal sealed class PresenceCategoryItemProperties : IPresenceCategoryItemProperties
	{
		public PresenceCategoryItemProperties(string categoryName, int containerId)
		{
			AssertionHelper.NotNullOrEmpty(categoryName, "categoryName");
			UcmaAssertionHelper.ValidContainerId(containerId, "containerId");

			CategoryName = categoryName;
			ContainerId = containerId;
		}

		public string CategoryName { get; }

		public int ContainerId { get; }
	}
}
