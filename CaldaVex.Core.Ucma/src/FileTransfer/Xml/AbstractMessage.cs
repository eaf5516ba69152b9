/*
 * Empty abstract base type with nothing but a protected constructor.
 */
namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
  public abstract class AbstractMessage
  {
    protected AbstractMessage()
    {
    }
  }
}
