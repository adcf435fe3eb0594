/*
 * A Wendy device that also exposes a license prefix string.
 */
namespace WendyBaseInterface {
   public interface ILicenseApplicableDevice : IWendyDevice {
      string LicensePrefix { get; }
   }
}
