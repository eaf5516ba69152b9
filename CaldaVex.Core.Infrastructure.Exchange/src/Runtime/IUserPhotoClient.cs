using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    /// <summary>
    /// Defines a client for uploading the user photo.
    /// </summary>
    public interface IUserPhotoClient : IDisposable
    {
        /// <summary>
        /// Initializes the client with the Exchange web services URL and the user's email address.
        /// </summary>
        /// <param name="exchangeWebservicesUrl">The exchange web services URL.</param>
        /// <param name="userEmailAddress">The email address of the user.</param>
        void Initialize(string exchangeWebservicesUrl, string userEmailAddress);

        /// <summary> 
        /// Sets the user photo. 
        /// </summary> 
        /// <param name="content">The stream to upload for the user photo.</param> 
        /// <param name="cancellationToken">A cancellation token.</param>
        Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken);
    }
}
