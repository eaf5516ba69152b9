namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Says what presence, if any, a new local endpoint publishes for itself once it is
    /// established.
    /// </summary>
    public interface IInitialPresenceAutoPublicationSettings
    {
    }
}
