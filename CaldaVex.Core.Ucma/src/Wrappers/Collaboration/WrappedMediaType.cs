namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// These are static readonly fields rather than const, so other assemblies read the value at
    /// run time instead of copying it in at compile time.
    /// </summary>
    public static class WrappedMediaType
    {
        /// <summary>
        /// Instant messaging application.
        /// </summary>
        public static readonly string Message = "message";

        /// <summary>
        /// Audio.
        /// </summary>
        public static readonly string Audio = "audio";
   }
}
