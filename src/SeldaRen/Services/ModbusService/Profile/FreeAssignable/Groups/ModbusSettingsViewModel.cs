/*
 * Holds the editable Modbus settings of a profile, moves them between a device configuration
 * container and bindable properties, and reports pending edits through HasChanges.
 * ReadFromContainer fills the properties from two blocks and then calls SetOriginals on the change
 * detector. WriteToContainer copies them back into the same two blocks, turning booleans and enums
 * into bytes. The UI is described by attributes: each property names a group and an order, and
 * most RTU properties carry an activation expression. ConfigGroups exposes the two groups those
 * names match.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.Service;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;


namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups
{
    [I18N("SeldaRen")]
    public class ModbusSettingsViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Watches the thirteen setting properties registered in InitChangeDetector. It is created
        /// in the constructor, so it is set before any other member can use it.
        /// </summary>
        private ChangeDetector<ModbusSettingsViewModel> _changeDetector;
        private bool _hasChanges;

        public ModbusSettingsViewModel()
        {
            // Field initializers have already run, so the detector starts from the defaults:
            // addresses 1 and 2, Enabled true, BusSpeedEnum.B19200, BothCardResponses, no parity,
            // zero delay and all bus flags off.
            InitChangeDetector();
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ModbusSettingsViewModel>(this);
            // HasChanges has a private setter and this delegate is the only code that assigns it,
            // so the detector alone decides its value.
            _changeDetector.SetHasChanges = x => HasChanges = x;

            // Every setting property declared below is registered here, one Add call each; a new
            // setting needs its own Add call in the same way.
            _changeDetector.Add(vm => vm.BiasActive1);
            _changeDetector.Add(vm => vm.BiasActive2);
            _changeDetector.Add(vm => vm.BusSpeed);
            _changeDetector.Add(vm => vm.BusterminationActive1);
            _changeDetector.Add(vm => vm.BusterminationActive2);
            _changeDetector.Add(vm => vm.Mode);
            _changeDetector.Add(vm => vm.Parity);
            _changeDetector.Add(vm => vm.Primarymasteraddress);
            _changeDetector.Add(vm => vm.ResponseDelayTime);
            _changeDetector.Add(vm => vm.Secondarymasteraddress);
            _changeDetector.Add(vm => vm.Unmappedregisterreadresponse);
            _changeDetector.Add(vm => vm.Unmappedregisterwriteresponse);
            _changeDetector.Add(vm => vm.Enabled);


            // Runs once the registration list is complete; ReadFromContainer calls it again after
            // loading device values.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Indicates whether the ViewModel contains pending changes.
        /// </summary>
        public bool HasChanges
        {
            get => _hasChanges;
            // Raises PropertyChanged on every assignment, even when the value is unchanged; the
            // setting properties below behave the same way.
            private set { _hasChanges = value; RaisePropertyChanged(nameof(HasChanges)); }
        }

        public void WriteToContainer(AtgContainer config)
        {
            // Enabled is stored as a byte, 1 for true and 0 for false, in the same block that
            // ReadFromContainer reads with the same arguments.
            config.GetBlock<ModbusRtuServiceCfg>(11, 14).Enabled = (byte)(Enabled ? 1 : 0);
            var ModbusConfig = config.GetBlock<ModbusConfig_2>(_ba_ModbusConfig);
            // The address casts keep only the low byte: 247, the RangeValidator maximum, stays
            // 247, but 300 would be written as 44.
            ModbusConfig.Modbuscommoncfg.Primarymasteraddress = (byte)Primarymasteraddress;
            ModbusConfig.Modbuscommoncfg.Secondarymasteraddress = (byte)Secondarymasteraddress;
            // Enum properties are written as their underlying numeric values, while
            // ReadFromContainer maps stored codes back through explicit switch statements.
            ModbusConfig.Modbuscommoncfg.Unmappedregisterreadresponse = (byte)Unmappedregisterreadresponse;
            ModbusConfig.Modbuscommoncfg.Unmappedregisterwriteresponse = (byte)Unmappedregisterwriteresponse;
            // Bus speed is widened to uint rather than narrowed to a byte, and ResponseDelayTime
            // is a ushort that is assigned without any conversion.
            ModbusConfig.Modbusrtucfg.Busspeed = (uint)BusSpeed;
            ModbusConfig.Modbusrtucfg.Mode = (byte)Mode;
            ModbusConfig.Modbusrtucfg.Parity = (byte)Parity;
            ModbusConfig.Modbusrtucfg.Responsedelaytime = ResponseDelayTime;
            // Termination and bias flags are written as 1 or 0, matching the Enabled encoding.
            ModbusConfig.Modbusrtucfg.Busterminationactive1 = (byte)(BusterminationActive1 ? 1 : 0);
            ModbusConfig.Modbusrtucfg.Biasactive1 = (byte)(BiasActive1 ? 1 : 0);
            ModbusConfig.Modbusrtucfg.Busterminationactive2 = (byte)(BusterminationActive2 ? 1 : 0);
            ModbusConfig.Modbusrtucfg.Biasactive2 = (byte)(BiasActive2 ? 1 : 0);
        }

        public void ReadFromContainer(AtgContainer config)
        {
            // Reads the same two blocks that WriteToContainer fills.
            PelraVia.GeneratedCode.ModbusRtuServiceCfg ModbusRtuServiceCfg = config.GetBlock<ModbusRtuServiceCfg>(11, 14);
            // Only a stored 1 counts as enabled, while the termination and bias flags further down
            // treat any nonzero byte as true, so a stored 2 gives false here but true there.
            Enabled = ModbusRtuServiceCfg.Enabled == 1;

            PelraVia.GeneratedCode.ModbusConfig_2 ModbusConfig = config.GetBlock<ModbusConfig_2>(_ba_ModbusConfig);
            // The byte addresses widen to uint without a range check, so a stored value outside 1
            // to 247 is loaded as it is.
            Primarymasteraddress = ModbusConfig.Modbuscommoncfg.Primarymasteraddress;
            Secondarymasteraddress = ModbusConfig.Modbuscommoncfg.Secondarymasteraddress;

            // Each switch handles only its listed codes and has no default, so an unknown code
            // leaves the property at its current value; a stored read response of 5, for example,
            // keeps whatever was set before.
            switch (ModbusConfig.Modbuscommoncfg.Unmappedregisterreadresponse)
            {
                case 0:
                    Unmappedregisterreadresponse = UnmappedRegisterReadResponse.ZeroFill;
                    break;
                case 1:
                    Unmappedregisterreadresponse = UnmappedRegisterReadResponse.IllegalDataAddr;
                    break;
            }
            switch (ModbusConfig.Modbuscommoncfg.Unmappedregisterwriteresponse)
            {
                case 0:
                    Unmappedregisterwriteresponse = UnmappedRegisterWriteResponse.Ok;
                    break;
                case 1:
                    Unmappedregisterwriteresponse = UnmappedRegisterWriteResponse.IllegalDataAddr;
                    break;
            }
            // Bus speed is stored as the plain baud rate, and only 9600, 19200 and 38400 are
            // mapped; a stored 115200 keeps the current BusSpeed.
            switch (ModbusConfig.Modbusrtucfg.Busspeed)
            {
                case 9600:
                    BusSpeed = BusSpeedEnum.B9600;
                    break;
                case 19200:
                    BusSpeed = BusSpeedEnum.B19200;
                    break;
                case 38400:
                    BusSpeed = BusSpeedEnum.B38400;
                    break;
            }
            switch (ModbusConfig.Modbusrtucfg.Mode)
            {
                case 0:
                    Mode = RtuModeEnum.OnlyActiveCardResponses;
                    break;
                case 1:
                    Mode = RtuModeEnum.BothCardResponses;
                    break;
            }
            // Parity codes are 0 Even, 1 None and 2 Odd, so None is not the zero code.
            switch (ModbusConfig.Modbusrtucfg.Parity)
            {
                case 0:
                    Parity = BusParityEnum.Even;
                    break;
                case 1:
                    Parity = BusParityEnum.None;
                    break;
                case 2:
                    Parity = BusParityEnum.Odd;
                    break;
            }
            ResponseDelayTime = ModbusConfig.Modbusrtucfg.Responsedelaytime;
            BusterminationActive1 = ModbusConfig.Modbusrtucfg.Busterminationactive1 != 0;
            BiasActive1 = ModbusConfig.Modbusrtucfg.Biasactive1 != 0;
            BusterminationActive2 = ModbusConfig.Modbusrtucfg.Busterminationactive2 != 0;
            BiasActive2 = ModbusConfig.Modbusrtucfg.Biasactive2 != 0;

            // Runs only after every property above has been assigned from the container, mirroring
            // the call at the end of InitChangeDetector.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Location of the ModbusConfig_2 block, shared by ReadFromContainer and WriteToContainer,
        /// while the service block is addressed with inline arguments.
        /// </summary>
        private BlockAddress _ba_ModbusConfig = new BlockAddress(11, 3, 0);


        /// <summary>
        /// The anchored patterns match whole group names, so ^ModbusSettings$ takes properties
        /// tagged Group("ModbusSettings") but not those tagged "ModbusSettingsRTU".
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this, @"^ModbusSettings$", @"^ModbusSettings_O$", "SeldaRen", "lblModbus", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Undefined),
                new WendyDavConfigGroup(this, @"^ModbusSettingsRTU$", @"^ModbusSettingsRTU_O$", "SeldaRen", "lblModbusRTU", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Undefined),
            };
        }

        /// <summary>
        /// Cache for ConfigGroups; it stays null until the first read.
        /// </summary>
        IEnumerable<ProfileConfigGroup> _configGroups;
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and reused afterwards, so callers get the same two group
                // instances for the life of the view model.
                if (_configGroups == null)
                    _configGroups = CreateConfigGroups();
                return _configGroups;
            }
        }

        private UnmappedRegisterReadResponse _UnmappedRegisterReadResponse;

        private UnmappedRegisterWriteResponse _UnmappedRegisterWriteResponse;

        private uint _PrimaryMasterAddress = 1;
        /// <summary>
        /// Sits at order 10 in the ModbusSettings group, and its 1 to 247 range fits the byte it is
        /// written as.
        /// </summary>
        [DisplayName("lblPrimaryMasterAddress")]
        [Description("ttPrimaryMasterAddress")]
        [Group("ModbusSettings"), Order(10)]
        [RangeValidator(Min = "1", Max = "247")]
        public uint Primarymasteraddress
        {
            get { return _PrimaryMasterAddress; }
            set { _PrimaryMasterAddress = value; RaisePropertyChanged(nameof(Primarymasteraddress)); }
        }

        private uint _SecondaryMasterAddress = 2;
        [DisplayName("lblSecondaryMasterAddress")]
        [Description("ttSecondaryMasterAddress")]
        [Group("ModbusSettings"), Order(20)]
        [RangeValidator(Min = "1", Max = "247")]
        public uint Secondarymasteraddress
        {
            get { return _SecondaryMasterAddress; }
            set { _SecondaryMasterAddress = value; RaisePropertyChanged(nameof(Secondarymasteraddress)); }
        }

        [DisplayName("lblUnmappedRegisterReadResponse")]
        [Description("ttUnmappedRegisterReadResponse")]
        [Group("ModbusSettings"), Order(30)]
        public UnmappedRegisterReadResponse Unmappedregisterreadresponse
        {
            get { return _UnmappedRegisterReadResponse; }
            set { _UnmappedRegisterReadResponse = value; RaisePropertyChanged(nameof(Unmappedregisterreadresponse)); }
        }

        [DisplayName("lblUnmappedRegisterWriteResponse")]
        [Description("ttUnmappedRegisterWriteResponse")]
        [Group("ModbusSettings"), Order(40)]
        public UnmappedRegisterWriteResponse Unmappedregisterwriteresponse
        {
            get { return _UnmappedRegisterWriteResponse; }
            set { _UnmappedRegisterWriteResponse = value; RaisePropertyChanged(nameof(Unmappedregisterwriteresponse)); }
        }



        /// <summary>
        /// Defaults to true and comes first in the RTU group at order 135, ahead of the properties
        /// whose Active expression refers to enabled.
        /// </summary>
        private bool _enabled = true;
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ModbusSettingsRTU"), Order(135)]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; RaisePropertyChanged(nameof(Enabled)); }
        }

        /// <summary>
        /// Returns Enabled as text, and its lowercase name matches the "!enabled" expression given
        /// to the Active attributes below.
        /// </summary>
        public string enabled()
        {
            return Enabled ? "true" : "false";
        }


        private BusSpeedEnum _busSpeed = BusSpeedEnum.B19200;
        [DisplayName("lblModbusRTUBusSpeed")]
        [Description("ttModbusRTUBusSpeed")]
        [Group("ModbusSettingsRTU"), Order(140)]
        [Active("!enabled")]
        public BusSpeedEnum BusSpeed
        {
            get { return _busSpeed; }
            set { _busSpeed = value; RaisePropertyChanged(nameof(BusSpeed)); }
        }

        private RtuModeEnum _mode = RtuModeEnum.BothCardResponses;
        [DisplayName("lblModbusRTUMode")]
        [Description("ttModbusRTUMode")]
        [Group("ModbusSettingsRTU"), Order(145)]
        [Active("!enabled")]
        public RtuModeEnum Mode
        {
            get { return _mode; }
            set { _mode = value; RaisePropertyChanged(nameof(Mode)); }
        }

        private BusParityEnum _parity = BusParityEnum.None;
        [DisplayName("lblModbusRTUParity")]
        [Description("ttModbusRTUParity")]
        [Group("ModbusSettingsRTU"), Order(150)]
        [Active("!enabled")]
        public BusParityEnum Parity
        {
            get { return _parity; }
            set { _parity = value; RaisePropertyChanged(nameof(Parity)); }
        }

        /// <summary>
        /// Ranges from 0 to 100 in milliseconds per the Unit attribute, and it is stored in the
        /// block unchanged.
        /// </summary>
        private ushort _responseDelayTime = 0;
        [DisplayName("lblModbusDelayTime")]
        [Description("ttModbusDelayTime")]
        [Group("ModbusSettingsRTU"), Order(160)]
        [Active("!enabled")]
        [RangeValidator(Min = "0", Max = "100")]
        [Unit("unit_millisecond", "false")]
        public ushort ResponseDelayTime
        {
            get { return _responseDelayTime; }
            set { _responseDelayTime = value; RaisePropertyChanged(nameof(ResponseDelayTime)); }
        }

        private bool _busterminationActive1 = false;
        [DisplayName("lblModbusBusterminationPrimaryMasterActive")]
        [Description("ttModbusBusterminationPrimaryMasterActive")]
        [Group("ModbusSettingsRTU"), Order(170)]
        [Active("!enabled")]
        public Boolean BusterminationActive1
        {
            get { return _busterminationActive1; }
            set { _busterminationActive1 = value; RaisePropertyChanged(nameof(BusterminationActive1)); }
        }

        private bool _biasActive1 = false;
        [DisplayName("lblModbusBiasPrimaryMasterActive")]
        [Description("ttModbusBiasPrimaryMasterActive")]
        [Group("ModbusSettingsRTU"), Order(180)]
        [Active("!enabled")]
        public Boolean BiasActive1
        {
            get { return _biasActive1; }
            set { _biasActive1 = value; RaisePropertyChanged(nameof(BiasActive1)); }
        }

        private bool _busterminationActive2 = false;
        [DisplayName("lblModbusBusterminationSecondaryMasterActive")]
        [Description("ttModbusBusterminationSecondaryMasterActive")]
        [Group("ModbusSettingsRTU"), Order(190)]
        [Active("!enabled")]
        public Boolean BusterminationActive2
        {
            get { return _busterminationActive2; }
            set { _busterminationActive2 = value; RaisePropertyChanged(nameof(BusterminationActive2)); }
        }

        private bool _biasActive2 = false;
        [DisplayName("lblModbusBiasSecondaryMasterActive")]
        [Description("ttModbusBiasSecondaryMasterActive")]
        [Group("ModbusSettingsRTU"), Order(200)]
        [Active("!enabled")]
        public Boolean BiasActive2
        {
            get { return _biasActive2; }
            set { _biasActive2 = value; RaisePropertyChanged(nameof(BiasActive2)); }
        }

        /// <summary>
        /// None of the four IResetCustomSetting members keeps any state: reset and set do nothing,
        /// and both queries return false for every group name.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {

        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }


    }
}
