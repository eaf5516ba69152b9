/*
 * Serializable exception with message, inner-exception and serialization constructors. It is not
 * sealed, and its protected serialization constructor lets subclasses deserialize through it.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class RepositoryTranslationException : Exception {
    public RepositoryTranslationException(String message) : base(message) { }

    public RepositoryTranslationException(String message, Exception innerException) : base(message, innerException) { }

    protected RepositoryTranslationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
