namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;

  /// <summary>
  /// Unlike the other exceptions here, this class is not sealed, so callers can derive from it.
  /// </summary>
  [Serializable]
  public class RepositoryTranslationException : Exception {
    public RepositoryTranslationException(String message) : base(message) { }

    public RepositoryTranslationException(String message, Exception innerException) : base(message, innerException) { }
  }
}
