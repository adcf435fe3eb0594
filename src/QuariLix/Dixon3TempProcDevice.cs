/*
 * Temperature-processing card device that sets its own device type, listens to State changes of
 * the inherited state aggregator, can clone itself as a virtual device and accepts only interface
 * version 1.4.0.0.
 */
using System.ComponentModel;
using DravaRia;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using GalveTo;

namespace QuariLix
{
    public class Dixon3TempProcDevice : DixonTempProcDevice
    {
        public Dixon3TempProcDevice()
        {
            PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged, "State");

            this.DeviceType = new Dixon3TempProcCardDeviceType();
        }

        public override IDevice CreateVirtualClone()
        {
            var vd = new Dixon3TempProcDevice
            {
                Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)
            };
            if (RunningConfigGen != null)
            {
                vd.RunningConfigGen = RunningConfigGen.Clone();
            }
            return vd;
        }

        public override bool CheckVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return major == 1 && minor == 4 && build == 0 && revision == 0;
        }
    }
}
