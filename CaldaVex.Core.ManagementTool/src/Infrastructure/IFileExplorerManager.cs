namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Describes a facility to manage a native file explorer.
	/// </summary>
	internal interface IFileExplorerManager
	{
		/// <summary>
		///     Displays the system's default file explorer to the specified <paramref name="path" />.
		/// </summary>
		/// <param name="path">The file path to display.</param>
		/// <returns><c>true</c> when successful; otherwise <c>false</c>.</returns>
	    bool DisplayAndSelect(string path);
	}
}
