/*
 * Presents the speed difference between two feeder speed measurements as one combined scalar
 * measurement, with its own status-manager entries. The constructor stores both feeders, builds
 * the block addresses, subscribes weakly to each feeder's property changes, creates the single
 * diff-speed source and then seeds its range. Later feeder events keep the inactive-channel list
 * and the shared maximum range current, and the maximum is pushed into the diff-speed source.
 * WriteToContainer recomputes the channel-not-OK masks from the feeders' current bypass settings
 * and stores them in the status manager's immediate and delayed entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using PelraVia.GeneratedCode;
using Prism.Mvvm;
using CommonServiceLocator;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using BsonParser;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class DiffScalarMeasurement : BindableBase, IScalarMeasurement, ISpeedCombinedScalarMeasurement, IDigitalOutNameSettings
    {
        public string MetaDataGuiPath { get { return "GUI.Channels.Combined"; } }
        public string MetaDataDataPath { get { return "Data.ChannelCombined"; } }
		
        /// <summary>
        /// Resolved from the service locator while the instance is being created, so a locator must
        /// be configured before any DiffScalarMeasurement is constructed.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        
        private BlockDataSource _measurementNotOkBlockDataSource;
        private List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        /// <summary>
        /// This is the only entry of _scalarSources. The range setters below write into it, so it
        /// must exist before MinRangeSpeed or MaxRangeSpeed is set.
        /// </summary>
        private NumericScalarSource diffspeed;
        
        private BlockAddress _ba_diffspeed;
        
        private BlockAddress _ba_StatusManager;
        private BlockAddress _ba_StatusManager_NokValue;
        private BlockAddress _ba_StatusManager_OkValue;
        private BlockAddress _ba_StatusManager_DelayedNokValue;
        private BlockAddress _ba_StatusManager_DelayedOkValue;
        private BlockAddress _ba_SystemState;
        
        
        protected AbstractSpeedMeasurementViewModel feederMeasurement1;
        protected AbstractSpeedMeasurementViewModel feederMeasurement2;

        /// <summary>
        /// Stays null until the first ChannelOff notification arrives from a feeder, so
        /// InactiveChannels returns null until then.
        /// </summary>
        private List<byte> _inactiveChannels;
        private double _minRange;
        private double _maxRange;

        public DiffScalarMeasurement(AbstractSpeedMeasurementViewModel feeder1, AbstractSpeedMeasurementViewModel feeder2)
        {
            this.feederMeasurement1 = feeder1;
            this.feederMeasurement2 = feeder2;
            MeasureChannel = ChannelEnum.ChannelComb;
            // Must follow the two feeder assignments, because InitBlockAddresses builds the not-OK
            // data source from GetDelayedChannelNOkMask, which reads both feeders' bypass
            // settings. It must also come before diffspeed is created, since that source's Source
            // is _ba_diffspeed.
            InitBlockAddresses();
            // The weak event manager lets the feeders raise events without keeping this object
            // alive. The empty property name subscribes to every property.
            PropertyChangedEventManager.AddHandler(feederMeasurement1, ViewModel_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(feederMeasurement2, ViewModel_PropertyChanged, "");

            // Diff Speed is displayed in per 1000 RPM -- see rhe scale value of 0.001
            diffspeed = new NumericScalarSource("Ch 1/2", "DixonProfileModule", "lblCh1Ch2")
            {
                Id = 9,
                Source = _ba_diffspeed,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_rotations_per_minute",
                Scale = 0.001,
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, 1, 0), blk => blk._DiffSpeed),
            };
            // diffspeed is created with RangeMax set to float.MaxValue, and the two seeding calls
            // below replace that value. Its Source is the address from InitBlockAddresses, while
            // ValueSource reads _DiffSpeed from a separate status block.
            _scalarSources.Add(diffspeed);
            // Seeds maxRanges and MaxRangeSpeed from both feeders.
            ViewModel_PropertyChanged(feederMeasurement1, new PropertyChangedEventArgs("MaxRangeSpeed"));
            // Slots of maxRanges that have not been seen yet hold 0, so after the first call
            // MaxRangeSpeed equals that feeder's maximum. Maxima of 3000 and 5000 end at 5000
            // after this call.
            ViewModel_PropertyChanged(feederMeasurement2, new PropertyChangedEventArgs("MaxRangeSpeed"));

        }

        /// <summary>
        /// True only when neither feeder has ChannelOff set; it is read live from both feeders on
        /// every access.
        /// </summary>
        public bool ChannelsActive
        {
            get
            {
                return !feederMeasurement1.ChannelOff && !feederMeasurement2.ChannelOff;
            }
        }

        public IEnumerable<byte> InactiveChannels
        {
            get { return _inactiveChannels; }
        }

        /// <summary>
        /// Handles notifications from both feeders. For MaxRangeSpeed the sender decides which slot
        /// changes, while ChannelOff rebuilds from both feeders regardless of sender.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ChannelOff"))
            {
                if (_inactiveChannels == null)
                {
                    _inactiveChannels = new List<byte>();
                }
                // The list is rebuilt from both feeders' current state rather than patched from
                // the sender, so entries from earlier events never linger.
                _inactiveChannels.Clear();
                if (feederMeasurement1.ChannelOff)
                {
                    _inactiveChannels.Add(feederMeasurement1.ChannelNo);
                }
                if (feederMeasurement2.ChannelOff)
                {
                    _inactiveChannels.Add(feederMeasurement2.ChannelNo);
                }
                base.RaisePropertyChanged("InactiveChannels");
            }
            if (e.PropertyName.Equals("MaxRangeSpeed"))
            {
                var feeder = (AbstractSpeedMeasurementViewModel)sender;
                // Channel numbers are 1-based: channel 1 fills slot 0 and channel 2 fills slot 1.
                // Any other number falls outside the two-element array and throws
                // IndexOutOfRangeException.
                maxRanges[feeder.ChannelNo - 1] = feeder.MaxRangeSpeed;
                // The combined range is the larger of the two feeder maxima, so 3000 and 5000 give
                // 5000. Assigning the property also updates diffspeed.RangeMax.
                MaxRangeSpeed = maxRanges.Max();
            }
        }
        

        

        /// <summary>
        /// Holds one slot per feeder channel, indexed by ChannelNo - 1. As a field initializer it
        /// is already allocated when the constructor seeds it.
        /// </summary>
        private double[] maxRanges = new double[2];

       
        private void InitBlockAddresses()
        {
            _ba_diffspeed = new BlockAddress(0x3, 1, 3);
            
            _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 0);
            
            _ba_SystemState = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            
            // Each not-OK value sits 16 entries after its OK value in the same status-manager
            // block, and the delayed pair is shifted further by IDX_STATUS_DELAYED_CH_OFFSET. The
            // casts are needed because C# evaluates these sums as int.
            _ba_StatusManager_NokValue = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + 16));
            _ba_StatusManager_OkValue = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2);
           
            _ba_StatusManager_DelayedNokValue = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET + 16));
            _ba_StatusManager_DelayedOkValue = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET));
            
            // Built with the delayed mask taken from the feeders' bypass settings at this moment.
            // WriteToContainer rebuilds it so that later bypass changes are picked up.
            _measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState, blk => blk._SystemStatus, (ushort)4, GetDelayedChannelNOkMask());
        }

        /// <summary>
        /// Reads the feeders' bypass settings at call time, so both masks and the rebuilt not-OK
        /// data source reflect the configuration at the moment of writing.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            _measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState, blk => blk._SystemStatus, (ushort)4, GetDelayedChannelNOkMask());
            ProfileHelper.GetStatusMetaData(configContainer);

            StatusManager statusManager = configContainer.GetBlock<StatusManager>(_ba_StatusManager);

            // Internalstate is zero-based while the status indices are 1-based, hence the -1; for
            // example, status index 3 would write entry 2. Each entry gets an expectation value of
            // 0 and either the immediate or the delayed mask.
            statusManager.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 - 1].Expectationvalue = 0;
            statusManager.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 - 1].Internalstatusmask = (int)GetChannelNOkMask();
            // The delayed entry uses the same offset as _ba_StatusManager_DelayedOkValue, which
            // keeps the written entry aligned with the address exposed by
            // MeasurementDelayedOkSource.
            statusManager.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Expectationvalue = 0;
            statusManager.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Internalstatusmask = (int)GetDelayedChannelNOkMask();
        }

        /// <summary>
        /// Always includes the software, hardware, not-operational and temperature bits, plus the
        /// immediate sensor and AC-signal bits of both indices. Each bypass bit is added only when
        /// at least one feeder's flag asks for it. For example, if only feeder 2 has
        /// BypassAffectsCok set, BYPASS is included, while BYPASS_CH1 and BYPASS_CH2 depend only on
        /// their own flags.
        /// </summary>
        public uint GetChannelNOkMask()
        {
            SystemStateConst systemState = new SystemStateConst();

            uint result = 0;

            result |= systemState.SW_ERR;
            result |= systemState.HW_ERR;
            result |= systemState.STATUS_NOT_OPERATIONAL;
            result |= systemState.TEMP_SHUTDOWN;
            if (feederMeasurement1.BypassAffectsCokVm.BypassAffectsCok || feederMeasurement2.BypassAffectsCokVm.BypassAffectsCok)
            {
                result |= systemState.BYPASS;
            }
            if (feederMeasurement1.BypassAffectsCokVm.Bypass1and2AffectsCok || feederMeasurement2.BypassAffectsCokVm.Bypass1and2AffectsCok)
            {
                result |= systemState.BYPASS_CH1;
            }
            if (feederMeasurement1.BypassAffectsCokVm.Bypass4and5AffectsCok || feederMeasurement2.BypassAffectsCokVm.Bypass4and5AffectsCok)
            {
                result |= systemState.BYPASS_CH2;
            }
            
            result |= systemState.SENSOR_IDX1_NOK;
            result |= systemState.SIGNAL_AC_IDX1_NOK;
            result |= systemState.SENSOR_IDX2_NOK;
            result |= systemState.SIGNAL_AC_IDX2_NOK;

            return result;
        }

        /// <summary>
        /// Identical to GetChannelNOkMask except that the last four bits are the _DELAYED variants,
        /// so the bypass logic of the two methods has to change together.
        /// </summary>
        public uint GetDelayedChannelNOkMask()
        {
            SystemStateConst systemState = new SystemStateConst();

            uint result = 0;

            result |= systemState.SW_ERR;
            result |= systemState.HW_ERR;
            result |= systemState.STATUS_NOT_OPERATIONAL;
            result |= systemState.TEMP_SHUTDOWN;
            if (feederMeasurement1.BypassAffectsCokVm.BypassAffectsCok || feederMeasurement2.BypassAffectsCokVm.BypassAffectsCok)
            {
                result |= systemState.BYPASS;
            }
            if (feederMeasurement1.BypassAffectsCokVm.Bypass1and2AffectsCok || feederMeasurement2.BypassAffectsCokVm.Bypass1and2AffectsCok)
            {
                result |= systemState.BYPASS_CH1;
            }
            if (feederMeasurement1.BypassAffectsCokVm.Bypass4and5AffectsCok || feederMeasurement2.BypassAffectsCokVm.Bypass4and5AffectsCok)
            {
                result |= systemState.BYPASS_CH2;
            }
            
            result |= systemState.SENSOR_IDX1_NOK_DELAYED;
            result |= systemState.SIGNAL_AC_IDX1_NOK_DELAYED;
            result |= systemState.SENSOR_IDX2_NOK_DELAYED;
            result |= systemState.SIGNAL_AC_IDX2_NOK_DELAYED;

            return result;
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
        }



        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get { return _ba_StatusManager_NokValue; }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _ba_StatusManager_DelayedNokValue; }
        }

        public BlockAddress MeasurementOkSource
        {
            get { return _ba_StatusManager_OkValue; }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _ba_StatusManager_DelayedOkValue; }
        }

        /// <summary>
        /// Null: the status-manager addresses above are this measurement's only OK sources.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }
       


        public string Name
        {
            // A fixed identifier that is not localized; DisplayName supplies the localized text.
            get { return "Differens"; }
        }
        
        public string DisplayName
        { 
            // Uses the same resource key as MeasurementKey, so DisplayName and
            // MeasurementDisplayName yield the same text. The `as string` cast gives null when the
            // entry is not a string.
            get { return i18nManager.GetResourceDictionary("DixonProfileModule")["lblDiff"] as string; }
        }
        
        public string MeasurementDisplayName
        { 
            get {  return i18nManager.GetResourceDictionary("DixonProfileModule")[MeasurementKey] as string; }
        }
        
        public string MeasurementKey
        { 
            get {  return "lblDiff"; }
        }
        /// <summary>
        /// Assigned once in the constructor to ChannelComb.
        /// </summary>
        public ChannelEnum MeasureChannel { get; }

        public double MinRangeSpeed
        {
            get { return _minRange; }
            // There is no equality check, so every assignment raises MinRangeSpeed and overwrites
            // diffspeed.RangeMin.
            set 
            {
                _minRange = value;
                base.RaisePropertyChanged("MinRangeSpeed");
                diffspeed.RangeMin = value;
            }
        }

        public double MaxRangeSpeed
        {
            get { return _maxRange; }
            // Set by ViewModel_PropertyChanged whenever a feeder's MaxRangeSpeed changes. Each
            // assignment raises the notification and pushes the value into diffspeed.RangeMax.
            set
            {
                _maxRange = value;
                base.RaisePropertyChanged("MaxRangeSpeed");
                diffspeed.RangeMax = value;
            }
            
        }

        /// <summary>
        /// The difference measurement has no acceleration range, so both acceleration bounds are 0.
        /// </summary>
        public double MinRangeAcc
        {
            get { return 0; }
        }

        public double MaxRangeAcc
        {
            get { return 0; }
        }

        #region IDigitalOutNameSettings      
        public string I18NKey {
            get { return "lblDout_X_Ch_Y"; }
        }

        public IEnumerable<object> ParamsList
        {
            // A new list is built on every read, holding the single parameter "1/2" for the
            // I18NKey text.
            get { return new List<object>() { "1/2"}; }
        }
        #endregion

    }
}
