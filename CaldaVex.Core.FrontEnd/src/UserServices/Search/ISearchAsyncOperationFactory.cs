/*
 * Creates an async operation for one search from its input, search id and chat id, yielding a
 * persistent response.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    internal interface ISearchAsyncOperationFactory<in TSearchInput> 
        where TSearchInput : class
    {
        IAsyncOperation<IPersistentResponse> CreateSearchAsyncOperation(TSearchInput searchInput, string searchId, string chatId);
    }
}
