using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Represents a factory that will construct instances of <see cref="IClientRequestValidator"/>.
    /// </summary>
    public interface IConciergeClientRequestValidatorFactory
    {
        /// <summary>
        /// Create a <see cref="IClientRequestValidator"/> that validates type of clients that are logging on.
        /// </summary>
        /// <param name="supportedModalities">
        /// The clients supported modalities by the current mode of the server.
        /// </param>
        /// <returns>
        /// A <see cref="IClientRequestValidator"/> for validating logon clients.
        /// </returns>
        IClientRequestValidator CreateLogOnRequestValidator(SupportedModalities supportedModalities);
    }
}
