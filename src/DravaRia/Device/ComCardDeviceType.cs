/*
 * Kinds of communication card, and an interface that reports which kind an object has.
 */
namespace DravaRia.Device
{
  public enum ComCardDeviceType
  {
    A6500CC,
    A6500CP
  }

  public interface IComCardDeviceType
  {
    ComCardDeviceType ComCardDeviceType { get; }
  }
}
