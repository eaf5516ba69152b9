using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Represents a factory that will construct instances of <see cref="ClientRequestValidator"/>.
    /// </summary>
    public interface ISessionClientRequestValidatorFactory
    {
        /// <summary>
        /// Create an instance of <see cref="ClientRequestValidator"/>.
        /// </summary>
        /// <param name="supportedModalities">
        /// The clients supported modalities by the current mode of the session.
        /// </param>
        /// <returns>
        /// A <see cref="ClientRequestValidator"/> for a client.
        /// </returns>
        ClientRequestValidator CreateClientRequestValidator(SupportedModalities supportedModalities);
    }
}
