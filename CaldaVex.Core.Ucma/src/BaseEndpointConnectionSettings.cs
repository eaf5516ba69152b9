using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.WebService;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// A container used to hold the settings required to establish a Lync endpoint with a CaldaVex Lync server.
    /// </summary>
    public abstract class BaseEndpointConnectionSettings : IEndpointConnectionSettings
    {
        /// <summary>
        /// The four service fields below start out null. Their setters refuse null, so once
        /// assigned they can never be cleared, but reading one before it is assigned returns null.
        /// </summary>
        private IExchangeServicesUrlProvider exchangeServicesUrlProvider;

        private IExchangeWebServicesAuthenticationStrategy exchangeWebServicesAuthenticationStrategy;

        private IFileTransferRepository fileTransferRepository;

        private ILocalPreferencesRepository localPreferencesRepository;
        
        /// <summary>
        /// Only the Active Directory searcher is required when the object is built. All the other
        /// collaborators are supplied later through property setters.
        /// </summary>
        protected BaseEndpointConnectionSettings(IActiveDirectorySearcher activeDirectorySearcher)
        {
            AssertionHelper.NotNull(activeDirectorySearcher, "activeDirectorySearcher");

            this.ActiveDirectorySearcher = activeDirectorySearcher;
        }

        public IActiveDirectorySearcher ActiveDirectorySearcher { get; private set; }

        /// <summary>
        /// This property may stay null, and the ToString overrides here guard against that.
        /// </summary>
        public string ApplicationName { get; set; }

        public bool IsExchangeOnlineEnabled { get; set; }

        /// <summary>
        /// The Exchange service URL provider.
        /// </summary>
        /// <value>The Exchange services URL provider.</value>
        public IExchangeServicesUrlProvider ExchangeServicesUrlProvider
        {
            get
            {
                return this.exchangeServicesUrlProvider;
            }

            // A null value throws at once rather than being stored.
            set
            {
                AssertionHelper.NotNull(value, "value");
                this.exchangeServicesUrlProvider = value;
            }
        }

        /// <summary>
        /// Gets or sets the authentication strategy used for Exchange web services requests.
        /// </summary>
        /// <value>The exchange web services authentication strategy.</value>
        public IExchangeWebServicesAuthenticationStrategy ExchangeWebServicesAuthenticationStrategy
        {
            get
            {
                return this.exchangeWebServicesAuthenticationStrategy;
            }

            // A null value throws at once rather than being stored.
            set
            {
                AssertionHelper.NotNull(value, "value");
                this.exchangeWebServicesAuthenticationStrategy = value;
            }
        }

        /// <summary>
        /// Gets the file transfer repository to be used by the endpoint.
        /// </summary>
        /// <value>The file transfer repository.</value>
        public IFileTransferRepository FileTransferRepository
        {
            get
            {
                return this.fileTransferRepository;
            }

            // A null value throws at once rather than being stored.
            set
            {
                AssertionHelper.NotNull(value, "value");
                this.fileTransferRepository = value;
            }
        }

        /// <summary>
        /// Gets the local user preferences repository.
        /// </summary>
        /// <value>The local preferences repository.</value>
        public ILocalPreferencesRepository LocalPreferencesRepository
        {
            get
            {
                return this.localPreferencesRepository;
            }

            // A null value throws at once rather than being stored.
            set
            {
                AssertionHelper.NotNull(value, "value");
                this.localPreferencesRepository = value;
            }
        }

        public override string ToString()
        {
            return "[BaseEndpointConnectionSettings: ApplicationName='" + (this.ApplicationName ?? string.Empty) + "']";
        }
    }
}
