/*
 * An exception with no state of its own. Each constructor passes the message, the inner exception
 * or the serialization data straight to Exception.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration {
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public sealed class UcmaBindingException : Exception {
    #region Constructors

    /// <summary>
    /// Raised when binding to the underlying communications API fails.
    /// </summary>
    public UcmaBindingException(string message) : base(message) {}

    public UcmaBindingException(string message, Exception innerException) : base(message, innerException) {}

    /// <summary>
    /// This constructor is private because the class is sealed. Deserialization still finds it by
    /// its signature.
    /// </summary>
    private UcmaBindingException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    #endregion
  }
}
