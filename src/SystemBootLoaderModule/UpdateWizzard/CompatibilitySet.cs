/*
 * Holds one row of the firmware compatibility table: a device's name, rack and slot, current and
 * offered firmware and boot loader versions, the check result and whether the device is selected
 * for update. Each property setter stores the value and raises PropertyChanged with the property
 * name, even when the value is unchanged, so both a bound view and the owning wizard step see
 * every write. SelectFirmwareStep adds the rows returned by the system updater's
 * CheckCompatibility and listens to their PropertyChanged to recompute whether Next is allowed.
 */
using System;
using Prism.Mvvm;

namespace SystemBootLoaderModule.UpdateWizzard
{
    public class CompatibilitySet : BindableBase
    {
        private string _deviceName;
        /// <summary>
        /// Held weakly so a row does not keep the device alive; IsComCardItem in SelectFirmwareStep
        /// treats a collected target as not a com card.
        /// </summary>
        private System.WeakReference<WendyBaseInterface.WendyBaseDevice> _device;
        private string _rackAndSlot;
        private string _fwCurrent;
        private string _FWUpdate;
        private string _blCurrent;
        private string _blUpdate;
        private CheckResultEnum _checkResult;
        private string _checkResultInfo;
        private bool _updateDevice;
        private bool _updateDeviceEnabled;
        private bool _needsConfigAction;

        public string DeviceName
        {
            get {
                return this._deviceName; 
            }
            set
            {
                this._deviceName = value;
                this.RaisePropertyChanged("DeviceName");
            }
        }

        public WeakReference<WendyBaseInterface.WendyBaseDevice> Device
        {
            get
            {
                return this._device;
            }
            set
            {
                this._device = value;
                this.RaisePropertyChanged("Device");
            }
        }

        public string RackAndSlot
        {
            get
            {
                return this._rackAndSlot;
            }
            set
            {
                this._rackAndSlot = value;
                this.RaisePropertyChanged("RackAndSlot");
            }
        }

        public string FWCurrent
        {
            get
            {
                return this._fwCurrent;
            }
            set
            {
                this._fwCurrent = value;
                this.RaisePropertyChanged("FWCurrent");
            }
        }

        public string FWUpdate
        {
            get
            {
                return this._FWUpdate;
            }
            set
            {
                this._FWUpdate = value;
                this.RaisePropertyChanged("FWUpdate");
            }
        }

        public string BLCurrent
        {
            get
            {
                return this._blCurrent;
            }
            set
            {
                this._blCurrent = value;
                this.RaisePropertyChanged("BLCurrent");
            }
        }

        public string BLUpdate
        {
            get
            {
                return this._blUpdate;
            }
            set
            {
                this._blUpdate = value;
                this.RaisePropertyChanged("BLUpdate");
            }
        }

        public CheckResultEnum CheckResult
        {
            get
            {
                return this._checkResult;
            }
            set
            {
                this._checkResult = value;
                this.RaisePropertyChanged("CheckResult");
            }
        }

        public string CheckResultInfo
        {
            get
            {
                return this._checkResultInfo;
            }
            set
            {
                this._checkResultInfo = value;
                this.RaisePropertyChanged("CheckResultInfo");
            }
        }

        /// <summary>
        /// Whether the device is selected for update; each write makes SelectFirmwareStep
        /// re-evaluate NextIsActive and, for an enabled com card outside developer mode, copy the
        /// value to the disabled com card rows.
        /// </summary>
        public bool UpdateDevice
        {
            get
            {
                return this._updateDevice;
            }
            set
            {
                this._updateDevice = value;
                this.RaisePropertyChanged("UpdateDevice");
            }
        }

        /// <summary>
        /// When false the user cannot change the selection; outside developer mode only the first
        /// com card row in result order is enabled, and locked results are never enabled.
        /// </summary>
        public bool UpdateDeviceEnabled
        {
            get
            {
                return this._updateDeviceEnabled;
            }
            set
            {
                this._updateDeviceEnabled = value;
                this.RaisePropertyChanged("UpdateDeviceEnabled");
            }
        }

        public bool NeedsConfigAction
        {
            get { return this._needsConfigAction; }
            set
            {
                this._needsConfigAction = value;
                this.RaisePropertyChanged("NeedsConfigAction");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; SelectFirmwareStep reads its MsgKey to
        /// build the localized text when a forced update turns an OK_Extended row into OK.
        /// </summary>
        public global::SystemBootLoaderModule.UpdateTasks.CheckResultObject CheckResultObject { get; set; }
    }
}
