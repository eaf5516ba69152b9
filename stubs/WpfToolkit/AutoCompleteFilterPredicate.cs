// Stand-in for the WPF Toolkit's AutoCompleteBox assembly (System.Windows.Controls.Input.Toolkit), which no
// package registry here serves. It keeps only what compiled code of the management tool uses: the
// AutoCompleteFilterPredicate<T> delegate that its view model hands to the box as the item filter. The box
// itself is in AutoCompleteBox.cs.
namespace System.Windows.Controls
{
    /// <summary>
    /// Decides whether an item matches the text typed into an auto-complete box.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    /// <param name="search">The text typed into the box.</param>
    /// <param name="item">The item to test.</param>
    /// <returns><c>true</c> if the item is shown as a match; otherwise <c>false</c>.</returns>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);
}
