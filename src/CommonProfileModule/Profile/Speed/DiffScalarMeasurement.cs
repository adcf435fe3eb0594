/*
 * Presents the combined channel 1/2 as one measurement with a single differential speed scalar
 * source. It listens weakly to each feeder view model. A ChannelOff change rebuilds the list of
 * switched-off channel numbers. A MaxRangeSpeed change stores that feeder's maximum in a two-slot
 * array and sets MaxRangeSpeed, and with it the scalar source's RangeMax, to the largest slot.
 * WriteToContainer saves BypassAffectsCok to the status metadata and programs the immediate and
 * delayed StatusManager entries with expectation 0 and their not-ok masks. Both masks add the
 * BYPASS bit only while BypassAffectsCok is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DravaRia.AtgCommunication;

using PelraVia.GeneratedCode;

using BsonParser;

using CommonDeviceInterface.Profile;
using CommonServiceLocator;

using CommonUIInterfaces.I18n;

using Prism.Mvvm;

using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WidgetPaths;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public class DiffScalarMeasurement : BindableBase, IScalarMeasurement, ISpeedCombinedScalarMeasurement
        , IDigitalOutNameSettings, IBypassCok
    {
        #region Fields

        /// <summary>
        /// Resolved from the ServiceLocator as soon as an instance is created, so the locator must
        /// be configured before any DiffScalarMeasurement is built.
        /// </summary>
        Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        NumericScalarSource diffspeed;
        BlockAddress _ba_diffspeed;

        BlockAddress _ba_StatusManager;
        List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        BlockAddress _ba_StatusManager_NokValue;
        BlockAddress _ba_StatusManager_OkValue;
        BlockAddress _ba_StatusManager_DelayedNokValue;
        BlockAddress _ba_StatusManager_DelayedOkValue;

        BlockAddress _ba_SystemState;

        BlockDataSource _measurementNotOkBlockDataSource;

        protected IScalarMeasurement[] feederMeasurements;

        /// <summary>
        /// Null until the first ChannelOff notification from a feeder; the constructor's seeding
        /// sends only MaxRangeSpeed, so InactiveChannels returns null until then.
        /// </summary>
        List<byte> _inactiveChannels;
        ChannelEnum _measureChannel;
        double _minRange;
        double _maxRange;

        /// <summary>
        /// One slot per channel, indexed by ChannelNo - 1, so only feeders numbered 1 and 2 fit; a
        /// slot stays 0 until its feeder reports a maximum.
        /// </summary>
        double[] maxRanges = new double[2];
        #endregion Fields

        bool _bypassAffectsCok = true;

        public bool BypassAffectsCok
        {
            get { return _bypassAffectsCok; }
            // Only notifies; the new value reaches the StatusManager masks at the next
            // WriteToContainer.
            set { _bypassAffectsCok = value; RaisePropertyChanged("BypassAffectsCok"); }
        }

        #region Abstract Members
        public string MetaDataGuiPath
        {
            get { return "GUI.Channels.Combined"; }
        }

        public string MetaDataDataPath
        {
            get { return "Data.ChannelCombined"; }
        }
        #endregion Abstract Members


        public DiffScalarMeasurement(IScalarMeasurement[] feeder)
        {
            // Runs before anything else in the constructor so that _ba_diffspeed and the not-ok
            // data source exist before the scalar source below is built from them.
            InitBlockAddresses();

            feederMeasurements = feeder;

            _measureChannel = ChannelEnum.ChannelComb;

            if (feederMeasurements != null)
            {
                foreach (AbstractSpeedMeasurementViewModel viewModel in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
                {
                    // The manager holds the subscription weakly, so feeders don't keep this object
                    // alive; the empty property name subscribes to every property change, which
                    // the handler then filters.
                    PropertyChangedEventManager.AddHandler(viewModel, viewModel_PropertyChanged, "");
                }
            }

            // Source points at the DiffSpeed address set in InitBlockAddresses, while the
            // displayed value comes from the _DiffSpeed field of block (32, 1, 0); RangeMax starts
            // at Single.MaxValue until the feeder seeding below narrows it.
            diffspeed = new NumericScalarSource("Ch 1/2", "CommonProfileModule", "lblCh1Ch2") { Id = 9, Source = _ba_diffspeed, RangeMin = 0, RangeMax = Single.MaxValue, UnitId = "unit_rotations_per_minute", Scale = 0.001 };
            diffspeed.ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, 1, 0), blk => blk._DiffSpeed);
            diffspeed.Id = 9;
            _scalarSources.Add(diffspeed);

            // Seeds the maximum range from every feeder, each of which is cast to
            // AbstractSpeedMeasurementViewModel in the handler, so it must be of that type.
            foreach (var viewModel in feederMeasurements)
            {
                viewModel_PropertyChanged(viewModel, new PropertyChangedEventArgs("MaxRangeSpeed"));
            }
        }

        private void InitBlockAddresses()
        {
            _ba_diffspeed = new BlockAddress(3, 1, 3); //DiffSpeed
            _ba_StatusManager = new BlockAddress(4, 1, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);

            //Measurement Source NOK
            _ba_StatusManager_NokValue = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + 16));
            // Ok and Nok entries share block 4 and differ only by 16 in the third part; the
            // delayed pair adds IDX_STATUS_DELAYED_CH_OFFSET to both.
            _ba_StatusManager_OkValue = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2));

            _ba_StatusManager_DelayedNokValue = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET + 16));
            _ba_StatusManager_DelayedOkValue = new BlockAddress(4, 1, (short)(AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET));

            // Built once in the constructor while BypassAffectsCok still holds its initial true,
            // so this data source keeps a mask with the bypass bit even if the property is cleared
            // later.
            _measurementNotOkBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, uint>(_ba_SystemState
                , (blk) => blk._SystemStatus, Convert.ToUInt16(4) , GetDelayedChannelNOkMask());
        }

        public void WriteToContainer(AtgContainer configContainer)
        {
            // The metadata document is read, changed and written back as a whole, so its other
            // entries are kept.
            BsonDocument document = ProfileHelper.GetStatusMetaData(configContainer);
            document.SetElement(BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), BypassAffectsCok);
            ProfileHelper.SetStatusMetaData(configContainer, document);

            StatusManager container = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            // Internalstate is indexed with the status index minus one, while the addresses in
            // InitBlockAddresses use the index as is; the mask is computed here, so it follows the
            // current BypassAffectsCok.
            container.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 - 1].Expectationvalue = 0;
            container.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 - 1].Internalstatusmask = (int)GetChannelNOkMask();

            // The delayed entry sits IDX_STATUS_DELAYED_CH_OFFSET after the immediate one and gets
            // the delayed mask.
            container.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Expectationvalue = 0;
            container.Internalstate[AbstractMonitorSpeedProfile.IDX_STATUS_DIFF_CH1_CH2 + AbstractMonitorSpeedProfile.IDX_STATUS_DELAYED_CH_OFFSET - 1].Internalstatusmask = (int)GetDelayedChannelNOkMask();
        }

        /// <summary>
        /// ORs the system-wide error bits with the sensor and AC signal not-ok bits for indices 1
        /// and 2; with BypassAffectsCok false the result is the same set without BYPASS.
        /// </summary>
        public uint GetChannelNOkMask()
        {
            SystemStateConst consts = new SystemStateConst();
            uint mask = 0;
            mask |= consts.SW_ERR;
            mask |= consts.HW_ERR;
            mask |= consts.STATUS_NOT_OPERATIONAL;
            mask |= consts.TEMP_SHUTDOWN;
            if (BypassAffectsCok)
            {
                mask |= consts.BYPASS;
            }
            mask |= consts.SENSOR_IDX1_NOK;
            mask |= consts.SIGNAL_AC_IDX1_NOK;
            mask |= consts.SENSOR_IDX2_NOK;
            mask |= consts.SIGNAL_AC_IDX2_NOK;
            return mask;
        }

        /// <summary>
        /// Same as GetChannelNOkMask, except that the four sensor and signal bits are their
        /// _DELAYED variants.
        /// </summary>
        public uint GetDelayedChannelNOkMask()
        {
            SystemStateConst consts = new SystemStateConst();
            uint mask = 0;
            mask |= consts.SW_ERR;
            mask |= consts.HW_ERR;
            mask |= consts.STATUS_NOT_OPERATIONAL;
            mask |= consts.TEMP_SHUTDOWN;
            if (BypassAffectsCok)
            {
                mask |= consts.BYPASS;
            }
            mask |= consts.SENSOR_IDX1_NOK_DELAYED;
            mask |= consts.SIGNAL_AC_IDX1_NOK_DELAYED;
            mask |= consts.SENSOR_IDX2_NOK_DELAYED;
            mask |= consts.SIGNAL_AC_IDX2_NOK_DELAYED;
            return mask;
        }

        /// <summary>
        /// Reads nothing, so after loading BypassAffectsCok and the masks keep their in-memory
        /// values.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        { }

        #region IScalarMeasurement Members

        /// <summary>
        /// ScalarSources of a Measurement
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
        }

        /// <summary>
        /// Data source of the system state masked with the delayed channel not ok mask
        /// </summary>
        public BsonParser.BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        /// <summary>
        /// BlockAddress for Not Ok Source
        /// </summary>
        /// <remarks>If null, no led validation is possible</remarks>
        public BlockAddress MeasurementNotOkSource
        {
            get { return _ba_StatusManager_NokValue; }
        }
        /// <summary>
        /// BlockAddress for Delayed Not Ok Source
        /// </summary>
        /// <remarks>If null, no led validation is possible</remarks>
        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _ba_StatusManager_DelayedNokValue; }
        }
        /// <summary>
        /// BlockAddress for Ok Source
        /// </summary>
        /// <remarks>If null, no led validation is possible</remarks>
        public BlockAddress MeasurementOkSource
        {
            get { return _ba_StatusManager_OkValue; }
        }
        /// <summary>
        /// BlockAddress for Delayed Ok Source
        /// </summary>
        /// <remarks>If null, no led validation is possible</remarks>
        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _ba_StatusManager_DelayedOkValue; }
        }


        /// <summary>
        /// BlockAddress for Additional Ok Source
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            // Always null: the combined channel has no additional Ok address.
            get { return null; }
        }

        /// <summary>
        /// Name of the measurement
        /// </summary>
        public string Name
        {
            get { return "Differens"; }
        }

        /// <summary>
        /// user visible Name of the sensorInput
        /// </summary>
        public String DisplayName
        {
            // Uses lblDiff, the same key as MeasurementKey, so DisplayName and
            // MeasurementDisplayName return the same text; the as-cast yields null if the entry is
            // not a string.
            get { return i18nManager.GetResourceDictionary("CommonProfileModule")["lblDiff"] as String; }
        }

        /// <summary>
        /// user visible ProfileViewModel Name of the sensorInput
        /// </summary>
        public string MeasurementDisplayName
        {
            get { return i18nManager.GetResourceDictionary("CommonProfileModule")[this.MeasurementKey] as string; }
        }

        /// <summary>
        /// key to retrieve resourcestring
        /// </summary>
        public string MeasurementKey
        {
            get { return "lblDiff"; }
        }


        /// <summary>
        /// Measurement of the corresponding channel
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// Minimum Range of the scalarsource
        /// </summary>
        public double MinRangeSpeed
        {
            get { return _minRange; }
            // Copies the value to the scalar source's RangeMin after notifying; the value is taken
            // as given.
            set
            {
                _minRange = value;
                RaisePropertyChanged("MinRangeSpeed");
                diffspeed.RangeMin = value;
            }
        }

        /// <summary>
        /// Maximum Range of the scalarsource
        /// </summary>
        public double MaxRangeSpeed
        {
            get { return _maxRange; }
            // Set by the feeder handler with the largest per-channel maximum and copied to the
            // scalar source's RangeMax.
            set
            {
                _maxRange = value;
                RaisePropertyChanged("MaxRangeSpeed");
                diffspeed.RangeMax = value;
            }
        }

        /// <summary>
        /// Minimum Range of the scalarsource
        /// </summary>
        public double MinRangeAcc
        {
            // Acceleration ranges are fixed at 0 for this measurement.
            get { return 0; }
        }

        /// <summary>
        /// Maximum Range of the scalarsource
        /// </summary>
        public double MaxRangeAcc
        {
            get { return 0; }
        }

        #endregion IScalarMeasurement Members

        #region ISpeedCombinedScalarMeasurement
        /// <summary>
        /// State whether two or more channels are active
        /// </summary>
        public bool ChannelsActive
        {
            // Counts only feeders of type AbstractSpeedMeasurementViewModel with ChannelOff false;
            // with two such feeders and one switched off, the count is 1 and the result is false.
            get { return feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>().Count(s => !s.ChannelOff) > 1; }
        }

        public IEnumerable<byte> InactiveChannels
        {
            get { return _inactiveChannels; }
        }
        #endregion ISpeedCombinedScalarMeasurement

        #region IDigitalOutNameSettings
        public string I18NKey
        {
            get { return "lblDout_X_Ch_Y"; }
        }

        public IEnumerable<object> ParamsList
        {
            // A new list on each call; its single entry "1/2" is the parameter for the resource
            // string named by I18NKey.
            get { return new List<object>() { "1/2" }; }
        }
        #endregion IDigitalOutNameSettings

        #region Event Processing
        /// <summary>
        /// Other property names fall through both checks and are ignored.
        /// </summary>
        void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ChannelOff"))
            {
                if (_inactiveChannels == null)
                {
                    _inactiveChannels = new List<byte>();
                }

                // The same list instance is cleared and refilled from all feeders, not just the
                // sender, so it matches every feeder's current ChannelOff state.
                _inactiveChannels.Clear();
                foreach (AbstractSpeedMeasurementViewModel viewModel in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
                {
                    if (viewModel.ChannelOff)
                    {
                        _inactiveChannels.Add(viewModel.ChannelNo);
                    }
                }

                RaisePropertyChanged("InactiveChannels");
            }
            if (e.PropertyName.Equals("MaxRangeSpeed"))
            {
                // The sender must be an AbstractSpeedMeasurementViewModel with ChannelNo 1 or 2;
                // any other type throws InvalidCastException and any other number throws
                // IndexOutOfRangeException.
                AbstractSpeedMeasurementViewModel viewModel = (AbstractSpeedMeasurementViewModel)sender;
                maxRanges[viewModel.ChannelNo - 1] = viewModel.MaxRangeSpeed;

                // Example: channel 1 reports 3000 and channel 2 reports 5000, so maxRanges is
                // [3000, 5000] and MaxRangeSpeed becomes 5000; if channel 2 later drops to 2000,
                // it falls to 3000.
                MaxRangeSpeed = maxRanges.Max();
            }
        }
        #endregion Event Processing
    }
}
