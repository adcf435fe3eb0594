/*
 * Maps the Modbus common and RTU settings between a configuration container and bindable
 * properties shown in the config dialog. ReadFromContainer decodes the raw block bytes into the
 * properties, turning stored numbers into enums, and then resets the change baseline.
 * WriteToContainer encodes the properties back into the same two blocks. Every editable property
 * is registered with the change detector, which drives HasChanges. The Group attribute on each
 * property decides which of the two dialog groups created in CreateConfigGroups shows it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Service;
using WendyProfilModule.Groups;
using Action = System.Action;
using Prism.Mvvm;

namespace SeldaRen.Services.ModbusService.Profile.Standard.Groups
{
    /// <summary>
    /// Encapsulates the ModbusSettings group in the config dialog.
    /// This is a WendyDAV group, so it uses WendyDAV attributes for the binding, instead of attached properties in xaml.
    /// </summary>
    [I18N(nameof(SeldaRen))]
    public class ModbusSettingsViewModel : BindableBase, IResetCustomSetting
    {
        #region c'tor

        /// <summary>
        /// The change detector is set up here, so its first baseline is the field defaults: Enabled
        /// true, addresses 1 and 2, 19200 baud, and all bus flags off.
        /// </summary>
        public ModbusSettingsViewModel()
        {
            InitChangeDetector();
        }

        #endregion c'tor

        #region Change detection

        private ChangeDetector<ModbusSettingsViewModel> _changeDetector;
        private bool _hasChanges;

        /// <summary>
        /// Registers all thirteen bound properties. If a new setting is added and not registered
        /// here, edits to it will not set HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ModbusSettingsViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.BiasActive1);
            _changeDetector.Add(x => x.BiasActive2);
            _changeDetector.Add(x => x.BusSpeed);
            _changeDetector.Add(x => x.BusterminationActive1);
            _changeDetector.Add(x => x.BusterminationActive2);
            _changeDetector.Add(x => x.Mode);
            _changeDetector.Add(x => x.Parity);
            _changeDetector.Add(x => x.Primarymasteraddress);
            _changeDetector.Add(x => x.ResponseDelayTime);
            _changeDetector.Add(x => x.Secondarymasteraddress);
            _changeDetector.Add(x => x.Unmappedregisterreadresponse);
            _changeDetector.Add(x => x.Unmappedregisterwriteresponse);
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }

            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        #endregion Change detection

        #region Read/Write

        /// <summary>
        /// Writes the service flag to the ModbusRtuServiceCfg block and every other value to the
        /// ModbusConfig_2 block at _ba_ModbusConfig, the address ReadFromContainer also uses.
        /// Booleans become 1 or 0, and enums are written as their numeric values.
        /// </summary>
        public void WriteToContainer(AtgContainer config)
        {
            ModbusRtuServiceCfg commonEntry = config.GetBlock<ModbusRtuServiceCfg>(11, 14);
            commonEntry.Enabled = (byte)(Enabled ? 1 : 0);
            ModbusConfig_2 modbusConfig = config.GetBlock<ModbusConfig_2>(_ba_ModbusConfig);
            // The uint addresses are cast to byte, so only values up to 255 survive. The validator
            // range of 1 to 247 keeps them inside that, whereas 300 would be stored as 44.
            modbusConfig.Modbuscommoncfg.Primarymasteraddress = (byte)Primarymasteraddress;
            modbusConfig.Modbuscommoncfg.Secondarymasteraddress = (byte)Secondarymasteraddress;
            modbusConfig.Modbuscommoncfg.Unmappedregisterreadresponse = (byte)Unmappedregisterreadresponse;
            modbusConfig.Modbuscommoncfg.Unmappedregisterwriteresponse = (byte)Unmappedregisterwriteresponse;
            // The enum's numeric value is written as the bus speed, while reading maps the literal
            // baud rates 9600, 19200 and 38400 back to enum members.
            modbusConfig.Modbusrtucfg.Busspeed = (uint)BusSpeed;
            modbusConfig.Modbusrtucfg.Mode = (byte)Mode;
            modbusConfig.Modbusrtucfg.Parity = (byte)Parity;
            modbusConfig.Modbusrtucfg.Responsedelaytime = ResponseDelayTime;
            modbusConfig.Modbusrtucfg.Busterminationactive1 = (byte)(BusterminationActive1 ? 1 : 0);
            modbusConfig.Modbusrtucfg.Biasactive1 = (byte)(BiasActive1 ? 1 : 0);
            modbusConfig.Modbusrtucfg.Busterminationactive2 = (byte)(BusterminationActive2 ? 1 : 0);
            modbusConfig.Modbusrtucfg.Biasactive2 = (byte)(BiasActive2 ? 1 : 0);
        }

        /// <summary>
        /// Reads the same two blocks as WriteToContainer. Each switch below handles only the listed
        /// codes. Any other stored code leaves the property at its current value, which is the
        /// field default on a fresh instance.
        /// </summary>
        public void ReadFromContainer(AtgContainer config)
        {
            ModbusRtuServiceCfg commonEntry = config.GetBlock<ModbusRtuServiceCfg>(11, 14);
            // Enabled needs exactly 1, whereas the bus flags further down treat any nonzero byte
            // as true. So a stored 2 gives Enabled false but BiasActive1 true.
            Enabled = commonEntry.Enabled == 1;
            ModbusConfig_2 modbusConfig = config.GetBlock<ModbusConfig_2>(_ba_ModbusConfig);
            {
                Primarymasteraddress = modbusConfig.Modbuscommoncfg.Primarymasteraddress;
                Secondarymasteraddress = modbusConfig.Modbuscommoncfg.Secondarymasteraddress;
                switch (modbusConfig.Modbuscommoncfg.Unmappedregisterreadresponse)
                {
                    case 0:
                        {
                            Unmappedregisterreadresponse = UnmappedRegisterReadResponse.ZeroFill;
                            break;
                        }

                    case 1:
                        {
                            Unmappedregisterreadresponse = UnmappedRegisterReadResponse.IllegalDataAddr;
                            break;
                        }
                }

                switch (modbusConfig.Modbuscommoncfg.Unmappedregisterwriteresponse)
                {
                    case 0:
                        {
                            Unmappedregisterwriteresponse = UnmappedRegisterWriteResponse.Ok;
                            break;
                        }

                    case 1:
                        {
                            Unmappedregisterwriteresponse = UnmappedRegisterWriteResponse.IllegalDataAddr;
                            break;
                        }
                }

                // Example: a stored speed of 57600 matches no case, so a fresh instance keeps
                // BusSpeed at B19200, and HasChanges stays false after SetOriginals.
                switch (modbusConfig.Modbusrtucfg.Busspeed)
                {
                    case 9600:
                        {
                            BusSpeed = BusSpeedEnum.B9600;
                            break;
                        }

                    case 19200:
                        {
                            BusSpeed = BusSpeedEnum.B19200;
                            break;
                        }

                    case 38400:
                        {
                            BusSpeed = BusSpeedEnum.B38400;
                            break;
                        }
                }

                switch (modbusConfig.Modbusrtucfg.Mode)
                {
                    case 0:
                        {
                            Mode = RtuModeEnum.OnlyActiveCardResponses;
                            break;
                        }

                    case 1:
                        {
                            Mode = RtuModeEnum.BothCardResponses;
                            break;
                        }
                }

                // Codes 0 and 1 both give None, 2 gives Even, and any other code keeps the current
                // parity.
                switch (modbusConfig.Modbusrtucfg.Parity)
                {
                    case 0:
                        {
                            Parity = BusParityEnum.None;
                            break;
                        }

                    case 1:
                        {
                            Parity = BusParityEnum.None;
                            break;
                        }

                    case 2:
                        {
                            Parity = BusParityEnum.Even;
                            break;
                        }
                }

                // Copied as stored, with no check against the 0 to 100 range the validator applies
                // in the dialog.
                ResponseDelayTime = modbusConfig.Modbusrtucfg.Responsedelaytime;
                BusterminationActive1 = modbusConfig.Modbusrtucfg.Busterminationactive1 != 0;
                BiasActive1 = modbusConfig.Modbusrtucfg.Biasactive1 != 0;
                BusterminationActive2 = modbusConfig.Modbusrtucfg.Busterminationactive2 != 0;
                BiasActive2 = modbusConfig.Modbusrtucfg.Biasactive2 != 0;
            }
            // Makes the loaded values the comparison baseline, so HasChanges turns true only for
            // edits made after loading.
            _changeDetector.SetOriginals();
        }

        #endregion Read/Write

        #region ProfileConfigGroups

        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Two groups are built from this one instance. Each uses its own regex on the Group
        /// attribute values, so ModbusSettings and ModbusSettingsRTU properties appear in separate
        /// groups.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this, "^ModbusSettings$", "^ModbusSettings_O$", nameof(SeldaRen), "lblModbus", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Custom),
                new WendyDavConfigGroup(this, "^ModbusSettingsRTU$", "^ModbusSettingsRTU_O$", nameof(SeldaRen), "lblModbusRTU", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Custom)

            };
        }

        /// <summary>
        /// Created on first read and cached for later reads.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        #endregion ProfileConfigGroups

        #region ModbusSettings

        /// <summary>
        /// Read and write share this one block address, so a change to it affects both directions.
        /// </summary>
        private BlockAddress _ba_ModbusConfig = new BlockAddress(11, 3, 0);

        private uint _PrimaryMasterAddress = 1;

        /// <summary>
        /// 247 is the largest accepted value, which also keeps the byte cast in WriteToContainer
        /// from wrapping.
        /// </summary>
        [DisplayName("lblPrimaryMasterAddress")]
        [Description("ttPrimaryMasterAddress")]
        [Group("ModbusSettings")]
        [Order(10)]
        [RangeValidator(Min = "1", Max = "247")]
        public uint Primarymasteraddress
        {
            get { return _PrimaryMasterAddress; }
            set
            {
                _PrimaryMasterAddress = value;
                RaisePropertyChanged(nameof(Primarymasteraddress));
            }
        }

        private uint _SecondaryMasterAddress = 2;

        [DisplayName("lblSecondaryMasterAddress")]
        [Description("ttSecondaryMasterAddress")]
        [Group("ModbusSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "247")]
        public uint Secondarymasteraddress
        {
            get { return _SecondaryMasterAddress; }
            set
            {
                _SecondaryMasterAddress = value;
                RaisePropertyChanged(nameof(Secondarymasteraddress));
            }
        }

        private UnmappedRegisterReadResponse _UnmappedRegisterReadResponse;

        [DisplayName("lblUnmappedRegisterReadResponse")]
        [Description("ttUnmappedRegisterReadResponse")]
        [Group("ModbusSettings")]
        [Order(30)]
        public UnmappedRegisterReadResponse Unmappedregisterreadresponse
        {
            get { return _UnmappedRegisterReadResponse; }
            set
            {
                _UnmappedRegisterReadResponse = value;
                RaisePropertyChanged(nameof(Unmappedregisterreadresponse));
            }
        }

        private UnmappedRegisterWriteResponse _UnmappedRegisterWriteResponse;

        [DisplayName("lblUnmappedRegisterWriteResponse")]
        [Description("ttUnmappedRegisterWriteResponse")]
        [Group("ModbusSettings")]
        [Order(40)]
        public UnmappedRegisterWriteResponse Unmappedregisterwriteresponse
        {
            get { return _UnmappedRegisterWriteResponse; }
            set
            {
                _UnmappedRegisterWriteResponse = value;
                RaisePropertyChanged(nameof(Unmappedregisterwriteresponse));
            }
        }

        #endregion ModbusSettings

        #region ModbusSettingsRTU

        /// <summary>
        /// Starts as true, and in the container only a byte of exactly 1 reads back as true.
        /// </summary>
        private bool _enabled = true;

        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ModbusSettingsRTU")]
        [Order(135)]

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Returns the Enabled flag as the text "true" or "false". The Active attributes on the RTU
        /// properties below name it as "!enabled".
        /// </summary>
        public string enabled()
        {
            if (!Enabled) { return "false"; }

            return "true";
        }

        /// <summary>
        /// B19200 is the default, and it stays in place whenever the stored speed matches no case
        /// in ReadFromContainer.
        /// </summary>
        private BusSpeedEnum _busSpeed = BusSpeedEnum.B19200;

        [DisplayName("lblModbusRTUBusSpeed")]
        [Description("ttModbusRTUBusSpeed")]
        [Group("ModbusSettingsRTU")]
        [Order(140)]
        [Active("!enabled")]
        public BusSpeedEnum BusSpeed
        {
            get { return _busSpeed; }
            set
            {
                _busSpeed = value;
                RaisePropertyChanged(nameof(BusSpeed));
            }
        }

        private RtuModeEnum _mode = RtuModeEnum.BothCardResponses;

        [DisplayName("lblModbusRTUMode")]
        [Description("ttModbusRTUMode")]
        [Group("ModbusSettingsRTU")]
        [Order(145)]
        [Active("!enabled")]
        public RtuModeEnum Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                RaisePropertyChanged(nameof(Mode));
            }
        }

        private BusParityEnum _parity = BusParityEnum.None;

        [DisplayName("lblModbusRTUParity")]
        [Description("ttModbusRTUParity")]
        [Group("ModbusSettingsRTU")]
        [Order(150)]
        [Active("!enabled")]
        public BusParityEnum Parity
        {
            get { return _parity; }
            set
            {
                _parity = value;
                RaisePropertyChanged(nameof(Parity));
            }
        }

        /// <summary>
        /// The unit is milliseconds, and the dialog accepts 0 to 100. The value is written to the
        /// container unchanged.
        /// </summary>
        private ushort _responseDelayTime;

        [DisplayName("lblModbusDelayTime")]
        [Description("ttModbusDelayTime")]
        [Group("ModbusSettingsRTU")]
        [Order(160)]
        [Active("!enabled")]
        [RangeValidator(Min = "0", Max = "100")]
        [Unit("unit_millisecond", "false")]
        public ushort ResponseDelayTime
        {
            get { return _responseDelayTime; }
            set
            {
                _responseDelayTime = value;
                RaisePropertyChanged(nameof(ResponseDelayTime));
            }
        }

        private bool _busterminationActive1 = false;

        [DisplayName("lblModbusBusterminationPrimaryMasterActive")]
        [Description("ttModbusBusterminationPrimaryMasterActive")]
        [Group("ModbusSettingsRTU")]
        [Order(170)]
        [Active("!enabled")]
        public bool BusterminationActive1
        {
            get { return _busterminationActive1; }
            set
            {
                _busterminationActive1 = value;
                RaisePropertyChanged(nameof(BusterminationActive1));
            }
        }

        private bool _biasActive1 = false;

        [DisplayName("lblModbusBiasPrimaryMasterActive")]
        [Description("ttModbusBiasPrimaryMasterActive")]
        [Group("ModbusSettingsRTU")]
        [Order(180)]
        [Active("!enabled")]
        public bool BiasActive1
        {
            get { return _biasActive1; }
            set
            {
                _biasActive1 = value;
                RaisePropertyChanged(nameof(BiasActive1));
            }
        }

        private bool _busterminationActive2 = false;

        [DisplayName("lblModbusBusterminationSecondaryMasterActive")]
        [Description("ttModbusBusterminationSecondaryMasterActive")]
        [Group("ModbusSettingsRTU")]
        [Order(190)]
        [Active("!enabled")]
        public bool BusterminationActive2
        {
            get { return _busterminationActive2; }
            set
            {
                _busterminationActive2 = value;
                RaisePropertyChanged(nameof(BusterminationActive2));
            }
        }

        private bool _biasActive2 = false;

        [DisplayName("lblModbusBiasSecondaryMasterActive")]
        [Description("ttModbusBiasSecondaryMasterActive")]
        [Group("ModbusSettingsRTU")]
        [Order(200)]
        [Active("!enabled")]
        public bool BiasActive2
        {
            get { return _biasActive2; }
            set
            {
                _biasActive2 = value;
                RaisePropertyChanged(nameof(BiasActive2));
            }
        }

        #endregion ModbusSettingsRTU

        /// <summary>
        /// No group has custom settings. Resetting and setting do nothing, and both queries return
        /// false for any group name.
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
