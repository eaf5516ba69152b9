namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
    /// <summary>
    /// Marks a response that is sent to the client over its persistent connection. Responses that
    /// may also go out while the connection is down implement <see cref="IPushResponse"/> as well.
    /// </summary>
    public interface IPersistentResponse
    {
    }
}
