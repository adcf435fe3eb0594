using DravaRia;
using CommonDeviceInterfaces.Device;
using ZalmevanBaseInterface;
using IxveRa;
using log4net;
using System.Reflection;

namespace ZalmevanComCardModule
{
    public class ZalmevanComCardDevice 
        : WendyComCardDevice
    {
        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    
        #region wendynet Overrides

        public override DeviceTypeVersionPriority RunningConfigVersion => (DeviceTypeVersionPriority)0xC8;

        // constructor
        public ZalmevanComCardDevice()
        {
            DeviceType = new ZalmevanComCardDeviceType();
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone gets a new key built from XmlKey's module type and subtype, and no other
            // fields of this device are copied into it.
            var clone = new ZalmevanComCardDevice()
            {
                Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)
       
            };
            // The running config is cloned only when one exists, so a device without one yields a
            // clone without one.
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }

            return clone;
        }

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return major == 1 && (minor == 1 || minor == 2) && build == 0 && revision == 0;
        }

        #endregion
    }
}
