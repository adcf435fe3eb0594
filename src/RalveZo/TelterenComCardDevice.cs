using DravaRia;
using DravaRia.Dialogs;
using CommonDeviceInterfaces.Device;
using GarnoTor;
using IxveRa;

namespace RalveZo
{
    /// <summary>
    /// Device of the ComCard Pro: a com card with interface 2.0, the interface of its system.
    /// </summary>
    public class TelterenComCardDevice : WendyComCardDevice
    {
        public TelterenComCardDevice()
        {
            DeviceType = new TelterenComCardDeviceType();
        }

        public override string LicensePrefix => "CP";

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return major == 2 && minor == 0 && build == 0 && revision == 0;
        }

        /// <summary>
        /// The confirmation that a factory reset of the card asks for (the user types the code it
        /// shows), as the login's forgotten-password path offers the reset.
        /// </summary>
        public static ConfirmResetToFactoryDefaultViewModel GetConfirmResetToFactoryDefaultViewModel()
        {
            return new ConfirmResetToFactoryDefaultViewModel();
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone keeps module type and subtype only, so it stays offline.
            var clone = new TelterenComCardDevice { Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }
    }
}
