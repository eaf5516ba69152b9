namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Represents a mode value.
    /// </summary>
    public enum ModeValue
    {
        /// <summary>
        /// The Set/Unset pairs are not sequential for presenters: SetPresenter is 100, while
        /// UnsetPresenter is 111.
        /// </summary>
        SetManager = 10,
        UnsetManager = 11,
        SetPresenter = 100,
        UnsetPresenter = 111,
    }
}
