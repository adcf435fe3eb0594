namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    using PelraVia.DefaultDataDescriptions;
    using PelraVia.GeneratedCode;

    using BsonParser;

    using CommonDeviceInterface;
    using CommonDeviceInterface.LogEvent;
    using CommonDeviceInterface.Profile;

    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;
    using CommonUIInterfaces.I18n;

    using CommonServiceLocator;

    using DixonBaseInterface.Interfaces;

    using global::DixonProfileModule.Common;
    using global::DixonProfileModule.Interfaces;

    using GenericUIModule.WidgetDescription;

    using DravaRia.AtgCommunication;

    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Common;
    using WendyProfileModule.Interfaces;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using LimitHelper = global::DixonProfileModule.Common.LimitHelper;

    /// <summary>
    /// View model for one digital output that raises alert and danger alarms when the energy in any
    /// used band-by-orders band exceeds its limit. It writes the device logic blocks from the
    /// settings, checks them when reading back, and publishes GUI and OPC metadata.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel :
        AbstractDigitalOutputSubpartViewModel<IBandByOrderAnalysis, IEnergyInBandByOrdersLimitsSettings>
    {
        /// <summary>
        /// Marks the logic and monitoring blocks owned by this output so ReadFromContainer can find
        /// them again by tag. It is set only for Number 1 or 2; any other number leaves it at 0.
        /// </summary>
        protected ushort tag;

        // Alert channel
        protected const int AlertOr = 0;

        // Danger channel
        protected const int DangerOr = 1;

        /// <summary>
        /// Index of the AND block that gates every monitoring block. It lets monitoring run only
        /// when the band result is valid and the measurement is OK.
        /// </summary>
        protected const int ChannelAndSpeedOkAnd = 2;

        // Alert Monitorings
        protected const int AlertBand1 = 0;
        /// <summary>
        /// Alert monitoring blocks take indices 0 to 7, one per band, in band order.
        /// WriteAlarmInformation computes the same positions as band - 1.
        /// </summary>
        protected const int AlertBand2 = 1;
        /// <summary>
        /// AlertBand3 to AlertBand8 continue in steps of one, so the alert run ends at 7, right
        /// before DangerBand1 at 8. The two runs index the same 16-element monitoring array and
        /// must not overlap.
        /// </summary>
        protected const int AlertBand3 = 2;
        protected const int AlertBand4 = 3;
        protected const int AlertBand5 = 4;
        protected const int AlertBand6 = 5;
        protected const int AlertBand7 = 6;
        protected const int AlertBand8 = 7;

        // Danger Monitorings
        protected const int DangerBand1 = 8;
        /// <summary>
        /// Danger monitoring blocks take indices 8 to 15, so band n uses 8 + n - 1.
        /// WriteAlarmInformation relies on this layout.
        /// </summary>
        protected const int DangerBand2 = 9;
        /// <summary>
        /// DangerBand3 to DangerBand8 follow in steps of one up to 15, the last index of the 16
        /// monitoring blocks that WriteToContainer allocates. A higher index would fall outside
        /// that array.
        /// </summary>
        protected const int DangerBand3 = 10;
        protected const int DangerBand4 = 11;
        protected const int DangerBand5 = 12;
        protected const int DangerBand6 = 13;
        protected const int DangerBand7 = 14;
        protected const int DangerBand8 = 15;

        /// <summary>
        /// Resolved once in the constructor. It turns the band unit id into the unit written to the
        /// OPC metadata.
        /// </summary>
        protected readonly Ii18nManager _i18nManager;

        /// <summary>
        /// Tracks the user-editable properties against the values last read or set, and drives
        /// HasChanges.
        /// </summary>
        private ChangeDetector<EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// Backing fields for the sixteen limit properties, one alert value and one danger value
        /// per band. They start at the float default of 0 until SetDefaultLimits or
        /// ReadFromContainer assigns them. Their values reach the device only for bands whose Used
        /// flag is true when WriteToContainer runs.
        /// </summary>
        private float _band1AlertLimit;
        private float _band1DangerLimit;
        private float _band2AlertLimit;
        private float _band2DangerLimit;
        private float _band3AlertLimit;
        private float _band3DangerLimit;
        private float _band4AlertLimit;
        private float _band4DangerLimit;
        private float _band5AlertLimit;
        private float _band5DangerLimit;
        private float _band6AlertLimit;
        private float _band6DangerLimit;
        private float _band7AlertLimit;
        private float _band7DangerLimit;
        private float _band8AlertLimit;
        /// <summary>
        /// The sixteen fields are read and written only through their property getters and setters,
        /// so every change raises a property notification that the change detector and the UI can
        /// see.
        /// </summary>
        private float _band8DangerLimit;
        /// <summary>
        /// Starts as true, so a new output suppresses limits unless the stored config says
        /// otherwise.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        /// <summary>
        /// The tag depends on Number, so InitBlockAddresses must run before any block is written or
        /// read. The change detector is set up after the defaults so that its first originals match
        /// the starting state.
        /// </summary>
        public EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(
            IMeasurement feeder,
            IOutputSettings[] configs,
            int number)
            : base(feeder, configs, number)
        {
            // Fetched through the service locator because the constructor gets no i18n manager as
            // a parameter.
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // The name comes from LocalizationLabels[0], so a subclass that overrides
            // LocalizationLabels also changes the display name.
            DisplayName = PropertyHelper.GetLocalizedString(LocalizationLabels[0], "DixonProfileModule");

            // Only assigns the tag field and does not touch any container. The blocks themselves
            // are allocated later in WriteToContainer and looked up in ReadFromContainer with this
            // tag.
            InitBlockAddresses();

            // The SetOriginals call inside this method takes a snapshot of the current values: all
            // limits at 0, suppression true, and whatever FunctionEnabled the base constructor
            // left.
            InitChangeDetector();

            // Feeder may be null. The properties that read from it fall back to 0, false or an
            // empty string.
            if (feeder != null)
            {
                // The subscription lets Feeder_PropertyChanged re-raise feeder changes under the
                // property names of this view model, which the attribute-driven UI binds to.
                feeder.PropertyChanged += Feeder_PropertyChanged;
            }
        }

        /// <summary>
        /// Forwards changes in the feeder's range, band-used and unit values to this view model's
        /// own properties. This keeps range validators, visibility and unit labels in step with the
        /// feeder.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the listed feeder property names are forwarded, and any other name falls
            // through the switch with no effect. The case labels use nameof on the feeder member,
            // so renaming that member breaks the build instead of silently stopping the
            // forwarding.
            switch (e.PropertyName)
            {
                // BandMeasuringRangeMin and BandMeasuringRangeMax are named as Min and Max in the
                // RangeValidator of every limit property. Re-raising them lets anything bound to
                // them read the new range.
                case nameof(feeder.BandMeasuringRangeMin):
                    RaisePropertyChanged(nameof(BandMeasuringRangeMin));
                    break;

                case nameof(feeder.BandMeasuringRangeMax):
                    RaisePropertyChanged(nameof(BandMeasuringRangeMax));
                    break;

                // Each band's feeder flag is re-raised under the matching BandNUsed name. The
                // limit properties name those in their Visible attributes, so a band's two limit
                // fields follow the feeder's flag.
                case nameof(feeder.BandByOrdersBand1Used):
                    RaisePropertyChanged(nameof(Band1Used));
                    break;

                case nameof(feeder.BandByOrdersBand2Used):
                    RaisePropertyChanged(nameof(Band2Used));
                    break;

                case nameof(feeder.BandByOrdersBand3Used):
                    RaisePropertyChanged(nameof(Band3Used));
                    break;

                case nameof(feeder.BandByOrdersBand4Used):
                    RaisePropertyChanged(nameof(Band4Used));
                    break;

                case nameof(feeder.BandByOrdersBand5Used):
                    RaisePropertyChanged(nameof(Band5Used));
                    break;

                case nameof(feeder.BandByOrdersBand6Used):
                    RaisePropertyChanged(nameof(Band6Used));
                    break;

                case nameof(feeder.BandByOrdersBand7Used):
                    RaisePropertyChanged(nameof(Band7Used));
                    break;

                case nameof(feeder.BandByOrdersBand8Used):
                    RaisePropertyChanged(nameof(Band8Used));
                    break;

                // The unit id maps to BandUnit, which every limit property names in its Unit
                // attribute.
                case nameof(feeder.EnergyInBandByOrdersUnitId):
                    RaisePropertyChanged(nameof(this.BandUnit));
                    break;
            }
        }

        /// <summary>
        /// The same label as LocalizationLabels[0].
        /// </summary>
        public override string[] DisplayNameLblParts => new[] { "lblEnergyInBandByOrdersAnalysis" };

        /// <summary>
        /// Index 0 supplies the display name. Index 1 supplies the band-limit widget title and the
        /// flag label for the limit-suppression metadata. A subclass that overrides this must keep
        /// at least two entries, or those lookups throw an IndexOutOfRangeException.
        /// </summary>
        public virtual string[] LocalizationLabels => new[]
        {
            "lblEnergyInBandByOrdersAnalysis",
            "lblEnergyInBandByOrders",
        };

        /// <summary>
        /// A regular expression anchored at both ends. It matches only the group name
        /// "BandByOrderLimits" used in the property attributes.
        /// </summary>
        public override string Group => "^BandByOrderLimits$";

        /// <summary>
        /// The output is offered only while the feeder's energy-in-band-by-orders analysis is
        /// active.
        /// </summary>
        protected override bool IsFunctionAvailable(IBandByOrderAnalysis feeder) => feeder.EnergyInBandByOrdersAnalysisActiv;

        /// <summary>
        /// Re-evaluates availability when the analysis-active flag changes. A feeder that does not
        /// implement INotifyPropertyChanged never reports such changes.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IBandByOrderAnalysis feeder)
        {
            // The pattern match tests and casts in one step. A plain IBandByOrderAnalysis without
            // change notification is left unsubscribed, so availability is then only what
            // IsFunctionAvailable returned when it was asked.
            if (feeder is INotifyPropertyChanged notifyPropertyChanged)
            {
                // This handler listens on the same feeder object as Feeder_PropertyChanged, but it
                // reacts only to the analysis-active flag.
                notifyPropertyChanged.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(IBandByOrderAnalysis.EnergyInBandByOrdersAnalysisActiv))
                    {
                        // RaiseIsFunctionAvailableChanged is a base member. IsFunctionAvailable
                        // above is what reports the new value of the flag.
                        RaiseIsFunctionAvailableChanged();
                    }
                };
            }
        }

        /// <summary>
        /// Configures one monitoring block as an upper-limit check. The lower limit is
        /// float.MinValue, so the lower side can never trip. Latching is off, so the alarm clears
        /// as soon as the value drops below the threshold.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // Every constant written here is compared exactly by CheckMonitoring. Changing a value
            // here without changing it there makes reading a stored config throw.
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            // A fixed value written for every monitor regardless of band or limit. CheckMonitoring
            // expects exactly int.MaxValue on read-back.
            blk.Threshold.Processvaluemax = int.MaxValue;
            // The user's alert or danger limit becomes the upper limit. This and the hysteresis
            // are the only per-band numbers written, and every caller in this class passes 0 for
            // the hysteresis.
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            // The data source is the band value from the feeder. The status source is the shared
            // AND output, which is the same address for every monitor this output configures.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            // Latching stays off and no reset function is connected, so no user setting exists for
            // either. Both values are fixed, and CheckMonitoring demands them on read-back.
            blk.Enablelatching = false;
            // A zero address means no reset function is connected. This matches latching being
            // disabled.
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);
            // Every call passes LimitSuppressionEnabled here, so all configured monitors of one
            // output carry the same suppression setting.
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Mirror of SetMonitoring: throws a ProfileConstandException, naming the field, at the
        /// first value that differs from what SetMonitoring would write.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // When ProfileHelper.checkInactive() is true, the block is accepted without any check.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // The checks run field by field, and the first mismatch throws, so later fields are
            // not examined. The exception text names only that first differing field.
            if (blk.Threshold.Lowerhysteresisvalue != 0)
            {
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");
            }

            // The lower limit must be exactly float.MinValue. Because SetMonitoring writes this
            // constant verbatim, exact float equality is meaningful here.
            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
            {
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");
            }

            // int.MaxValue is compared with the stored Processvaluemax exactly as SetMonitoring
            // writes it.
            if (blk.Threshold.Processvaluemax != int.MaxValue)
            {
                throw new ProfileConstandException("Threshold.Processvaluemax");
            }

            // Threshold values are compared exactly as floats. This works because they are read
            // back from the same block they are compared against.
            if (blk.Threshold.Upperlimitvalue != threshold)
            {
                throw new ProfileConstandException("Threshold.Upperlimitvalue");
            }

            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
            {
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");
            }

            // BlockAddress values are compared with !=. The check fails when the stored data
            // source points at a different feeder band than the one passed for this band.
            if (blk.Datasource != dataSource)
            {
                throw new ProfileConstandException("Monitoring.Datasource");
            }

            // A monitor whose status source is not value address 2 of this output's AND block
            // fails here, and so does one still at the zero address.
            if (blk.Statussource != statusSource)
            {
                throw new ProfileConstandException("Monitoring.Statussource");
            }

            // A new zero BlockAddress is built for the comparison, matching the one SetMonitoring
            // writes.
            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
            {
                throw new ProfileConstandException("Monitoring.Resetlatchfct");
            }

            if (blk.Enablelatching != false)
            {
                throw new ProfileConstandException("Monitoring.Enablelatching");
            }

            // The expected value is the LimitSuppressionEnabled that ReadFromContainer just loaded
            // from the LimSupprEnabled key. The key and each used monitor's own flag must
            // therefore agree.
            if (blk.Enablelimitsuppr != enableLimitSuppression)
            {
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            }
        }

        /// <summary>
        /// Writes the enabled flags and, when the output is both available and enabled, allocates
        /// and wires all logic and monitoring blocks. When the output is available but disabled,
        /// only metadata is written, with no blocks and priority 2. When the output is unavailable,
        /// nothing is written.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // The BasisInfo block fetched with (10, 1) holds the per-output keys such as
            // EIBL-DOut1.Enabled. ReadFromContainer reads the same keys from a block fetched the
            // same way.
            var cfg = container.GetBlock<BasisInfo>(10, 1);

            // The Enabled and LimSupprEnabled keys are written only on this branch. The other two
            // branches write no keys.
            if (FunctionAvailable && FunctionEnabled)
            {
                // Number is formatted into the key, so output 1 writes EIBL-DOut1.Enabled and
                // output 2 writes EIBL-DOut2.Enabled. ReadFromContainer builds the same strings.
                cfg.SetValue($"EIBL-DOut{Number}.Enabled", true);
                // This stored flag is the only source ReadFromContainer uses before it compares
                // each monitor's Enablelimitsuppr.
                cfg.SetValue($"EIBL-DOut{Number}.LimSupprEnabled", LimitSuppressionEnabled);

                // The capture event block receives the alert and danger sources, so these alarms
                // are recorded as events.
                var evt = container.GetBlock<DataCaptureEvt>(97, 1);
                // Always allocates 3 logic blocks and 16 monitoring blocks, all tagged, even when
                // some bands are unused. This keeps indices fixed, so the index constants and
                // ReadFromContainer stay aligned.
                var logicBlks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 3, x => x.Tag = tag);
                // Positions follow the AlertOr, DangerOr and ChannelAndSpeedOkAnd constants: 0 and
                // 1 are the two OR blocks and 2 is the AND gate.
                var orBlk = logicBlks[AlertOr];

                var orDangerBlk = logicBlks[DangerOr];
                // The AND block is configured before any monitor, because each monitor takes its
                // output address as the status source.
                var andBlk = logicBlks[ChannelAndSpeedOkAnd];
                // Sixteen monitors are allocated with block type 6 and the same tag as the logic
                // blocks. Indices 0 to 7 serve the alert side and 8 to 15 the danger side.
                var monitoringBlks =
                    ProfileHelper.AllocBlocks<Monitoring>(container, 6, 16, x => x.Tag = tag);
                // Named locals are taken for every slot, even though an unused band leaves its
                // pair of monitors unconfigured.
                var moniBlkBand1 = monitoringBlks[AlertBand1];
                var moniBlkBand2 = monitoringBlks[AlertBand2];
                var moniBlkBand3 = monitoringBlks[AlertBand3];
                var moniBlkBand4 = monitoringBlks[AlertBand4];
                var moniBlkBand5 = monitoringBlks[AlertBand5];
                var moniBlkBand6 = monitoringBlks[AlertBand6];
                var moniBlkBand7 = monitoringBlks[AlertBand7];
                var moniBlkBand8 = monitoringBlks[AlertBand8];
                var moniDangerBand1 = monitoringBlks[DangerBand1];
                var moniDangerBand2 = monitoringBlks[DangerBand2];
                var moniDangerBand3 = monitoringBlks[DangerBand3];
                var moniDangerBand4 = monitoringBlks[DangerBand4];
                var moniDangerBand5 = monitoringBlks[DangerBand5];
                var moniDangerBand6 = monitoringBlks[DangerBand6];
                var moniDangerBand7 = monitoringBlks[DangerBand7];
                var moniDangerBand8 = monitoringBlks[DangerBand8];

                // Monitoring enable = band result valid AND measurement OK. Each monitoring block
                // below uses this AND output as its status source.
                LogicBlockHelper.SetAnd(
                    andBlk,
                    LogicBlockHelper.InversionEnum.None,
                    feeder.IsBandByOrdersValidSource,
                    feeder.MeasurementOkSource);

                // Output index 2 of the AND block is used as the enable source. ReadFromContainer
                // uses the same index.
                var monitoringEnableSource =
                    andBlk.Address.GetValueAddr(2);

                // Collects one alarm output per used band. Unused bands add nothing and their
                // blocks stay unconfigured, so the ORs below see only used bands.
                var monitoringSourcesPerChannel = new List<BlockAddress>();
                // The two lists stay parallel. Each used band adds one alert entry and one danger
                // entry in band order, so both OR blocks get the same number of inputs.
                var monitoringSourcesDangerChannel = new List<BlockAddress>();

                // Example: with bands 1 and 3 used, the alert list holds value address 1 of blocks
                // 0 and 2, and the danger list holds value address 1 of blocks 8 and 10.
                // ReadFromContainer rebuilds these lists the same way for CheckOr.
                if (Band1Used)
                {
                    // Hysteresis is 0, so the alarm clears at the same value that trips it.
                    SetMonitoring(moniBlkBand1, feeder.BandByOrders1Source, monitoringEnableSource,
                        Band1AlertLimit, 0, LimitSuppressionEnabled);
                    // Both monitors of a band read the same feeder source, and only the threshold
                    // differs. Alert and danger therefore switch independently on one signal.
                    SetMonitoring(moniDangerBand1, feeder.BandByOrders1Source, monitoringEnableSource,
                        Band1DangerLimit, 0, LimitSuppressionEnabled);
                    // Value address 1 of each monitor is the input that the OR blocks receive.
                    // ReadFromContainer uses the same index when it builds the lists it checks.
                    monitoringSourcesPerChannel.Add(moniBlkBand1.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand1.Address.GetValueAddr(1));
                }

                if (Band2Used)
                {
                    SetMonitoring(moniBlkBand2, feeder.BandByOrders2Source, monitoringEnableSource,
                        Band2AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand2, feeder.BandByOrders2Source, monitoringEnableSource,
                        Band2DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand2.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand2.Address.GetValueAddr(1));
                }

                // Bands 3 to 8 repeat the band 1 pattern, each with its own feeder source, limit
                // pair and index constants.
                if (Band3Used)
                {
                    SetMonitoring(moniBlkBand3, feeder.BandByOrders3Source, monitoringEnableSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand3, feeder.BandByOrders3Source, monitoringEnableSource, Band3DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand3.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand3.Address.GetValueAddr(1));
                }

                if (Band4Used)
                {
                    SetMonitoring(moniBlkBand4, feeder.BandByOrders4Source, monitoringEnableSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand4, feeder.BandByOrders4Source, monitoringEnableSource, Band4DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand4.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand4.Address.GetValueAddr(1));
                }

                if (Band5Used)
                {
                    SetMonitoring(moniBlkBand5, feeder.BandByOrders5Source, monitoringEnableSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand5, feeder.BandByOrders5Source, monitoringEnableSource, Band5DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand5.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand5.Address.GetValueAddr(1));
                }

                if (Band6Used)
                {
                    SetMonitoring(moniBlkBand6, feeder.BandByOrders6Source, monitoringEnableSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand6, feeder.BandByOrders6Source, monitoringEnableSource, Band6DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand6.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand6.Address.GetValueAddr(1));
                }

                if (Band7Used)
                {
                    SetMonitoring(moniBlkBand7, feeder.BandByOrders7Source, monitoringEnableSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand7, feeder.BandByOrders7Source, monitoringEnableSource, Band7DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand7.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand7.Address.GetValueAddr(1));
                }

                if (Band8Used)
                {
                    SetMonitoring(moniBlkBand8, feeder.BandByOrders8Source, monitoringEnableSource, Band8AlertLimit, 0, LimitSuppressionEnabled);
                    SetMonitoring(moniDangerBand8, feeder.BandByOrders8Source, monitoringEnableSource, Band8DangerLimit, 0, LimitSuppressionEnabled);
                    monitoringSourcesPerChannel.Add(moniBlkBand8.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand8.Address.GetValueAddr(1));
                }

                // Alert output = OR of all used alert monitors. If no band is used, both ORs get
                // empty input arrays.
                LogicBlockHelper.SetOr(orBlk, LogicBlockHelper.InversionEnum.None, monitoringSourcesPerChannel.ToArray());

                // The danger OR mirrors the alert OR, but it is built from the danger list only.
                LogicBlockHelper.SetOr(orDangerBlk, LogicBlockHelper.InversionEnum.None, monitoringSourcesDangerChannel.ToArray());

                // Output 1 of each OR block is the combined state. The base class and the OPC
                // metadata use it.
                AlertSource = orBlk.Address.GetValueAddr(1);
                // Both sources are stored on the view model. ReadFromContainer sets them from the
                // same OR addresses, so after either path they point at the current OR outputs.
                DangerSource = orDangerBlk.Address.GetValueAddr(1);

                // Event ids 769/1025 belong to output 1 and 770/1026 to output 2.
                // ApplyOPCMetaDataToContainer uses the same ids, so both places must change
                // together. Any other Number maps no events.
                switch (Number)
                {
                    // For output 1, the alert source goes into the event slot for 769 and the
                    // danger source into the slot for 1025. EventIdHelper turns each id into an
                    // index of the capture block's Datasource array.
                    case 1:
                        // Writing into the capture block's Datasource array links that event to
                        // the alert OR output.
                        evt.Datasource[EventIdHelper.GetIDEventIndex(769)] = AlertSource;
                        evt.Datasource[EventIdHelper.GetIDEventIndex(1025)] = DangerSource;
                        break;
                    // Output 2 uses the ids 770 and 1026 in the same two roles.
                    case 2:
                        evt.Datasource[EventIdHelper.GetIDEventIndex(770)] = AlertSource;
                        evt.Datasource[EventIdHelper.GetIDEventIndex(1026)] = DangerSource;
                        break;
                }

                // AddLogEvents is a base member and receives the same container. It runs after the
                // event sources have been set.
                AddLogEvents(container);
                // The full arrays are passed, so the metadata can refer to each monitor and to
                // both OR blocks by index and address.
                WriteMetaDataToContainer(container, monitoringBlks, orBlk, orDangerBlk);
            }
            else if (FunctionAvailable)
            {
                // Null arrays tell WriteMetaDataToContainer that the output is disabled, and
                // priority 2 replaces the default of 1 for both widgets.
                WriteMetaDataToContainer(container, null, null, null, 2);
            }
        }

        /// <summary>
        /// Builds the GUI status metadata for the band limit widget and the analysis status widget,
        /// then the OPC metadata. A null monitoringBlks means the output is disabled: alarm states
        /// are written as constant false and threshold sources are left out.
        /// </summary>
        protected virtual void WriteMetaDataToContainer(
            AtgContainer container,
            Monitoring[] monitoringBlks,
            LogicBlock alertOr,
            LogicBlock dangerOr,
            int priority = 1)
        {
            // The status metadata BSON is fetched here and edited across this method and
            // ApplyOPCMetaDataToContainer. It is stored back at the end with SetStatusMetaData.
            var bson = ProfileHelper.GetStatusMetaData(container);

            // Both widgets sit under the feeder's analysis metadata path. Only the widget name
            // changes between them.
            var basePath = $"{feeder.MetaDataGuiPathAnalysisGap}.Widgets";
            // The limit widget path ends in .EnergyInBandOrderLimits. The status widget later
            // reuses the same variable with .EnergyInBandOrderStatus.
            var path = $"{basePath}.EnergyInBandOrderLimits";
            // The order ANALYSIS_BAND_LIMITS + 5 places this widget directly ahead of the status
            // widget at + 6.
            UIMetaDataBandsWidgetPaths.SetUiWidget(
                bson: bson,
                path: path,
                priority: priority,
                order: GuiWidgetOrder.ANALYSIS_BAND_LIMITS + 5,
                titleId: LocalizationLabels[1]);

            // Range and unit are written as .C values taken from the feeder at this moment. A
            // later feeder change shows in this metadata only after the next write.
            bson.SetElement($"{path}.MeasRangeMax.C", feeder.BandMeasuringRangeMax);
            bson.SetElement($"{path}.MeasRangeMin.C", feeder.BandMeasuringRangeMin);
            bson.SetElement($"{path}.Unit.C", feeder.EnergyInBandByOrdersUnitId);

            // With suppression on, result validity is linked to two live data sources. With
            // suppression off, it is a constant true.
            if (LimitSuppressionEnabled)
            {
                // The validity entry links the band-valid data source as DS and the
                // measurement-not-OK data source as DS2. IS2 and LF are written as fixed values
                // alongside them.
                bson.SetElement($"{path}.IsBandResultValid.DS", feeder.IsBandByOrdersValidBlockDataSource);
                bson.SetElement($"{path}.IsBandResultValid.DS2", feeder.MeasurementNotOkBlockDataSource);
                bson.SetElement($"{path}.IsBandResultValid.IS2", true);
                bson.SetElement($"{path}.IsBandResultValid.LF", (byte)1);
            }
            else
            {
                // Written under the .C key, the form this method uses for fixed values, instead of
                // the data-source keys of the other branch.
                bson.SetElement($"{path}.IsBandResultValid.C", true);
            }

            // Unused bands are left out of the metadata altogether.
            if (Band1Used)
            {
                // The band value is linked even when the output is disabled, so the widget can
                // still show the live band energy next to alarm states fixed at false.
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("1")}.DS", feeder.BandByOrders1BlockDataSource);
                // With blocks present, each alarm state comes from the monitor's NOK status by
                // block Index, and each threshold reads the monitor's UpperLimitValue by Address.
                // That is the field SetMonitoring wrote from the band limit.
                if (monitoringBlks != null)
                {
                    // The two helpers take different identifiers: the state helper takes the
                    // monitor's Index, and the threshold helper takes its Address together with a
                    // field selector.
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand1].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("1")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand1].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand1].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("1")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand1].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    // No threshold entries are written in this branch, only the two states fixed
                    // at false.
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1")}.C", false);
                }
            }

            if (Band2Used)
            {
                // Bands 2 to 8 follow the band 1 layout. The band number is passed as a string to
                // each path helper, and the matching AlertBandN and DangerBandN constants select
                // the monitors.
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("2")}.DS", feeder.BandByOrders2BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand2].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("2")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand2].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand2].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("2")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand2].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2")}.C", false);
                }
            }

            if (Band3Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("3")}.DS", feeder.BandByOrders3BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand3].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("3")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand3].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand3].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("3")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand3].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3")}.C", false);
                }
            }

            if (Band4Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("4")}.DS", feeder.BandByOrders4BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand4].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("4")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand4].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand4].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("4")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand4].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4")}.C", false);
                }
            }

            if (Band5Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("5")}.DS", feeder.BandByOrders5BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand5].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("5")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand5].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand5].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("5")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand5].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5")}.C", false);
                }
            }

            if (Band6Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("6")}.DS", feeder.BandByOrders6BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand6].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("6")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand6].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand6].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("6")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand6].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6")}.C", false);
                }
            }

            if (Band7Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("7")}.DS", feeder.BandByOrders7BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand7].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("7")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand7].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand7].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("7")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand7].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7")}.C", false);
                }
            }

            if (Band8Used)
            {
                bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_VALUE("8")}.DS", feeder.BandByOrders8BlockDataSource);
                if (monitoringBlks != null)
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand8].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("8")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand8].Address, c => c._Threshold._UpperLimitValue));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8")}.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand8].Index));
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("8")}.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand8].Address, c => c._Threshold._UpperLimitValue));
                }
                else
                {
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8")}.C", false);
                    bson.SetElement($"{path}{UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8")}.C", false);
                }
            }

            // Limit-suppression metadata needs a monitoring block that has a status source. Only
            // blocks of used bands have one, because unused blocks keep their zero address. If no
            // band is used, this step is skipped.
            if (monitoringBlks != null && LimitSuppressionEnabled)
            {
                // FirstOrDefault scans in index order, and the alert monitors come first. It
                // therefore picks the alert monitor of the lowest used band, for example block 2
                // when band 3 is the lowest used band.
                var monitoring = monitoringBlks.FirstOrDefault(x => x.Statussource != new BlockAddress(0, 0, 0));
                // If no monitor with a status source is found, no limit-suppression metadata is
                // written, even though suppression is on.
                if (monitoring != null)
                {
                    // The chosen monitor serves as the reference for the limit-suppression entries
                    // under the analysis GUI path. The measure channel and Number are passed so
                    // the entries belong to this output.
                    LimitHelper.SetMetaDataLimitSuppression(
                        bson: bson,
                        guiPath: feeder.MetaDataGuiPathAnalysisGap,
                        measureChannel: UsedMeasureChannel,
                        channelNumber: Number,
                        referenceMonitor: monitoring,
                        lblFlagName: LocalizationLabels[1]);
                }
            }

            // Reassigning path moves every following write to the status widget.
            path = $"{basePath}.EnergyInBandOrderStatus";
            // The flags widget gets the same priority as the limits widget, so both get 2 when the
            // output is disabled.
            UIMetaDataFlagsWidgetPaths.SetUiWidget(
                bson: bson,
                path: path,
                priority: priority,
                order: GuiWidgetOrder.ANALYSIS_BAND_LIMITS + 6,
                titleId: "lblAnalysis");

            // A single flag showing whether the band calculation is OK. It is colored Ok when true
            // and Warning when false.
            var cnt = $"{path}.Flags.1.";
            bson.SetElement($"{cnt}Name.TT", "lblCalculationOK");
            // The colors are given by name, Ok and Warning, as constant values.
            bson.SetElement($"{cnt}TrueColor.C", "Ok");
            bson.SetElement($"{cnt}FalseColor.C", "Warning");
            // The flag links to the same band-valid data source used by IsBandResultValid above,
            // but without the measurement condition and regardless of the suppression setting.
            bson.SetElement($"{cnt}State.DS", feeder.IsBandByOrdersValidBlockDataSource);

            // The OPC entries go into the same BSON before it is stored, so they are saved in the
            // same SetStatusMetaData call.
            ApplyOPCMetaDataToContainer(bson, monitoringBlks, alertOr, dangerOr);

            // Stores the BSON edited by this method and ApplyOPCMetaDataToContainer back into the
            // container.
            ProfileHelper.SetStatusMetaData(container, bson);
        }

        /// <summary>
        /// Publishes per-band and combined alarm data for OPC. Per-band entries are always written
        /// for all eight bands. The combined states are added only when blocks exist.
        /// </summary>
        protected virtual void ApplyOPCMetaDataToContainer(BsonDocument bson, Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr)
        {
            // Uses the feeder's data path rather than the GUI path used for the widgets, so the
            // OPC entries sit in their own subtree of the same document.
            var pathPrefix = $"{feeder.MetaDataDataPathAnalysisGap}.Analysis";

            // All eight bands are written even when they are unused or the output is disabled. OPC
            // clients therefore always find EnergyInBand1 to EnergyInBand8.
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band1Used, 1);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band2Used, 2);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band3Used, 3);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band4Used, 4);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band5Used, 5);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band6Used, 6);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band7Used, 7);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band8Used, 8);

            // Disabled outputs publish AlarmEnabled=false and no combined state.
            if (monitoringBlks == null)
            {
                // Returning here also means alertOr and dangerOr, which are null in the disabled
                // case, are not touched below.
                bson.SetElement($"{pathPrefix}.AlarmEnabled.C", false);
                return;
            }
            else
            {
                // An enabled output reports AlarmEnabled as true however many bands are used, even
                // none.
                bson.SetElement($"{pathPrefix}.AlarmEnabled.C", true);
            }

            // The combined states use the same event ids as the capture mapping in
            // WriteToContainer. For any Number other than 1 or 2, AlarmEnabled is still written as
            // true but no combined entries are added.
            switch (Number)
            {
                case 1:
                    // The alert entry gets DS, EVT and IV. The danger entry gets the same three
                    // keys plus IDA set to true.
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.DS",  LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(769));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.IV", true);
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1025));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.IV", true);
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.IDA", true);
                    break;

                // Output 2's entries mirror output 1's, with the ids 770 and 1026.
                case 2:
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(770));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.AlertState.IV", true);
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1026));
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.IV", true);
                    bson.SetElement($"{pathPrefix}.EnergyInBandCombined.DangerState.IDA", true);

                    break;
            }
        }

        /// <summary>
        /// Writes one band's OPC alarm entries. Used bands link state and limit to their monitoring
        /// blocks. Unused bands, or a disabled output, get constant false states and 0 limits. The
        /// unit is written in both cases.
        /// </summary>
        protected virtual void WriteAlarmInformation(BsonDocument bson, string pathPrefix, Monitoring[] monitoringBlks, bool bandEnabled, int band)
        {
            // The prefix ends in a dot, so keys are appended directly. For example, band 4 gives
            // pathPrefix.EnergyInBand4.AlertState.DS.
            var prefix = $"{pathPrefix}.EnergyInBand{band}.";

            // Both conditions must hold. A used band on a disabled output still takes the constant
            // branch, because there are no monitors to link to.
            if (bandEnabled && monitoringBlks != null)
            {
                // band - 1 turns the 1-based band number into a 0-based alert index, so band 1
                // uses block 0 and band 8 uses block 7.
                var monitoringBlkAlertIdx = band - 1;
                // Example: band 3 uses alert block 2 and danger block 10. This must match the
                // AlertBandN/DangerBandN constants.
                var monitoringBlkDangerIdx = 8 + band - 1;

                // The danger index reaches 15 for band 8, so monitoringBlks needs at least 16
                // elements here. The array allocated in WriteToContainer has exactly that many.
                bson.SetElement($"{prefix}AlertState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[monitoringBlkAlertIdx].Index));
                bson.SetElement($"{prefix}AlertLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[monitoringBlkAlertIdx].Address, c => c._Threshold._UpperLimitValue));
                // The i18n manager turns the feeder's unit id into the OPC unit. Alert and danger
                // limits share that unit.
                bson.SetElement($"{prefix}AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
                bson.SetElement($"{prefix}DangerState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[monitoringBlkDangerIdx].Index));
                bson.SetElement($"{prefix}DangerLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[monitoringBlkDangerIdx].Address, c => c._Threshold._UpperLimitValue));
                bson.SetElement($"{prefix}DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
            }
            else
            {
                // The constant branch uses the same key names as the linked branch, with .C in
                // place of .DS, and writes 0 for the limits. The set of keys per band therefore
                // does not depend on the state.
                bson.SetElement($"{prefix}AlertState.C", false);
                bson.SetElement($"{prefix}AlertLimit.C", 0.0F);
                bson.SetElement($"{prefix}AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
                bson.SetElement($"{prefix}DangerState.C", false);
                bson.SetElement($"{prefix}DangerLimit.C", 0.0F);
                bson.SetElement($"{prefix}DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
            }
        }

        /// <summary>
        /// Restores settings from the container. Limits come from the stored monitoring thresholds
        /// and are then checked for structure. Limits of disabled outputs are reset to defaults.
        /// The change-tracking baseline is reset at the end in every case.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // The BasisInfo block fetched with the same (10, 1) that WriteToContainer uses for the
            // Enabled and LimSupprEnabled keys.
            var cfg = container.GetBlock<BasisInfo>(10, 1);

            // A missing Enabled key means disabled.
            FunctionEnabled = false;
            // PathExist guards the GetValue call, so a container without the key reads as disabled
            // instead of calling GetValue on a missing path.
            if (cfg.PathExist($"EIBL-DOut{Number}.Enabled"))
            {
                // Read as bool, the type that WriteToContainer writes under this key.
                FunctionEnabled = cfg.GetValue<bool>($"EIBL-DOut{Number}.Enabled");
            }

            // Defaults are applied before the enabled-and-available branch, so an enabled but
            // unavailable output keeps its current limit values.
            if (!FunctionEnabled)
            {
                // The defaults use the current BandMeasuringRangeMax, so they depend on the
                // feeder's range at read time.
                SetDefaultLimits();
            }

            // An enabled but unavailable output skips all block reading, so its limits and
            // suppression flag keep their in-memory values.
            if (FunctionEnabled && FunctionAvailable)
            {
                // Blocks are found by tag. The index constants assume they come back in the same
                // order they were allocated in WriteToContainer.
                var logicBlks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, x => x.Tag == tag);
                // GetAllocBlocks with the tag predicate returns only the blocks carrying this
                // output's tag. Outputs 1 and 2 have different tags, so their blocks are not
                // mixed.
                var orBlk = logicBlks[AlertOr];
                var orDangerBlk = logicBlks[DangerOr];
                var andBlk = logicBlks[ChannelAndSpeedOkAnd];
                // Indexing up to DangerBand8 needs at least 16 tagged monitors. With fewer,
                // indexing throws before any check runs.
                var monitoringBlks = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == tag);
                // Locals are read for all sixteen slots even if some bands are unused, mirroring
                // the write side.
                var moniBlkBand1 = monitoringBlks[AlertBand1];
                var moniBlkBand2 = monitoringBlks[AlertBand2];
                var moniBlkBand3 = monitoringBlks[AlertBand3];
                var moniBlkBand4 = monitoringBlks[AlertBand4];
                var moniBlkBand5 = monitoringBlks[AlertBand5];
                var moniBlkBand6 = monitoringBlks[AlertBand6];
                var moniBlkBand7 = monitoringBlks[AlertBand7];
                var moniBlkBand8= monitoringBlks[AlertBand8];
                var moniDangerBand1 = monitoringBlks[DangerBand1];
                var moniDangerBand2 = monitoringBlks[DangerBand2];
                var moniDangerBand3 = monitoringBlks[DangerBand3];
                var moniDangerBand4 = monitoringBlks[DangerBand4];
                var moniDangerBand5 = monitoringBlks[DangerBand5];
                var moniDangerBand6 = monitoringBlks[DangerBand6];
                var moniDangerBand7 = monitoringBlks[DangerBand7];
                var moniDangerBand8 = monitoringBlks[DangerBand8];

                // Read before the checks, because CheckMonitoring compares each block's
                // suppression flag with this value.
                LimitSuppressionEnabled = cfg.GetValue<bool>($"EIBL-DOut{Number}.LimSupprEnabled");

                // CheckAnd mirrors SetAnd with the same inputs. It verifies the gate before the
                // gate's output address is used as the expected status source.
                LogicBlockHelper.CheckAnd(andBlk, LogicBlockHelper.InversionEnum.None, feeder.IsBandByOrdersValidSource, feeder.MeasurementOkSource);

                // Computed the same way as in WriteToContainer, so CheckMonitoring compares
                // against the identical status source.
                var monitoringEnableSource = andBlk.Address.GetValueAddr(2);

                var monitoringSourcesAlertChannel = new List<BlockAddress>();
                var monitoringSourcesDangerChannel = new List<BlockAddress>();

                // Unused bands are neither loaded nor checked, so their limit properties keep
                // whatever value they had, and their stored blocks are not inspected.
                if (Band1Used)
                {
                    // Each limit is loaded from its block first and then checked against itself.
                    // So the threshold check always passes; the check verifies the other fields.
                    Band1AlertLimit = moniBlkBand1.Threshold.Upperlimitvalue;
                    Band1DangerLimit = moniDangerBand1.Threshold.Upperlimitvalue;

                    // CheckMonitoring throws ProfileConstandException at the first differing
                    // field. The exception leaves this method, so _changeDetector.SetOriginals
                    // below is not reached, and the limits assigned before the throw stay in
                    // place.
                    CheckMonitoring(moniBlkBand1, feeder.BandByOrders1Source, monitoringEnableSource, Band1AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand1, feeder.BandByOrders1Source, monitoringEnableSource, Band1DangerLimit, 0, LimitSuppressionEnabled);

                    // These rebuilt lists must match the inputs that CheckOr finds on the stored
                    // OR blocks, band by band in the same order.
                    monitoringSourcesAlertChannel.Add(moniBlkBand1.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand1.Address.GetValueAddr(1));
                }

                if (Band2Used)
                {
                    // Bands 2 to 8 repeat the same load-then-check sequence with their own blocks
                    // and feeder sources.
                    Band2AlertLimit = moniBlkBand2.Threshold.Upperlimitvalue;
                    Band2DangerLimit = moniDangerBand2.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand2, feeder.BandByOrders2Source, monitoringEnableSource, Band2AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand2, feeder.BandByOrders2Source, monitoringEnableSource, Band2DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand2.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand2.Address.GetValueAddr(1));
                }

                if (Band3Used)
                {
                    Band3AlertLimit = moniBlkBand3.Threshold.Upperlimitvalue;
                    Band3DangerLimit = moniDangerBand3.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand3, feeder.BandByOrders3Source, monitoringEnableSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand3, feeder.BandByOrders3Source, monitoringEnableSource, Band3DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand3.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand3.Address.GetValueAddr(1));
                }

                if (Band4Used)
                {
                    Band4AlertLimit = moniBlkBand4.Threshold.Upperlimitvalue;
                    Band4DangerLimit = moniDangerBand4.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand4, feeder.BandByOrders4Source, monitoringEnableSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand4, feeder.BandByOrders4Source, monitoringEnableSource, Band4DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand4.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand4.Address.GetValueAddr(1));
                }

                if (Band5Used)
                {
                    Band5AlertLimit = moniBlkBand5.Threshold.Upperlimitvalue;
                    Band5DangerLimit = moniDangerBand5.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand5, feeder.BandByOrders5Source, monitoringEnableSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand5, feeder.BandByOrders5Source, monitoringEnableSource, Band5DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand5.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand5.Address.GetValueAddr(1));
                }

                if (Band6Used)
                {
                    Band6AlertLimit = moniBlkBand6.Threshold.Upperlimitvalue;
                    Band6DangerLimit = moniDangerBand6.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand6, feeder.BandByOrders6Source, monitoringEnableSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand6, feeder.BandByOrders6Source, monitoringEnableSource, Band6DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand6.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand6.Address.GetValueAddr(1));
                }

                if (Band7Used)
                {
                    Band7AlertLimit = moniBlkBand7.Threshold.Upperlimitvalue;
                    Band7DangerLimit = moniDangerBand7.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand7, feeder.BandByOrders7Source, monitoringEnableSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand7, feeder.BandByOrders7Source, monitoringEnableSource, Band7DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand7.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand7.Address.GetValueAddr(1));
                }

                if (Band8Used)
                {
                    Band8AlertLimit = moniBlkBand8.Threshold.Upperlimitvalue;
                    Band8DangerLimit = moniDangerBand8.Threshold.Upperlimitvalue;

                    CheckMonitoring(moniBlkBand8, feeder.BandByOrders8Source, monitoringEnableSource, Band8AlertLimit, 0, LimitSuppressionEnabled);
                    CheckMonitoring(moniDangerBand8, feeder.BandByOrders8Source, monitoringEnableSource, Band8DangerLimit, 0, LimitSuppressionEnabled);

                    monitoringSourcesAlertChannel.Add(moniBlkBand8.Address.GetValueAddr(1));
                    monitoringSourcesDangerChannel.Add(moniDangerBand8.Address.GetValueAddr(1));
                }

                // CheckOr compares the stored alert OR with the rebuilt list. If the set of used
                // bands has changed since the write, the rebuilt list no longer equals the one
                // that was written.
                LogicBlockHelper.CheckOr(orBlk, LogicBlockHelper.InversionEnum.None, monitoringSourcesAlertChannel.ToArray());

                LogicBlockHelper.CheckOr(orDangerBlk, LogicBlockHelper.InversionEnum.None, monitoringSourcesDangerChannel.ToArray());

                // Restores the combined sources the same way WriteToContainer set them, from value
                // address 1 of each OR block.
                AlertSource = orBlk.Address.GetValueAddr(1);
                DangerSource = orDangerBlk.Address.GetValueAddr(1);
            }

            // Whatever was loaded becomes the new unchanged state, so HasChanges is cleared after
            // a read.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Every user-editable setting must be registered here, or edits to it will not raise
        /// HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            // The callback sets HasChanges from whatever flag the detector reports.
            _changeDetector = new ChangeDetector<EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel>(this)
            {
                SetHasChanges = (x) => HasChanges = x,
            };
            // Only user-set values are registered. Values derived from the feeder, such as
            // Band1Used, BandUnit and the range bounds, are not tracked.
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.Band1AlertLimit);
            _changeDetector.Add(x => x.Band2AlertLimit);
            _changeDetector.Add(x => x.Band3AlertLimit);
            _changeDetector.Add(x => x.Band4AlertLimit);
            _changeDetector.Add(x => x.Band5AlertLimit);
            _changeDetector.Add(x => x.Band6AlertLimit);
            _changeDetector.Add(x => x.Band7AlertLimit);
            _changeDetector.Add(x => x.Band8AlertLimit);
            _changeDetector.Add(x => x.Band1DangerLimit);
            _changeDetector.Add(x => x.Band2DangerLimit);
            _changeDetector.Add(x => x.Band3DangerLimit);
            _changeDetector.Add(x => x.Band4DangerLimit);
            _changeDetector.Add(x => x.Band5DangerLimit);
            _changeDetector.Add(x => x.Band6DangerLimit);
            _changeDetector.Add(x => x.Band7DangerLimit);
            _changeDetector.Add(x => x.Band8DangerLimit);
            // LimitSuppressionEnabled is tracked like the limits, so toggling it alone also sets
            // HasChanges.
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            // Called here with the freshly constructed values. ReadFromContainer calls
            // SetOriginals again after it has loaded.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Output 1 uses tag 145, output 2 uses tag 146. Distinct tags keep the two outputs' blocks
        /// separate in the same container.
        /// </summary>
        private void InitBlockAddresses()
        {
            // Number was passed to the base constructor before this method is called from the
            // constructor.
            switch (Number)
            {
                case 1:
                    // The value acts only as a marker. WriteToContainer sets it on each allocated
                    // block, and ReadFromContainer matches it by equality.
                    tag = 145;
                    break;
                case 2:
                    tag = 146;
                    break;
            }
        }

        /// <summary>
        /// Sets danger limits to 80% and alert limits to 60% of the band range maximum. For
        /// example, a max of 10 gives danger 8 and alert 6, which meets the danger &gt;= alert
        /// check. With no feeder the max is 0, so all limits become 0.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // The product is computed in double from BandMeasuringRangeMax and then cast to float.
            // For example, a max of 12.5 gives a danger limit of 10.0f.
            Band1DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band2DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band3DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band4DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band5DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band6DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band7DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);
            Band8DangerLimit = (float)(this.BandMeasuringRangeMax * 0.8);

            // Alert defaults are 0.6 of the max, which is at or below the danger default when the
            // max is zero or positive. With a negative max such as -10, alert -6 is above danger
            // -8, and the cross-check reports that band if it is used.
            Band1AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band2AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band3AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band4AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band5AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band6AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band7AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
            Band8AlertLimit = (float)(this.BandMeasuringRangeMax * 0.6);
        }

        /// <summary>
        /// Reads the analysis channel from the feeder on each access. It is passed as
        /// measureChannel to the limit-suppression metadata.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel => feeder.MeasureChannelAnalysisGap;

        /// <summary>
        /// Both ids come from analysis entries in LogEventDefs; active and inactive use separate
        /// events.
        /// </summary>
        public override ushort EventIdLimitSupressionActive => LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS.Id;

        public override ushort EventIdLimitSupressionInactive => LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS.Id;

        /// <summary>
        /// Returns the feeder's unit id unchanged, not the unit that WriteAlarmInformation obtains
        /// through the i18n manager.
        /// </summary>
        public string BandUnit => feeder == null ? string.Empty : feeder.EnergyInBandByOrdersUnitId;

        /// <summary>
        /// The attributes place the enable switch first, at order 1, in the BandByOrderLimits
        /// group. The override only adds the attributes, and get and set pass straight through to
        /// the base.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(1)]
        public override bool FunctionEnabled
        {
            get
            {
                return base.FunctionEnabled;
            }

            set
            {
                base.FunctionEnabled = value;
            }
        }

        /// <summary>
        /// Returned as a string because the Active attributes refer to it by name. The limit fields
        /// are active only while the output is enabled.
        /// </summary>
        public string LimitMonitoringActive()
        {
            // The result depends on FunctionEnabled alone; FunctionAvailable has no effect on it.
            if (!FunctionEnabled)
            {
                return "false";
            }

            return "true";
        }

        /// <summary>
        /// Order 2 places this right after the enable switch and before the first danger limit at
        /// order 10.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppressionBandByOrders")]
        [Group("BandByOrderLimits")]
        [Order(2)]
        [Active("!" + nameof(LimitMonitoringActive))]
        public override bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                // The field is assigned and the change raised on every set, even when the value is
                // the same.
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }

        /// <summary>
        /// Falls back to 0 without a feeder. The range validators on every limit use this value.
        /// </summary>
        public double BandMeasuringRangeMin => feeder != null
            ? feeder.BandMeasuringRangeMin
            : 0;

        /// <summary>
        /// Read on each access rather than cached, so the validators and SetDefaultLimits use the
        /// feeder's current maximum.
        /// </summary>
        public double BandMeasuringRangeMax => feeder != null
            ? feeder.BandMeasuringRangeMax
            : 0;

        /// <summary>
        /// Each band's Used flag controls both visibility and whether its blocks are configured. A
        /// missing feeder counts as unused.
        /// </summary>
        public bool Band1Used => feeder?.BandByOrdersBand1Used ?? false;

        /// <summary>
        /// Bands 2 to 8 use the same null-conditional pattern, each reading its own feeder flag.
        /// </summary>
        public bool Band2Used => feeder?.BandByOrdersBand2Used ?? false;

        public bool Band3Used => feeder?.BandByOrdersBand3Used ?? false;

        public bool Band4Used => feeder?.BandByOrdersBand4Used ?? false;

        public bool Band5Used => feeder?.BandByOrdersBand5Used ?? false;

        public bool Band6Used => feeder?.BandByOrdersBand6Used ?? false;

        public bool Band7Used => feeder?.BandByOrdersBand7Used ?? false;

        public bool Band8Used => feeder?.BandByOrdersBand8Used ?? false;

        /// <summary>
        /// Band n's alert limit has order 20n and its danger limit 20n - 10, so the fields run in
        /// band order from 10 up to 160.
        /// </summary>
        [DisplayName("lblBand1AlertLimit")]
        [Group("BandByOrderLimits")]
        [Order(20)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band1Used))]
        public float Band1AlertLimit
        {
            get
            {
                return _band1AlertLimit;
            }

            // The setter neither clamps nor validates. Limits are range-checked through the
            // RangeValidator attribute and compared by the danger-versus-alert cross-checks.
            set
            {
                _band1AlertLimit = value;
                // Only this property's name is raised. The matching danger limit is not
                // re-notified when the alert value changes.
                this.RaisePropertyChanged(nameof(Band1AlertLimit));
            }
        }

        /// <summary>
        /// Display order puts each band's danger limit just before its alert limit, for example 10
        /// then 20 for band 1.
        /// </summary>
        [DisplayName("lblBand1DangerLimit")]
        [Group("BandByOrderLimits")]
        [Order(10)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band1Used))]
        public float Band1DangerLimit
        {
            get
            {
                return _band1DangerLimit;
            }

            set
            {
                _band1DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band1DangerLimit));
            }
        }

        /// <summary>
        /// OrderAttribute(40) is the full form of the Order attribute name used on band 1's
        /// properties.
        /// </summary>
        [DisplayName("lblBand2AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(40)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band2Used))]
        public float Band2AlertLimit
        {
            get
            {
                return _band2AlertLimit;
            }

            set
            {
                _band2AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band2AlertLimit));
            }
        }

        /// <summary>
        /// Band 2's danger limit at order 30 sits between band 1's alert limit at 20 and band 2's
        /// alert limit at 40.
        /// </summary>
        [DisplayName("lblBand2DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(30)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band2Used))]
        public float Band2DangerLimit
        {
            get
            {
                return _band2DangerLimit;
            }

            set
            {
                _band2DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band2DangerLimit));
            }
        }

        [DisplayName("lblBand3AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(60)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band3Used))]
        public float Band3AlertLimit
        {
            get
            {
                return _band3AlertLimit;
            }

            set
            {
                _band3AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band3AlertLimit));
            }
        }

        [DisplayName("lblBand3DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(50)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band3Used))]
        public float Band3DangerLimit
        {
            get
            {
                return _band3DangerLimit;
            }

            set
            {
                _band3DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band3DangerLimit));
            }
        }

        [DisplayName("lblBand4AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(80)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band4Used))]
        public float Band4AlertLimit
        {
            get
            {
                return _band4AlertLimit;
            }

            set
            {
                _band4AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band4AlertLimit));
            }
        }

        [DisplayName("lblBand4DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(70)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band4Used))]
        public float Band4DangerLimit
        {
            get
            {
                return _band4DangerLimit;
            }

            set
            {
                _band4DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band4DangerLimit));
            }
        }

        /// <summary>
        /// Band 5's pair, at orders 90 and 100, uses the same attribute set. From band to band only
        /// the labels, the order and the Used flag change.
        /// </summary>
        [DisplayName("lblBand5AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(100)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band5Used))]
        public float Band5AlertLimit
        {
            get
            {
                return _band5AlertLimit;
            }

            set
            {
                _band5AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band5AlertLimit));
            }
        }

        [DisplayName("lblBand5DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(90)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band5Used))]
        public float Band5DangerLimit
        {
            get
            {
                return _band5DangerLimit;
            }

            set
            {
                _band5DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band5DangerLimit));
            }
        }

        [DisplayName("lblBand6AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(120)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band6Used))]
        public float Band6AlertLimit
        {
            get
            {
                return _band6AlertLimit;
            }

            set
            {
                _band6AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band6AlertLimit));
            }
        }

        [DisplayName("lblBand6DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(110)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band6Used))]
        public float Band6DangerLimit
        {
            get
            {
                return _band6DangerLimit;
            }

            set
            {
                _band6DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band6DangerLimit));
            }
        }

        [DisplayName("lblBand7AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(140)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band7Used))]
        public float Band7AlertLimit
        {
            get
            {
                return _band7AlertLimit;
            }

            set
            {
                _band7AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band7AlertLimit));
            }
        }

        [DisplayName("lblBand7DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(130)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band7Used))]
        public float Band7DangerLimit
        {
            get
            {
                return _band7DangerLimit;
            }

            set
            {
                _band7DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band7DangerLimit));
            }
        }

        /// <summary>
        /// The last pair, at orders 150 and 160, closes the group. Each band's pair is matched by
        /// its own monitor indices, Used flag and cross-check wrapper.
        /// </summary>
        [DisplayName("lblBand8AlertLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(160)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band8Used))]
        public float Band8AlertLimit
        {
            get
            {
                return _band8AlertLimit;
            }

            set
            {
                _band8AlertLimit = value;
                this.RaisePropertyChanged(nameof(Band8AlertLimit));
            }
        }

        [DisplayName("lblBand8DangerLimit")]
        [Group("BandByOrderLimits")]
        [OrderAttribute(150)]
        [RangeValidator(Min = "!" + nameof(BandMeasuringRangeMin), Max = "!" + nameof(BandMeasuringRangeMax))]
        [Unit("!BandUnit", "false")]
        [Active("!LimitMonitoringActive")]
        [Visible("!" + nameof(Band8Used))]
        public float Band8DangerLimit
        {
            get
            {
                return _band8DangerLimit;
            }

            set
            {
                _band8DangerLimit = value;
                this.RaisePropertyChanged(nameof(Band8DangerLimit));
            }
        }

        /// <summary>
        /// Cross-check shared by all bands: danger must be greater than or equal to alert. Unused
        /// bands are skipped. Equal values pass; for example, alert 6 with danger 5 fails and marks
        /// both properties.
        /// </summary>
        public CheckResult CheckDangerGreaterAlertXLimits(bool isUsed, Expression<Func<float>> alertPropertySource, Expression<Func<float>> dangerPropertySource)
        {
            // An unused band returns null, which counts as a passed check, even if its limits
            // break the rule.
            if (!isUsed) return null;
            // Compiling the expressions gives delegates that read the current property values. The
            // same expressions are used below to find each property and its display name.
            var getAlert = alertPropertySource.Compile();
            var getDanger = dangerPropertySource.Compile();
            // Returning null means no error. A CheckResult is built only when danger is below
            // alert.
            if (getDanger() >= getAlert()) return null;
            // Both properties are added to the result, alert first, so both fields are marked.
            var result = new CheckResult();
            // PropertyHelper resolves each lambda to its property, so the lambdas passed in are
            // plain property reads such as () => Band1AlertLimit.
            var alertPropertyInfo = PropertyHelper.GetProperty(alertPropertySource);
            var dangerPropertyInfo = PropertyHelper.GetProperty(dangerPropertySource);
            result.PropertyInfos.Add(alertPropertyInfo);
            result.PropertyInfos.Add(dangerPropertyInfo);
            // Both display names are resolved from the same lambdas in the DixonProfileModule
            // context.
            string alertDispName = PropertyHelper.GetDisplayName(alertPropertySource, "DixonProfileModule");
            string dangerDispName = PropertyHelper.GetDisplayName(dangerPropertySource, "DixonProfileModule");
            // The localized format string receives the danger name as argument 0 and the alert
            // name as argument 1.
            result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "DixonProfileModule"), dangerDispName, alertDispName);
            return result;
        }

        /// <summary>
        /// Each per-band wrapper carries the CrossCheckMethod attribute. All eight delegate to
        /// CheckDangerGreaterAlertXLimits with their own Used flag and limit pair.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert1Limits()
        {
            // Band1Used is read at call time, so a band that becomes unused stops producing errors
            // at the next check.
            return CheckDangerGreaterAlertXLimits(Band1Used, () => Band1AlertLimit, () => Band1DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert2Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band2Used, () => Band2AlertLimit, () => Band2DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert3Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band3Used, () => Band3AlertLimit, () => Band3DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert4Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band4Used, () => Band4AlertLimit, () => Band4DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert5Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band5Used, () => Band5AlertLimit, () => Band5DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert6Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band6Used, () => Band6AlertLimit, () => Band6DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert7Limits()
        {
            return CheckDangerGreaterAlertXLimits(Band7Used, () => Band7AlertLimit, () => Band7DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert8Limits()
        {
            // Band 8 completes the set of wrappers, one for each of the eight limit pairs.
            return CheckDangerGreaterAlertXLimits(Band8Used, () => Band8AlertLimit, () => Band8DangerLimit);
        }

        /// <summary>
        /// The per-output enable setting comes from the settings flag for this digital output.
        /// </summary>
        protected override bool IsFunctionEnabled(IEnergyInBandByOrdersLimitsSettings config) => config.EnableEnergyInBandByOrdersLimitsDigitalOutput;
    }
}
