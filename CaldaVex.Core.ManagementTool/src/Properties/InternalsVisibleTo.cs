using System.Runtime.CompilerServices;

// The tests reach the management tool's internal persistence, model and operations classes.
[assembly: InternalsVisibleTo("CaldaVex.Core.Tests")]
