using System;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace CaldaVex.Core.Host.Data.Database
{
	/// <summary>
	/// Represents a Code First convention that sets <see cref="DateTime"/> property columnt types to <c>DATETIME2</c>.
	/// </summary>
	/// <seealso cref="System.Data.Entity.ModelConfiguration.Conventions.Convention" />
	internal sealed class DateTime2Convention : Convention
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateTime2Convention"/> class.
		/// </summary>
		public DateTime2Convention()
		{
			// Every DateTime property is mapped to datetime2, which has a wider range and finer
			// precision than SQL Server datetime; without it, DateTime.MinValue cannot be stored
			// and saving fails with a conversion overflow.
			this.Properties<DateTime>()
				.Configure(c => c.HasColumnType("datetime2"));
		}
	}
}
