using System.Data.OleDb;
using System.Data.SqlClient;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Provides connection string helper utilities
    // 
    // Implements: IConnectionStringHelper
    internal sealed class ConnectionStringHelper : IConnectionStringHelper
    {
        // Constant key/value pair for use of Windows integrated security in connection strings
        private const string IntegratedSecurityKey = "Integrated Security";


        // Overrides credentials in specified connection string with specified username and password
        // 
        // connectionString: Connection string to override credentials of
        // password: New password in connection string
        // userName: New username in connection string
        // 
        // Returns: New connection string with overridden username and password
        public string OverrideCredentials(string connectionString, string userName, string password)
        {
            AssertionHelper.NotNull(connectionString, nameof(connectionString));
            AssertionHelper.NotNull(userName, nameof(userName));
            AssertionHelper.NotNull(password, nameof(password));

            // Any UserID and Password already in the string are replaced by the new values, and
            // the other keys are kept.
            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(connectionString)
            {
                UserID = userName,
                Password = password
            };

            // Integrated Security is only compatible with Trusted_Connection=True, which may be present on the original
            // connection string.
            connectionStringBuilder.Remove(IntegratedSecurityKey);
            
            return connectionStringBuilder.ConnectionString;
        }


        // Adds integrated security to specified connection string
        // 
        // connectionString: Connection string to add integrated security to
        // 
        // Returns: Connection string with integrated security
        public string AddIntegratedSecurity(string connectionString)
        {
            AssertionHelper.NotNullOrEmpty(connectionString, nameof(connectionString));

            // Pooling is turned off along with integrated security, so connections made from the
            // result are not reused from a pool.
            SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(connectionString)
            {
                IntegratedSecurity = true,
                Pooling = false
            };

            return connectionStringBuilder.ConnectionString;
        }
    }
}
