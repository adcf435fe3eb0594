using System;
using System.Windows;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using ZalmevanBaseInterface;
using BsonParser;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using DravaRia;
using ZalmevanMonitorModule;

/// <summary>
/// Zalmevan2MonitorDeviceに関係するクラス群を定義します
/// </summary>
namespace Zalmevan2MonitorModule
{
    /// <summary>
    /// Zalmevan2MonitorDeviceType Device
    /// </summary>
    public class Zalmevan2MonitorDevice : ZalmevanMonitorDevice
    {

        /// <summary>
        /// Gets Configuration version
        /// </summary>
        public override DeviceTypeVersionPriority RunningConfigVersion { get { return DeviceTypeVersionPriority.Zalmevan2; } }

        /// <summary>
        /// Zalmevan2MonitorDeviceコンストラクタ
        /// </summary>
        public Zalmevan2MonitorDevice()
        {
            // デバイスタイプをセット
            base.DeviceType = new Zalmevan2MonitorDeviceType();
        }

        //-------------------------------------------------------------------------------------------------

        /// <summary>
        /// Create virtual clone of object
        /// </summary>
        /// <returns>Virtual clone of object</returns>
        public override IDevice CreateVirtualClone()
        {
            // Built fresh, so the constructor sets Zalmevan2MonitorDeviceType; only the key and the
            // running configuration are copied below.
            Zalmevan2MonitorDevice virtualClone = new Zalmevan2MonitorDevice();

            // A new key from XmlKey's module type and subtype, so the clone does not share this
            // device's key instance.
            virtualClone.Key = new AtgDeviceKey(this.XmlKey.Modultype, this.XmlKey.Subtype);
            // With no running configuration the clone simply has none.
            if (this.RunningConfigGen != null)
            {
                // Cloned, not assigned, so changes on the virtual copy stay apart from this
                // device.
                virtualClone.RunningConfigGen = this.RunningConfigGen.Clone();
            }
            return virtualClone;
        }

        /// <summary>
        /// Checks whether an object that is being dragged accepts a drop
        /// </summary>
        /// <param name="dropObjPreview">The drop preview object.</param>
        /// <param name="dropType">Drag source drop type.</param>
        /// <param name="effects">Drag source drop effect.</param>
        /// <returns>True if Zalmevan2MonitorDevice accepts the drop, false otherwise.</returns>
        public override bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // Drop handling is the base monitor device's, unchanged.
            return base.AcceptsDrop(dropObjPreview, dropType, effects);
        }

        /// <summary>
        /// Adds dynamic status flags of Zalmevan2MonitorDevice to the Bson-document.
        /// </summary>
        /// <param name="StatusMetaData">Statuses of Zalmevan2MonitorDevice.</param>
        public override void AddDebugStatusFlags(BsonDocument StatusMetaData)
        {
            // Nothing is added unless ShowDebugStatus is true.
            if (ShowDebugStatus == true)
            {
                // デバッグフラグを追加
                // vibdyn
                Zalmevan2MonitorStatusData.AddStatusDataVibDynCh1AndCh2(StatusMetaData, "");
                // DIST
                Zalmevan2MonitorStatusData.AddStatusDataDistStatCh1AndCh2(StatusMetaData, "");
                // PeakVue
                Zalmevan2MonitorStatusData.AddStatusDataPeakVueCh1AndCh2(StatusMetaData, "");
                // Comb DIST
                Zalmevan2MonitorStatusData.AddStatusDataCombDistStatCh(StatusMetaData, "");
                // Comb 
                Zalmevan2MonitorStatusData.AddStatusDataCombCh(StatusMetaData, "");
                // Speed
                Zalmevan2MonitorStatusData.AddSpeedStatusDataCh1AndCh2(StatusMetaData, "");
                // System
                Zalmevan2MonitorStatusData.AddSystemStatusData(StatusMetaData, "");
                // Time
                Zalmevan2MonitorStatusData.AddTimeData(StatusMetaData, "");
            }
        }

        /// <summary>
        /// Check interface version
        /// </summary>
        /// <param name="major">The major part of the version</param>
        /// <param name="minor">The minor part of the version</param>
        /// <param name="build">The build part of the version</param>
        /// <param name="revision">The revision part of the version</param>
        /// <returns>True if interface is correct, false if interface is not correct</returns>
        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return (major == 1 && minor == 2 && build == 0 && revision == 0);
        }
    }
}
