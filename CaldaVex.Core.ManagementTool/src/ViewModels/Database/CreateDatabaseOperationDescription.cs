namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
   using System;
   using CaldaVex.Core.Common.Logging;

   /// <summary>
   /// <para>Used to describe a create database database operation.</para>
   /// <para>Create an instance of this class like so:<c>var createDatabaseOperationDescription = new CreateDatabaseOperationDescription();</c>.</para>
   /// </summary>
   /// <seealso cref="IDatabaseInstallationOperationDescription" />
   /// <seealso cref="IEquatable{T}" />
   internal sealed class CreateDatabaseOperationDescription : IDatabaseInstallationOperationDescription, IEquatable<IDatabaseInstallationOperationDescription>
   {
      /// <summary>
      /// The hash code value.
      /// </summary>
      private static readonly int HashCode = "CreateDatabaseOperationDescription".GetHashCode();

      /// <summary>
      /// <para>Checks to see if the current <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" /> is equal to <paramref name="other" />.</para>
      /// <para>The results of evaluating this code are defined in the documentation for <see cref="IEquatable{T}.Equals(T)" />.</para>
      /// </summary>
      /// <param name="other">The other <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" />.</param>
      /// <returns>A value of <see langword="true" /> if the current <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" /> is equal to <paramref name="other" />, otherwise a value of <see langword="false" />.</returns>
      public bool Equals(IDatabaseInstallationOperationDescription other)
      {
         // Type test only: every instance matches every other, and null or any other description
         // type does not.
         return other is CreateDatabaseOperationDescription;
      }

      /// <summary>
      /// <para>Checks to see if the current <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" /> is equal to <paramref name="obj" />.</para>
      /// <para>The results of evaluating this code are defined in the documentation for <see cref="M:System.Object.Equals" />.</para>
      /// </summary>
      /// <param name="obj">The <see cref="T:System.Object" /> against which to test equality.</param>
      /// <returns>A value of <see langword="true" /> if the current <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" /> is equal to <paramref name="obj" />, otherwise a value of <see langword="false" />.</returns>
      public override bool Equals(object obj)
      {
         // A non-description object, or null, becomes null through the cast and so compares
         // unequal.
         return this.Equals(obj as IDatabaseInstallationOperationDescription);
      }

      /// <summary>Serves as a hash function for the type, suitable for use in hashing algorithms and data structures like a hash table.</summary>
      /// <returns>An <see cref="T:System.Int32" /> that is the hash code for this <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" />.</returns>
      public override int GetHashCode()
      {
         return HashCode;
      }

      /// <summary>Returns a <see cref="T:System.String" /> that represents the type.</summary>
      /// <returns>A <see cref="T:System.String" /> that represents this <see cref="T:CaldaVex.Core.ManagementTool.ViewModels.Database.IDatabaseInstallationOperationDescription" />.</returns>
      public override string ToString()
      {
         return "[Create Database Operation Description]";
      }
   }
}
