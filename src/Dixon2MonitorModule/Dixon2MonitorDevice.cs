/*
 * Describes the Dixon2 monitor card on top of DixonMonitorDevice. It fixes the device type,
 * accepts exactly one firmware interface version and builds clones that carry a fresh key. When
 * debugging is enabled, it appends channel, speed, system and time status descriptions to a status
 * metadata document. Dixon2HW8MonitorDevice derives from it and inherits the version check and the
 * debug status handling unchanged.
 */
using BsonParser;
using CommonDeviceInterfaces.Device;
using FenbeRio;
using BraroTo;

namespace Dixon2MonitorModule
{
    /// <summary>
    /// Device object for Dixon monitoring device
    /// </summary>
    public class Dixon2MonitorDevice : DixonMonitorDevice
    {
        public Dixon2MonitorDevice()
            : base()
        {
            DeviceType = new Dixon2MonitorCardDeviceType();
        }

        #region IWendyDevice Members

        /// <summary>
        /// (1.3.1.0)
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="build"></param>
        /// <param name="revision"></param>
        /// <returns></returns>
        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return (major == 1) && (minor == 3) && (build == 1) && (revision == 0);
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone's key is rebuilt from XmlKey's Modultype and Subtype rather than reusing
            // the Key object itself.
            Dixon2MonitorDevice clone = new Dixon2MonitorDevice { Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            // A missing running configuration stays null on the clone instead of Clone being
            // called on null.
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }

        public override void AddDebugStatusFlags(BsonDocument StatusMetaData)
        {
            // With ShowDebugStatus off, the document is left untouched.
            if (ShowDebugStatus)
            {
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddStatusDataVibDynCh1AndCh2(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddStatusDataDistStatCh1AndCh2(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddStatusDataPeakVueCh1AndCh2(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddStatusDataCombDistStatCh(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddStatusDataCombCh(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddSpeedStatusDataCh1AndCh2(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddSystemStatusData(StatusMetaData, "");
                PelraVia.DefaultDataDescriptions.Dixon2MonitorStatusData.AddTimeData(StatusMetaData, "");
            }
        }

        #endregion
    }
}
