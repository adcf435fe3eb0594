/*
 * Checks a device config for tunable changes and sends its tuning config, with an optional reboot
 * afterwards.
 */
using CommonDeviceInterfaces.Device;

namespace DravaRia.TunableParameters
{
  public interface ITunableComCardParameter
  {
    string ActiveComCardName { get; }
    TunableCheckResult CheckTunableChanges(IDeviceConfig config);
    void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending);
  }
}
