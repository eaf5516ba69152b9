namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

    /// <summary>
    /// Validates the requests a client sends; each error found carries a
    /// <see cref="ClientRequestValidationErrorCode"/>.
    /// </summary>
    public interface IClientRequestValidator : IDataValidator<IClientRequest, ClientRequestValidationErrorCode>
    {
    }
}
