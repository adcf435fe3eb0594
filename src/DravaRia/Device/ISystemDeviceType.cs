/*
 * System variants, one for each com card kind, and an interface that reports the variant.
 */
namespace DravaRia.Device
{
  public enum SystemDeviceType
  {
    SystemForA6500CC,
    SystemForA6500CP
  }

  public interface ISystemDeviceType
  {
    SystemDeviceType SystemDeviceType { get; }
  }
}
