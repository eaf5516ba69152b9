/*
 * Answers client search requests asynchronously with a persistent response; managers are
 * disposable.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    internal interface ISearchRequestManager<in TClientRequest> : IDisposable
        where TClientRequest : IClientRequest
    {
        /// <summary>
        /// chatId comes before searchId here, the reverse of CreateSearchAsyncOperation; these are
        /// both strings, so swapping them still compiles.
        /// </summary>
        Task<IPersistentResponse> SearchAsync(TClientRequest request, string chatId, string searchId);
    }
}
