namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using CaldaVex.Core.Common.Runtime;
   using CaldaVex.Core.Host.Data.Configuration;

   /// <summary>
   /// <para>Database installation parameters. These parameters are used as the basis for applying consistent credential handling.</para>
   /// </summary>
   internal sealed class DatabaseInstallationParameters
   {
      /// <summary>
      /// <para>Initializes a new instance of the <see cref="DatabaseInstallationParameters"/> class.</para>
      /// </summary>
      /// <param name="connectionString">
      /// <para>The connection string.</para>
      /// <para>See <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.ConnectionString" />.</para>
      /// </param>
      /// <exception cref="T:System.InvalidOperationException">Thrown when <paramref name="connectionString" /> is null or empty.</exception>
      public DatabaseInstallationParameters(string connectionString)
      {
         // Without an override the connection string alone must supply the login, so an empty one
         // is rejected here.
         AssertionHelper.NotNullOrEmpty(connectionString, "connectionString");

         this.ConnectionString = connectionString;
         // UserName and Password stay null on this path, and AuthenticationMethod keeps its
         // default value.
         this.OverrideCredentials = false;
      }

      /// <summary>
      /// <para>Initializes a new instance of the <see cref="DatabaseInstallationParameters" /> class.</para>
      /// </summary>
      /// <param name="connectionString">
      /// <para>The connection string.</para>
      /// <para>See <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.ConnectionString" />.</para>
      /// </param>
      /// <param name="userName">
      /// <para>The user name to use when accessing the database.</para>
      /// <para>See <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.UserName" />.</para>
      /// </param>
      /// <param name="password">
      /// <para>The password to use when connecting to the database.</para>
      /// <para>See <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.Password" />.</para>
      /// </param>
      /// <param name="authenticationMethod">The credentials to use when connection to the database.</param>
      /// <exception cref="T:System.InvalidOperationException">Thrown when <paramref name="connectionString" /> is null, or <paramref name="userName" /> or <paramref name="password" /> are null or empty.</exception>
      public DatabaseInstallationParameters(
         string connectionString, 
         string userName, 
         string password,
         DatabaseAuthenticationMethod authenticationMethod)
      {
         // This overload accepts an empty connection string, unlike the one above; only null is
         // rejected.
         AssertionHelper.NotNull(connectionString, "connectionString");
         // Both parts of the override must be non-empty, so a half-filled login cannot be built.
         AssertionHelper.NotNullOrEmpty(userName, "userName");
         AssertionHelper.NotNullOrEmpty(password, "password");

         this.ConnectionString = connectionString;
         this.UserName = userName;
         this.Password = password;
         this.AuthenticationMethod = authenticationMethod;
         // Set only by this constructor, so OverrideCredentials being true implies that both
         // credentials are non-empty.
         this.OverrideCredentials = true;
      }

      /// <summary>
      /// <para>Gets a value indicating whether the current instance is explicitly overriding credentials.</para>
      /// </summary>
      /// <remarks>
      /// <para>If <see langword="false" />, then <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.UserName" /> and <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.Password" /> 
      /// will be <see langword="null" /> and the credentials must not be modified when the installation is applied. An instance of this class must either have all credentials, or no credentials.</para>
      /// </remarks>
      public bool OverrideCredentials
      {
         get;
      }

      /// <summary>
      /// <para>Gets the user name to use when accessing the database.</para>
      /// <para>If this value is <see langword="null" />, then <see cref="P:CaldaVex.Core.ManagementTool.ViewModels.Database.DatabaseInstallationParameters.Password" /> will also be <see langword="null" /> and the
      /// credentials must not be modified when the installation is applied. An instance of this class must either have all credentials, or no credentials.</para>
      /// </summary>
      public string UserName
      {
         get;
      }

      /// <summary>
      /// Gets password to use when connecting to the database.
      /// </summary>
      public string Password
      {
         get;
      }

      /// <summary>
      /// <para>Gets the connection string to the database.</para>
      /// </summary>
      public string ConnectionString
      {
         get;
      }

      /// <summary>
      /// <para>Gets the credentials to use when connection to the database.</para>
      /// </summary>
      public DatabaseAuthenticationMethod AuthenticationMethod
      {
         get;
      }

      /// <summary>
      /// The password is never written out, only whether one is present; this keeps the text usable
      /// in logs.
      /// </summary>
      public override string ToString()
      {
         return string.Format(
            "[Database Installation Parameters: {0}='{1}', {2}='{3}', {4}='{5}', {6}='{7}', {8}='{9}']",
            nameof(this.ConnectionString),
            this.ConnectionString,
            nameof(this.OverrideCredentials),
            this.OverrideCredentials,
            nameof(this.UserName),
            this.UserName ?? "<none>",
            nameof(this.Password),
            this.Password == null ? "<none>" : "<provided>",
            nameof(this.AuthenticationMethod),
            this.AuthenticationMethod);
      }
   }
}
