/*
 * Abstract serializable base exception that only forwards its constructors to Exception. All of
 * them are protected, so it can be thrown only through derived types.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public abstract class UserServicesException : Exception {

    protected UserServicesException() {
    }

    protected UserServicesException(String message) : base(message) {
    }

    protected UserServicesException(String message, Exception exception) : base(message, exception) {
    }

    protected UserServicesException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
  }
}
