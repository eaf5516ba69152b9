using System.Runtime.CompilerServices;

// The converters and wrapped types are internal; the tests reach them directly.
[assembly: InternalsVisibleTo("CaldaVex.Core.Tests")]
