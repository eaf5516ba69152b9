namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
    using CaldaVex.Core.FrontEnd.UserServices.Search;

    /// <summary>
    /// Contract of <see cref="encapsulating"/>, as its callers use it.
    /// </summary>
    internal interface IClientRequestHandler : IDisposable
    {
    }
}
