using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CaldaVex.Core.Tests")]
