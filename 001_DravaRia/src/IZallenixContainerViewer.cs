using DravaRia.ZallenixCommunication;

namespace DravaRia
{
  public interface IZallenixContainerViewer
  {
    /// <summary>
    /// Displays a container's blocks.
    /// </summary>
    void Show(ZallenixContainer container);
  }
}
