/*
 * Displays an AtgContainer through a single Show call.
 */
using DravaRia.AtgCommunication;

namespace DravaRia
{
  public interface IAtgContainerViewer
  {
    void Show(AtgContainer container);
  }
}
