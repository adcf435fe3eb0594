/*
 * Edits, stores and reloads the band-limit function of one digital output: eight bands, each with
 * an alert and a danger upper limit, plus one limit-suppression flag. WriteToContainer turns the
 * edited values into sixteen Monitoring blocks and two OR logic blocks, all stamped with this
 * output's tag, and then publishes widget and analysis metadata that points at them.
 * ReadFromContainer finds the blocks by the same tag, copies the limits back, verifies every other
 * field and then resets the change-detector baseline. The feeder's BandAnalysisActiv flag decides
 * availability, and its range changes are forwarded so that validators re-run.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Prism.Regions;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using System.Reflection;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using WendyProfileModule;
using WendyProfileModule.Common;
using Prism.Mvvm;
using GenericUIModule.WidgetDescription;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// The module name here is the same one that the constructor and CheckDangerGreaterAlertLimits
    /// pass to PropertyHelper.GetLocalizedString.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class BandLimitsDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IBandAnalysis>
    {
        /// <summary>
        /// SystemStatus block read for the monitor and logic status values shown in the metadata.
        /// </summary>
        private BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// The tag is zero until InitBlockAddresses sets it from Number. WriteToContainer stamps it
        /// on every allocated logic and monitoring block, and ReadFromContainer selects blocks by
        /// comparing against it. The value must therefore be the same on both sides and distinct
        /// for each output, or one output would pick up another's blocks.
        /// </summary>
        private ushort tag;

        /// <summary>
        /// The AlertBandN and DangerBandN constants index the sixteen monitoring blocks: alert
        /// limits occupy 0..7 and danger limits 8..15.
        /// </summary>
        private const int AlertOr = 0;
        private const int DangerOr = 1;
        private const int AlertBand1 = 0;
        private const int AlertBand2 = 1;
        private const int AlertBand3 = 2;
        private const int AlertBand4 = 3;
        private const int AlertBand5 = 4;
        private const int AlertBand6 = 5;
        private const int AlertBand7 = 6;
        private const int AlertBand8 = 7;
        private const int DangerBand1 = 8;
        private const int DangerBand2 = 9;
        private const int DangerBand3 = 10;
        private const int DangerBand4 = 11;
        private const int DangerBand5 = 12;
        private const int DangerBand6 = 13;
        private const int DangerBand7 = 14;
        private const int DangerBand8 = 15;

        /// <summary>
        /// InitChangeDetector creates it in the constructor, and the end of ReadFromContainer
        /// re-baselines it. It compares the registered properties with that baseline and reports
        /// the result through SetHasChanges.
        /// </summary>
        private ChangeDetector<BandLimitsDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// The anchors restrict the pattern to exactly "BandLimits", the group name carried by the
        /// Group attributes on this class's editable properties.
        /// </summary>
        public override string Group { get { return "^BandLimits$"; } }

        /// <summary>
        /// When band analysis is switched off on the feeder, this function is unavailable.
        /// WriteToContainer then writes nothing for it, and ReadFromContainer reads no blocks.
        /// </summary>
        protected override bool IsFunctionAvailable(IBandAnalysis feeder)
        {
            return feeder.BandAnalysisActiv;
        }

        /// <summary>
        /// The availability flag is refreshed only when BandAnalysisActiv changes. The handler
        /// stays attached for the lifetime of the feeder.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IBandAnalysis feeder)
        {
            // The assignment needs no cast because IBandAnalysis is an INotifyPropertyChanged. The
            // null check covers a null feeder argument, in which case no handler is attached and
            // availability changes are never raised.
            INotifyPropertyChanged npc = feeder;
            if (npc != null) 
            { 
                // The handler is an anonymous lambda with no stored reference, so it cannot be
                // unsubscribed. Each call of this method adds one more handler to the same feeder.
                npc.PropertyChanged += (s, e) =>
                {
                    // Only this one name is watched here. Range changes on the same feeder are
                    // handled by feeder_PropertyChanged instead.
                    if (e.PropertyName == "BandAnalysisActiv")
                    {
                        RaiseIsFunctionAvailableChanged();
                    }
                };
            }
        }

        /// <summary>
        /// Suppression starts on until a container is read.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        /// <summary>
        /// Call order matters. InitBlockAddresses must set tag before any container access.
        /// InitChangeDetector takes its baseline from the initial field values, with every limit at
        /// 0 and suppression on, so nothing counts as changed before the first read.
        /// </summary>
        public BandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, int number)
            : base(feeder, number)
        {
            DisplayName = PropertyHelper.GetLocalizedString("lblBandLimits", "CommonProfileModule");
            InitBlockAddresses();
            InitChangeDetector();

            // Without a feeder there is no subscription, and the range properties read 0.
            if (this.feeder != null)
            {
                // The subscription goes through this.feeder, the field kept by the base class, not
                // through the IMeasurement parameter. It is never removed.
                this.feeder.PropertyChanged += feeder_PropertyChanged;
            }
        }

        /// <summary>
        /// Forwards range changes so the range validators and bindings that refer to these
        /// properties by name re-evaluate.
        /// </summary>
        private void feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two range names are forwarded. Other feeder properties, such as BandUnitId,
            // are not re-raised here, so a BandUnit binding is not refreshed by this handler.
            if (e.PropertyName == "BandMeasuringRangeMax")
            {
                RaisePropertyChanged("BandMeasuringRangeMax");
            }
            if (e.PropertyName == "BandMeasuringRangeMin")
            {
                RaisePropertyChanged("BandMeasuringRangeMin");
            }
        }


        /// <summary>
        /// Every edited property must be registered here, or editing it will not set HasChanges.
        /// SetOriginals takes the current values as the baseline.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<BandLimitsDigitalOutputSubpartViewModel>(this);
            // The detector reports its result through this callback, which writes it straight into
            // the base class's HasChanges.
            _changeDetector.SetHasChanges = x => this.HasChanges = x;
            // Eighteen properties are tracked: FunctionEnabled, the eight alert and eight danger
            // limits, and LimitSuppressionEnabled. The getter-only range and unit properties are
            // not registered because they cannot be edited.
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
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.SetOriginals();
        }

        private void InitBlockAddresses()
        {
            // Only outputs 1 and 2 get a tag. Any other Number leaves tag at 0, and blocks are
            // then allocated and looked up with that tag.
            switch (Number)
            {
                case 1:
                    // The two tags differ, so outputs 1 and 2 can allocate blocks of the same
                    // types side by side and still tell their blocks apart when reading.
                    tag = 33;
                    break;
                case 2:
                    tag = 34;
                    break;
                default:
                    break;
            }
        }

        #region private/protected functions

        /// <summary>
        /// Configures upper-limit-only monitoring. The lower limit is Single.MinValue, so the lower
        /// side can never trip. Latching is off and its reset address is zero. CheckMonitoring
        /// expects exactly these constants, so a change here must be made there too.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = Single.MinValue;
            blk.Threshold.Processvaluemax = Int32.MaxValue;
            // threshold is the band's current edited limit. The block therefore stores whatever
            // the property held when WriteToContainer ran, including a value the range validator
            // flagged.
            blk.Threshold.Upperlimitvalue = threshold;
            // Every caller in this class passes 0f, so the upper hysteresis of these monitors is
            // always zero.
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            // dataSource is the band's own value output taken from the feeder. statusSource is the
            // feeder's measurement-not-OK output, which is identical for all sixteen blocks.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);
            // The flag is stored per block, but WriteToContainer passes the same
            // LimitSuppressionEnabled value to all sixteen calls.
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Verifies a block read back from the container against the layout SetMonitoring writes.
        /// It throws ProfileConstandException with the name of the first field that differs. If
        /// ProfileHelper.checkInactive() is true, all checks are skipped.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // With checks off, a container whose blocks differ from this layout loads without an
            // error. Only the upper limits and the suppression flag taken from it are then used.
            if (ProfileHelper.checkInactive()) return;
            if (blk.Threshold.Lowerhysteresisvalue != 0)
            {
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");
            }
            if (blk.Threshold.Lowerlimitvalue != Single.MinValue)
            {
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");
            }
            if (blk.Threshold.Processvaluemax != Int32.MaxValue)
            {
                throw new ProfileConstandException("Threshold.Processvaluemax");
            }

            // Callers pass the threshold and suppression values they have just read from this same
            // block. For the threshold this comparison therefore matches by construction. For
            // suppression it only rejects blocks whose flag differs from alert block 1.
            if (blk.Threshold.Upperlimitvalue != threshold)
            {
                throw new ProfileConstandException("Threshold.Upperlimitvalue");
            }
            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
            {
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");
            }
            // Sources are compared with the addresses the caller takes from the feeder now. A
            // block written while the feeder reported a different source address therefore fails
            // here.
            if (blk.Datasource != dataSource)
            {
                throw new ProfileConstandException("Monitoring.Datasource");
            }
            if (blk.Statussource != statusSource)
            {
                throw new ProfileConstandException("Monitoring.Statussource");
            }
            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
            {
                throw new ProfileConstandException("Monitoring.Resetlatchfct");
            }
            if (blk.Enablelatching != false)
            {
                throw new ProfileConstandException("Monitoring.Enablelatching");
            }
            if (blk.Enablelimitsuppr != enableLimitSuppression)
            {
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            }
        }
        #endregion

        public override void WriteToContainer(AtgContainer container)
        {
            // BasisInfo block (10, 1) holds one Enabled flag per output under a key built from
            // Number. For output 2 the key is "BL-DOut2.Enabled", and ReadFromContainer uses the
            // same key.
            BasisInfo bi = container.GetBlock<BasisInfo>(10, 1);
            // The Enabled flag is written only on this path. A disabled or unavailable output
            // writes no flag at all, and ReadFromContainer then treats it as disabled.
            if (FunctionAvailable && FunctionEnabled)
            {
                bi.SetValue("BL-DOut" + Number.ToString() + ".Enabled", true);

                // The block order is fixed: element 0 is the alert OR and element 1 is the danger
                // OR. ReadFromContainer assumes the same order when it fetches blocks by tag.
                var blls = ProfileHelper.AllocBlocks<LogicBlock>(container, DangerBand6, 2, x => { x.Tag = tag; });
                // Two logic blocks are requested, so blls holds exactly the two ORs. The first
                // argument, DangerBand6, evaluates to 13 and is used here as a plain number. It is
                // the same 13 that GetAllocBlocks receives in ReadFromContainer.
                var alertOr = blls[0];
                var dangerOr = blls[1];
                // Sixteen monitoring blocks share this output's tag. Indices 0..7 are the alert
                // limits for bands 1..8 and indices 8..15 are the danger limits, matching the
                // AlertBandN/DangerBandN constants. ReadFromContainer and the metadata code rely
                // on this layout.
                var blms = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 16, x =>
                {
                    // Stamping the tag in the allocation callback lets ReadFromContainer pick
                    // these sixteen blocks out from other blocks of the same type.
                    x.Tag = tag;
                });

                // The 6 passed to AllocBlocks is the same value that ReadFromContainer gives
                // GetAllocBlocks for the monitoring blocks.
                Monitoring blmAlert1 = blms[0];
                Monitoring blmAlert2 = blms[1];
                Monitoring blmAlert3 = blms[2];
                Monitoring blmAlert4 = blms[3];
                Monitoring blmAlert5 = blms[4];
                Monitoring blmAlert6 = blms[5];
                Monitoring blmAlert7 = blms[6];
                Monitoring blmAlert8 = blms[7];
                Monitoring blmDanger1 = blms[8];
                Monitoring blmDanger2 = blms[9];
                // From band 3 onward the DangerBandN constants replace literals. They equal 10 to
                // 15, so both styles address the same slots of the sixteen-block layout.
                Monitoring blmDanger3 = blms[DangerBand3];
                Monitoring blmDanger4 = blms[DangerBand4];
                Monitoring blmDanger5 = blms[DangerBand5];
                Monitoring blmDanger6 = blms[DangerBand6];
                Monitoring blmDanger7 = blms[DangerBand7];
                Monitoring blmDanger8 = blms[DangerBand8];
                // All sixteen blocks watch the same MeasurementNotOkSource status and get the same
                // suppression flag. ReadFromContainer reads that flag back from alert block 1
                // only, so every block must carry the same value.
                SetMonitoring(blmAlert1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmAlert8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0f, LimitSuppressionEnabled);
                // Danger block N watches the same BandNSource as alert block N, and the two differ
                // only in the threshold. For example, band 1 with alert 6 and danger 8 gets two
                // monitors on one signal.
                SetMonitoring(blmDanger1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(blmDanger8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0f, LimitSuppressionEnabled);


                // The alert output is active while any of the eight alert monitors is active. The
                // input order here must match the order checked in ReadFromContainer.
                LogicBlockHelper.SetOr(alertOr, LogicBlockHelper.InversionEnum.None, new BlockAddress[]{
                    blmAlert1.Address.GetValueAddr(1),blmAlert2.Address.GetValueAddr(1),blmAlert3.Address.GetValueAddr(1),blmAlert4.Address.GetValueAddr(1),blmAlert5.Address.GetValueAddr(1),blmAlert6.Address.GetValueAddr(1),blmAlert7.Address.GetValueAddr(1),blmAlert8.Address.GetValueAddr(1)});
                LogicBlockHelper.SetOr(dangerOr, LogicBlockHelper.InversionEnum.None, new BlockAddress[]{
                    blmDanger1.Address.GetValueAddr(1),blmDanger2.Address.GetValueAddr(1),blmDanger3.Address.GetValueAddr(1),blmDanger4.Address.GetValueAddr(1),blmDanger5.Address.GetValueAddr(1),blmDanger6.Address.GetValueAddr(1),blmDanger7.Address.GetValueAddr(1),blmDanger8.Address.GetValueAddr(1)});

                // The OR outputs become the digital output's sources. They are assigned only on
                // this enabled path, so a disabled or unavailable output leaves them as they were.
                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);

                // Metadata is written last because its data sources point at the addresses and
                // Index values of the blocks allocated above.
                WriteMetaDataToContainer(container, blms, alertOr, dangerOr);
            }
            else 
            {
                // When the function is available but disabled, only display metadata is written,
                // with no blocks and with priority 2. When the function is unavailable, nothing at
                // all is written for it.
                if (FunctionAvailable)
                {
                    WriteMetaDataToContainer(container, null, null, null, 2);
                }
            }
        }

        /// <summary>
        /// Writes the widget and analysis metadata for this output. A null monitoringBlks means no
        /// blocks exist, so constant placeholders are written instead of live data sources. alertOr
        /// and dangerOr are used only when blocks are given. The default priority of 1 applies to
        /// the enabled case.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer container, Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr, int priority = 1)
        {
            BsonDocument metadata = ProfileHelper.GetStatusMetaData(container);
            // Widget entries are keyed under the feeder's GUI path. The analysis entries at the
            // end switch to the feeder's data path, so the same limits appear under both paths.
            string path = feeder.MetaDataGuiPath + ".Widgets.BandLimits";
            // st supplies _STATUS_MON_IS_NOK, the value that every monitor alarm-state source
            // below is compared with. The combined OR states later use 32768 instead.
            MonitorStateConst st = new MonitorStateConst();
            UIMetaDataBandsWidgetPaths.SetUiWidget(metadata, path, priority, GuiWidgetOrder.ANALYSIS_BAND_LIMITS, "lblBands");

            // Range and unit are stored as constants (.C) copied from the feeder at write time,
            // not as live sources. A later change on the feeder therefore reaches this metadata
            // only with the next write.
            metadata.SetElement(path + ".MeasRangeMax.C", feeder.BandMeasuringRangeMax);
            metadata.SetElement(path + ".MeasRangeMin.C", feeder.BandMeasuringRangeMin);
            metadata.SetElement(path + ".Unit.C", feeder.BandUnitId);
            // Validity is linked live (.DS) to the feeder's measurement-not-OK data source, with
            // the .I entry fixed to true.
            metadata.SetElement(path + ".IsBandResultValid.DS", feeder.MeasurementNotOkBlockDataSource);
            metadata.SetElement(path + ".IsBandResultValid.I", true);

            // Each band from 1 to 8 repeats one pattern. It writes a live value source and
            // constant frequency range limits, then either live alarm-state and threshold links or
            // two constant false states.
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("1") + ".DS", feeder.Band1BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("1") + ".C", feeder.Band1RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("1") + ".C", feeder.Band1RangeMax);
            if (monitoringBlks != null)
            {
                // Monitor status lives in the SystemStatus block's _MonitoringStatus array, which
                // uses zero-based positions, while Index is one-based. For example, a block with
                // Index 3 reads element 2.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand1].Index-1],(ushort)2,st._STATUS_MON_IS_NOK));
                // The threshold is read live from the monitor's upper limit, the same field that
                // SetMonitoring fills from Band1AlertLimit. The widget therefore shows the limit
                // stored in the block, not the edited property.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand1].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand1].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand1].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                // Without blocks, both alarm states are the constant false, and no threshold entry
                // is written for the band.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".C", false);
            }

            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("2") + ".DS", feeder.Band2BlockDataSource);
            // Only band 2 also gets a .DP entry, set to 0.
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("2") + ".DP", 0);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("2") + ".C", feeder.Band2RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("2") + ".C", feeder.Band2RangeMax);
            if (monitoringBlks != null)
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand2].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand2].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand2].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand2].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".C", false);
            }

            
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("3") + ".DS", feeder.Band3BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("3") + ".C", feeder.Band3RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("3") + ".C", feeder.Band3RangeMax);
            if (monitoringBlks != null)
            {
                // The wiring matches band 1, with AlertBand3 = 2 and DangerBand3 = 10 selecting
                // the monitors.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand3].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand3].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand3].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand3].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".C", false);
            }

            
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("4") + ".DS", feeder.Band4BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("4") + ".C", feeder.Band4RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("4") + ".C", feeder.Band4RangeMax);
            if (monitoringBlks != null)
            {
                // Band 4 selects monitors 3 and 11 through AlertBand4 and DangerBand4.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand4].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand4].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand4].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand4].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".C", false);
            }

            
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("5") + ".DS", feeder.Band5BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("5") + ".C", feeder.Band5RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("5") + ".C", feeder.Band5RangeMax);
            if (monitoringBlks != null)
            {
                // Band 5 selects monitors 4 and 12.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand5].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand5].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand5].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand5].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".C", false);
            }


            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("6") + ".DS", feeder.Band6BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("6") + ".C", feeder.Band6RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("6") + ".C", feeder.Band6RangeMax);
            if (monitoringBlks != null)
            {
                // Band 6 selects monitors 5 and 13.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand6].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand6].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand6].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand6].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".C", false);
            }


            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("7") + ".DS", feeder.Band7BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("7") + ".C", feeder.Band7RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("7") + ".C", feeder.Band7RangeMax);
            if (monitoringBlks != null)
            {
                // Band 7 selects monitors 6 and 14.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand7].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand7].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand7].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand7].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".C", false);
            }

            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("8") + ".DS", feeder.Band8BlockDataSource);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("8") + ".C", feeder.Band8RangeMin);
            metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("8") + ".C", feeder.Band8RangeMax);
            if (monitoringBlks != null)
            {
                // Band 8 selects the last alert monitor, 7, and the last danger monitor, 15.
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[AlertBand8].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand8].Address, blk => blk._Threshold._UpperLimitValue));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[DangerBand8].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand8].Address, blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".C", false);
                metadata.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".C", false);
            }
            
            // Limit suppression metadata is written only for an enabled output with suppression
            // on. It is keyed on the first monitoring block, which is alert band 1.
            if (monitoringBlks != null && LimitSuppressionEnabled)
            {
                LimitHelper.SetMetaDataLimitSuppressionAnalysis(metadata, feeder.MetaDataGuiPath, monitoringBlks[0], feeder.MeasureChannel, Number);
            }

            // From here a second, loop-driven copy of the per-band links is written under the data
            // path, separate from the widget entries above.
            path = feeder.MetaDataDataPath + ".Analysis";
            // The i18n manager is resolved from the service locator on every call. It is used only
            // to turn BandUnitId into the unit entries of the limits.
            CommonUIInterfaces.I18n.Ii18nManager i18n = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            if (monitoringBlks != null)
            {
                // AlarmEnabled is true only on this path, that is, only when blocks exist for an
                // enabled and available output.
                metadata.SetElement(path + ".AlarmEnabled.C", true);
                // The loop index is copied into locals because the lambdas capture variables. In
                // C# a for loop shares one variable across iterations, so capturing i directly
                // would make every lambda see its final value.
                for (int i = 0; i < 8; i++)
                {
                    int alertBandIndex = i;
                    // Danger blocks start at offset 8, following the allocation layout.
                    int dangerBandIndex = 8 + i;
                    // The key is one-based: i = 0 gives ".Band1." and i = 7 gives ".Band8.".
                    string p = path + ".Band" + (i + 1) + ".";
                    // For band 3 (i = 2), the alert state reads _MonitoringStatus at position
                    // monitoringBlks[2].Index − 1, and the danger links use block 10.
                    metadata.SetElement(p + "AlertState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[alertBandIndex].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                    metadata.SetElement(p + "AlertLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[alertBandIndex].Address, blk => blk._Threshold._UpperLimitValue));
                    // The alert and danger limits of every band carry the same unit, the feeder's
                    // band unit.
                    metadata.SetElement(p + "AlertLimit.U", i18n.GetUnitId(feeder.BandUnitId));
                    metadata.SetElement(p + "DangerState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitoringBlks[dangerBandIndex].Index-1], (ushort)2, st._STATUS_MON_IS_NOK));
                    metadata.SetElement(p + "DangerLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[dangerBandIndex].Address, blk => blk._Threshold._UpperLimitValue));
                    metadata.SetElement(p + "DangerLimit.U", i18n.GetUnitId(feeder.BandUnitId));
                }
                // Each output number gets its own event IDs for the combined alert and danger
                // states. For a Number other than 1 or 2, no combined state is written.
                switch (Number)
                {
                    case 1:
                        // Combined state comes from _LogicStatus at the OR block's one-based Index
                        // minus one, the same scheme used for the monitors.
                        metadata.SetElement(path + ".BandCombined.AlertState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._LogicStatus[alertOr.Index-1], (ushort)2, 32768));
                        // Output 1 uses event ID 0x701 for the combined alert state and 0x801 for
                        // the combined danger state. Output 2 below uses 0x702 and 0x802.
                        metadata.SetElement(path + ".BandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(0x701));
                        metadata.SetElement(path + ".BandCombined.AlertState.IV", true);
                        // The logic status is compared with 32768, not with st._STATUS_MON_IS_NOK
                        // as the monitor states are.
                        metadata.SetElement(path + ".BandCombined.DangerState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._LogicStatus[dangerOr.Index-1], (ushort)2, 32768));
                        metadata.SetElement(path + ".BandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(0x801));
                        metadata.SetElement(path + ".BandCombined.DangerState.IV", true);
                        // Only the danger state gets an IDA entry. The alert state has EVT and IV
                        // but no IDA.
                        metadata.SetElement(path + ".BandCombined.DangerState.IDA", true);
                        break;
                    case 2:
                        // This case matches case 1 except for the event IDs. It reads the
                        // _LogicStatus positions of this output's own OR blocks.
                        metadata.SetElement(path + ".BandCombined.AlertState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._LogicStatus[alertOr.Index-1], (ushort)2, 32768));
                        metadata.SetElement(path + ".BandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(0x702));
                        metadata.SetElement(path + ".BandCombined.AlertState.IV", true);
                        metadata.SetElement(path + ".BandCombined.DangerState.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, blk => blk._LogicStatus[dangerOr.Index-1], (ushort)2, 32768));
                        metadata.SetElement(path + ".BandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(0x802));
                        metadata.SetElement(path + ".BandCombined.DangerState.IV", true);
                        metadata.SetElement(path + ".BandCombined.DangerState.IDA", true);
                        break;
                }
            }
            else
            {
                // Without blocks, every band still gets its full set of keys, with false states, 0
                // limits and the band unit. The analysis section therefore has the same keys in
                // both cases.
                metadata.SetElement(path + ".AlarmEnabled.C", false);
                for (int i = 0; i < 8; i++)
                {
                    string p = path + ".Band" + (i + 1) + ".";
                    metadata.SetElement(p + "AlertState.C", false);
                    metadata.SetElement(p + "AlertLimit.C", 0f);
                    metadata.SetElement(p + "AlertLimit.U", i18n.GetUnitId(feeder.BandUnitId));
                    metadata.SetElement(p + "DangerState.C", false);
                    metadata.SetElement(p + "DangerLimit.C", 0f);
                    metadata.SetElement(p + "DangerLimit.U", i18n.GetUnitId(feeder.BandUnitId));
                }
            }
            // The metadata is written back at the end; until then all SetElement calls only modify
            // the copy fetched at the start.
            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// A missing Enabled entry counts as disabled. Disabled outputs get default limits instead
        /// of reading blocks.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // This uses the same BasisInfo block and key scheme as WriteToContainer, for example
            // "BL-DOut1.Enabled" for output 1.
            BasisInfo bi = container.GetBlock<BasisInfo>(10, 1);
            // The flag is cleared first, so a missing key leaves the output disabled instead of
            // keeping the value from an earlier read.
            FunctionEnabled = false;
            if (bi.PathExist("BL-DOut" + Number.ToString() + ".Enabled"))
            {
                // GetValue is called only after PathExist has confirmed the key.
                FunctionEnabled = bi.GetValue<bool>("BL-DOut" + Number.ToString() + ".Enabled");
            }
            if (!FunctionEnabled)
            {
                // Defaults come from the feeder's current BandMeasuringRangeMax. They become part
                // of the baseline that SetOriginals takes at the end, so they do not count as
                // edits.
                SetDefaultLimits();
            }
            // Blocks are read only when the output is both enabled and available. An enabled but
            // unavailable output keeps the current limit values.
            if (FunctionEnabled && FunctionAvailable)
            {
                // This relies on the blocks coming back in the order they were allocated: alert OR
                // first, then danger OR. The monitoring blocks follow the 0..7 alert, 8..15 danger
                // layout.
                var blls = ProfileHelper.GetAllocBlocks<LogicBlock>(container, DangerBand6, x => x.Tag == tag);
                // Index 0 is the alert OR and index 1 the danger OR, because WriteToContainer
                // allocated them in that order. If fewer than two tagged logic blocks come back,
                // this indexing throws.
                var alertOr = blls[0];
                var dangerOr = blls[1];
                // Sixteen tagged monitoring blocks are expected, looked up with the same 6 used on
                // write.
                var blms = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == tag);

                Monitoring blmAlert1 = blms[0];
                Monitoring blmAlert2 = blms[1];
                Monitoring blmAlert3 = blms[2];
                Monitoring blmAlert4 = blms[3];
                Monitoring blmAlert5 = blms[4];
                Monitoring blmAlert6 = blms[5];
                Monitoring blmAlert7 = blms[6];
                Monitoring blmAlert8 = blms[7];
                Monitoring blmDanger1 = blms[8];
                Monitoring blmDanger2 = blms[9];
                Monitoring blmDanger3 = blms[DangerBand3];
                Monitoring blmDanger4 = blms[DangerBand4];
                Monitoring blmDanger5 = blms[DangerBand5];
                Monitoring blmDanger6 = blms[DangerBand6];
                Monitoring blmDanger7 = blms[DangerBand7];
                Monitoring blmDanger8 = blms[DangerBand8];

                // Suppression is taken from alert block 1 alone. The checks below then require
                // every other block to agree with it.
                LimitSuppressionEnabled = blmAlert1.Enablelimitsuppr;
                Band1AlertLimit = (float)blmAlert1.Threshold.Upperlimitvalue;
                Band2AlertLimit = (float)blmAlert2.Threshold.Upperlimitvalue;
                Band3AlertLimit = (float)blmAlert3.Threshold.Upperlimitvalue;
                Band4AlertLimit = (float)blmAlert4.Threshold.Upperlimitvalue;
                Band5AlertLimit = (float)blmAlert5.Threshold.Upperlimitvalue;
                Band6AlertLimit = (float)blmAlert6.Threshold.Upperlimitvalue;
                Band7AlertLimit = (float)blmAlert7.Threshold.Upperlimitvalue;
                Band8AlertLimit = (float)blmAlert8.Threshold.Upperlimitvalue;

                Band1DangerLimit = (float)blmDanger1.Threshold.Upperlimitvalue;
                Band2DangerLimit = (float)blmDanger2.Threshold.Upperlimitvalue;
                Band3DangerLimit = (float)blmDanger3.Threshold.Upperlimitvalue;
                Band4DangerLimit = (float)blmDanger4.Threshold.Upperlimitvalue;
                Band5DangerLimit = (float)blmDanger5.Threshold.Upperlimitvalue;
                Band6DangerLimit = (float)blmDanger6.Threshold.Upperlimitvalue;
                Band7DangerLimit = (float)blmDanger7.Threshold.Upperlimitvalue;
                Band8DangerLimit = (float)blmDanger8.Threshold.Upperlimitvalue;

                // If a check throws ProfileConstandException, the limits and the suppression flag
                // are already loaded from the blocks. AlertSource and DangerSource are then not
                // updated, and SetOriginals at the end is skipped.
                CheckMonitoring(blmAlert1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmAlert8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0f, LimitSuppressionEnabled);

                // Each danger block is checked against the same band source as its alert block,
                // mirroring WriteToContainer.
                CheckMonitoring(blmDanger1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0f, LimitSuppressionEnabled);
                CheckMonitoring(blmDanger8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0f, LimitSuppressionEnabled);


                // Throws if the OR inputs differ from the eight monitor outputs in this order.
                LogicBlockHelper.CheckOr(alertOr, LogicBlockHelper.InversionEnum.None, new BlockAddress[]{
                    blmAlert1.Address.GetValueAddr(1),blmAlert2.Address.GetValueAddr(1),blmAlert3.Address.GetValueAddr(1),blmAlert4.Address.GetValueAddr(1),blmAlert5.Address.GetValueAddr(1),blmAlert6.Address.GetValueAddr(1),blmAlert7.Address.GetValueAddr(1),blmAlert8.Address.GetValueAddr(1)});
                LogicBlockHelper.CheckOr(dangerOr, LogicBlockHelper.InversionEnum.None, new BlockAddress[]{
                    blmDanger1.Address.GetValueAddr(1),blmDanger2.Address.GetValueAddr(1),blmDanger3.Address.GetValueAddr(1),blmDanger4.Address.GetValueAddr(1),blmDanger5.Address.GetValueAddr(1),blmDanger6.Address.GetValueAddr(1),blmDanger7.Address.GetValueAddr(1),blmDanger8.Address.GetValueAddr(1)});

                // The sources are taken only after both OR checks have passed, and they equal the
                // addresses WriteToContainer assigned.
                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);
            }
            // Taking the baseline after loading makes the freshly read values count as unchanged.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Danger defaults to 80 % and alert to 60 % of the band measuring range maximum. For
        /// example, a maximum of 10 gives danger 8 and alert 6. When feeder is null the maximum
        /// reads 0, so both limits become 0. With a non-negative maximum the defaults always pass
        /// CheckDangerGreaterAlertLimits.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // Only the sixteen limits are reset; FunctionEnabled and LimitSuppressionEnabled keep
            // their values. The multiplication is done in double before the cast to float.
            Band1DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band2DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band3DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band4DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band5DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band6DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band7DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band8DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band1AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band2AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band3AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band4AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band5AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band6AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band7AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
            Band8AlertLimit = (float)(BandMeasuringRangeMax * 0.6);
        }

        
        /// <summary>
        /// An empty unit is shown when there is no feeder.
        /// </summary>
        public string BandUnit { get { return feeder == null ? "" : feeder.BandUnitId; } }

        /// <summary>
        /// This override only attaches the editor attributes. Get and set pass straight through to
        /// the base.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("BandLimits")]
        [Order(1)]
        public override bool FunctionEnabled { get => base.FunctionEnabled; set => base.FunctionEnabled = value; }


        /// <summary>
        /// Returns a string form of FunctionEnabled, which the Active attributes reference by name.
        /// The limit fields are editable only while the function is enabled.
        /// </summary>
        public string limitMonitoringActive()
        {
            return this.FunctionEnabled ? "true" : "false"; 
        }
        /// <summary>
        /// Order 2 places suppression directly after Enabled and before the first danger limit at
        /// Order 10.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("BandLimits")]
        [Order(2)]
        [Active("!limitMonitoringActive")]
        public bool LimitSuppressionEnabled {
            get => _limitSuppressionEnabled; 
            set 
            {
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                _limitSuppressionEnabled = value; 
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }
        /// <summary>
        /// Both properties read 0 without a feeder. These are the names that the RangeValidator
        /// attributes reference and that feeder_PropertyChanged re-raises.
        /// </summary>
        public double BandMeasuringRangeMin { get { return feeder == null ? 0 : feeder.BandMeasuringRangeMin; } }
        public double BandMeasuringRangeMax { get { return feeder == null ? 0 : feeder.BandMeasuringRangeMax; } }

        private float _band1AlertLimit;
        /// <summary>
        /// Each band's danger field is ordered before its alert field: Order 10/20 for band 1,
        /// 30/40 for band 2, and so on. Both must stay within the band measuring range.
        /// </summary>
        [DisplayName("lblBand1AlertLimit")]
        [Group("BandLimits")]
        [Order(20)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1AlertLimit
        {
            get => _band1AlertLimit;
            set 
            {
                // The setter stores any value with no range or ordering check. RangeValidator and
                // CheckDangerGreaterAlertLimits report problems separately, and WriteToContainer
                // writes whatever value is stored.
                _band1AlertLimit = value;
                RaisePropertyChanged(nameof(Band1AlertLimit));
            }
        }

        private float _band1DangerLimit;
        [DisplayName("lblBand1DangerLimit")]
        [Group("BandLimits")]
        [Order(10)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1DangerLimit
        {
            get => _band1DangerLimit;
            set 
            { 
                _band1DangerLimit = value;
                RaisePropertyChanged(nameof(Band1DangerLimit));
            }
        }

        /// <summary>
        /// The alert field of band N uses Order 20·N and its danger field 20·N − 10, so band 2
        /// gives 40 and 30.
        /// </summary>
        private float _band2AlertLimit;
        [DisplayName("lblBand2AlertLimit")]
        [Group("BandLimits")]
        [Order(40)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2AlertLimit
        {
            get => _band2AlertLimit; 
            set 
            {
                _band2AlertLimit = value;
                RaisePropertyChanged(nameof(Band2AlertLimit));
            }
        }

        private float _band2DangerLimit;
        [DisplayName("lblBand2DangerLimit")]
        [Group("BandLimits")]
        [Order(30)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2DangerLimit
        {
            get => _band2DangerLimit; 
            set 
            {
                _band2DangerLimit = value;
                RaisePropertyChanged(nameof(Band2DangerLimit));
            }
        }

        private float _band3AlertLimit;
        [DisplayName("lblBand3AlertLimit")]
        [Group("BandLimits")]
        [Order(60)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3AlertLimit 
        {
            get => _band3AlertLimit;
            set 
            {
                _band3AlertLimit = value;
                RaisePropertyChanged(nameof(Band3AlertLimit));
            }
        }

        private float _band3DangerLimit;
        [DisplayName("lblBand3DangerLimit")]
        [Group("BandLimits")]
        [Order(50)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3DangerLimit
        {
            get => _band3DangerLimit; 
            set
            {
                _band3DangerLimit = value;
                RaisePropertyChanged(nameof(Band3DangerLimit));
            }
        }

        private float _band4AlertLimit;
        [DisplayName("lblBand4AlertLimit")]
        [Group("BandLimits")]
        [Order(80)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4AlertLimit
        {
            get => _band4AlertLimit; 
            set
            {
                _band4AlertLimit = value;
                RaisePropertyChanged(nameof(Band4AlertLimit));
            }
        }

        private float _band4DangerLimit;
        [DisplayName("lblBand4DangerLimit")]
        [Group("BandLimits")]
        [Order(70)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4DangerLimit
        {
            get => _band4DangerLimit; 
            set 
            {
                _band4DangerLimit = value;
                RaisePropertyChanged(nameof(Band4DangerLimit));
            }
        }

        private float _band5AlertLimit;
        [DisplayName("lblBand5AlertLimit")]
        [Group("BandLimits")]
        [Order(100)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5AlertLimit
        {
            get => _band5AlertLimit; 
            set
            {
                _band5AlertLimit = value;
                RaisePropertyChanged(nameof(Band5AlertLimit));
            }
        }

        private float _band5DangerLimit;
        [DisplayName("lblBand5DangerLimit")]
        [Group("BandLimits")]
        [Order(90)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5DangerLimit
        {
            get => _band5DangerLimit; 
            set 
            {
                _band5DangerLimit = value;
                RaisePropertyChanged(nameof(Band5DangerLimit));
            }
        }

        private float _band6AlertLimit;
        [DisplayName("lblBand6AlertLimit")]
        [Group("BandLimits")]
        [Order(120)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6AlertLimit
        {
            get => _band6AlertLimit; 
            set 
            {
                _band6AlertLimit = value;
                RaisePropertyChanged(nameof(Band6AlertLimit));
            }
        }

        private float _band6DangerLimit;
        [DisplayName("lblBand6DangerLimit")]
        [Group("BandLimits")]
        [Order(110)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6DangerLimit
        {
            get => _band6DangerLimit;
            set
            {
                _band6DangerLimit = value;
                RaisePropertyChanged(nameof(Band6DangerLimit));
            }
        }

        private float _band7AlertLimit;
        [DisplayName("lblBand7AlertLimit")]
        [Group("BandLimits")]
        [Order(140)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7AlertLimit
        {
            get => _band7AlertLimit; 
            set
            {
                _band7AlertLimit = value;
                RaisePropertyChanged(nameof(Band7AlertLimit));
            }
        }

        private float _band7DangerLimit;
        [DisplayName("lblBand7DangerLimit")]
        [Group("BandLimits")]
        [Order(130)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7DangerLimit 
        { 
            get=>_band7DangerLimit;
            set 
            {
                _band7DangerLimit = value;
                RaisePropertyChanged(nameof(Band7DangerLimit));
            }
        }

        /// <summary>
        /// Band 8 closes the sequence, with danger at Order 150 and alert at 160, the highest Order
        /// in the group.
        /// </summary>
        private float _band8AlertLimit;
        [DisplayName("lblBand8AlertLimit")]
        [Group("BandLimits")]
        [Order(160)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8AlertLimit
        {
            get => _band8AlertLimit;
            set
            {
                _band8AlertLimit = value;
                RaisePropertyChanged(nameof(Band8AlertLimit));
            }
        }

        private float _band8DangerLimit;
        [DisplayName("lblBand8DangerLimit")]
        [Group("BandLimits")]
        [Order(150)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8DangerLimit
        {
            get => _band8DangerLimit; 
            set 
            {
                _band8DangerLimit = value;
                RaisePropertyChanged(nameof(Band8DangerLimit));
            }
        }

        /// <summary>
        /// Equal limits are accepted; only danger below alert is reported. Each failing band adds
        /// both of its properties. Returns null when every band passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertLimits()
        {
            // A new result is built on every call. Its message is set before it is known whether
            // any band fails.
            var res = new CheckResult();
            res.Message = string.Format(PropertyHelper.GetLocalizedString("lblDangerAlarmMustBeGreaterThanAlertAlarm", "CommonProfileModule"));

            // The test is a strict less-than. Danger 5 with alert 5 passes, while danger 4.9 with
            // alert 5 fails and adds both band 1 properties.
            if (Band1DangerLimit < Band1AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band1AlertLimit));
            }
            if (Band2DangerLimit < Band2AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band2AlertLimit));
            }
            if (Band3DangerLimit < Band3AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band3AlertLimit));
            }
            if (Band4DangerLimit < Band4AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band4AlertLimit));
            }
            if (Band5DangerLimit < Band5AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band5AlertLimit));
            }
            if (Band6DangerLimit < Band6AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band6AlertLimit));
            }
            if (Band7DangerLimit < Band7AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band7AlertLimit));
            }
            if (Band8DangerLimit < Band8AlertLimit)
            {
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8DangerLimit));
                res.PropertyInfos.Add(PropertyHelper.GetProperty(() => Band8AlertLimit));
            }
            // Success is signalled by null rather than by an empty result, so a null return means
            // no band failed.
            if (res.PropertyInfos.Count > 0)
            {
                return res;
            }
            return null;
        }
    }
}
