/*
 * Configures one digital output that switches when the energy in any of eight bands crosses an
 * alert or danger limit, with the sixteen limits held as editable view-model properties.
 * WriteToContainer turns those limits into sixteen upper-limit monitoring blocks and two OR logic
 * blocks, all stamped with this output's tag, then publishes UI widget entries and analysis
 * entries as status metadata. ReadFromContainer finds the same blocks again by that tag, copies
 * the limits and the suppression flag back into the properties, and checks that every fixed block
 * setting matches what WriteToContainer writes. The tag must be set in the constructor before
 * either direction runs, and the change detector's baseline is reset at construction and after
 * every read. The feeder, Number, FunctionAvailable, AlertSource and DangerSource used throughout
 * are not declared here.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using BG = GenericUIModule.WidgetDescription.UIMetaDataBandsWidgetPaths;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// Holds one alert limit and one danger limit per band for eight bands, plus an enable flag and
    /// a limit-suppression flag. The attributes on the properties drive the generic editor:
    /// grouping, ordering, range validation, units and whether a field is active.
    /// CheckDangerGreaterAlertLimits adds a cross-field rule on top of the per-field range checks.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class EnergyInBandLimitsDigitalOutputSubpartViewModel :
        AbstractDigitalOutputSubpartViewModel<IBandAnalysis>
    {
        /// <summary>
        /// Set only in InitBlockAddresses, to 145 for Number 1 and 146 for Number 2.
        /// WriteToContainer writes it into every logic and monitoring block it allocates, and
        /// ReadFromContainer selects blocks by comparing against it, so it is the only link between
        /// this output and its blocks in the container.
        /// </summary>
        private ushort tag;
        /// <summary>
        /// Created in InitChangeDetector during construction; its SetOriginals is called there and
        /// again at the end of ReadFromContainer, so HasChanges reflects edits made since the last
        /// load.
        /// </summary>
        private ChangeDetector<EnergyInBandLimitsDigitalOutputSubpartViewModel> _changeDetector;
        #region function availability

        /// <summary>
        /// The group is a regular expression anchored at both ends, so it matches only the
        /// "BandLimits" group used by the property attributes below.
        /// </summary>
        public override string Group
        {
            get { return "^BandLimits$"; }
        }

        /// <summary>
        /// Reads the feeder flag directly with no null check, so this must only be called with a
        /// non-null feeder, unlike the BandUnit and range getters further down, which tolerate a
        /// missing feeder.
        /// </summary>
        protected override bool IsFunctionAvailable(IBandAnalysis feeder)
        {
            return feeder.EnergyInBandAnalysisActiv;
        }

        /// <summary>
        /// Availability follows the feeder's EnergyInBandAnalysisActiv flag. A feeder that does not
        /// implement INotifyPropertyChanged gives no change notifications, so availability is then
        /// only read when queried.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IBandAnalysis feeder)
        {
            // The as cast gives null rather than throwing when the feeder does not support change
            // notification, which is what lets the null check below skip the subscription.
            var ni = feeder as INotifyPropertyChanged;
            if (ni != null)
            {
                // The handler filters on the property name, so changes to any other feeder
                // property do not raise an availability change; only EnergyInBandAnalysisActiv
                // does.
                ni.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "EnergyInBandAnalysisActiv")
                            RaiseIsFunctionAvailableChanged();
                    };
            }
        }

        #endregion

        #region write to container

        /// <summary>
        /// This writes one upper-limit monitoring block. The lower side is neutralised by putting
        /// its limit at float.MinValue with zero hysteresis, so the block can only trip on the
        /// upper threshold. CheckMonitoring expects exactly these constants, so any change here
        /// must be mirrored there.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis,bool enableLimitSuppression)
        {
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            // The same int.MaxValue is what CheckMonitoring compares against, so the two methods
            // must use identical constants here.
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;

            // WriteToContainer passes the band's own source as data source and the feeder's
            // MeasurementNotOkSource as status source for every one of the sixteen blocks.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            // With latching off there is nothing to reset, so the reset address is written as
            // BlockAddress(0, 0, 0), the exact value CheckMonitoring later expects.
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);
            // The suppression flag is the only setting besides the limits and sources that varies
            // with user input; every call from WriteToContainer passes the same
            // LimitSuppressionEnabled value.
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// This is the read-back counterpart of SetMonitoring. Every value that SetMonitoring
        /// writes is compared, and the first difference throws ProfileConstandException naming the
        /// field.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // While ProfileHelper.checkInactive() returns true, no field is verified and no
            // exception can be raised from here.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // The checks run in the same order in which SetMonitoring writes the fields, and each
            // exception message is the field path, so a failed load points at the first differing
            // field.
            if (blk.Threshold.Lowerhysteresisvalue != 0)
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");

            // Floats are compared with exact equality here and below, so a value passes only if it
            // comes back from the container unchanged.
            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");

            if (blk.Threshold.Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Threshold.Processvaluemax");

            if (blk.Threshold.Upperlimitvalue != threshold)
                throw new ProfileConstandException("Threshold.Upperlimitvalue");

            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");

            // A block wired to another band's source fails here, which is what catches monitoring
            // blocks returned in a different order from the one in which they were allocated.
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");

            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");

            // BlockAddress(0, 0, 0) is the same no-reset address that SetMonitoring writes. The
            // comparison uses the != operator of BlockAddress.
            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
                throw new ProfileConstandException("Monitoring.Resetlatchfct");

            if (blk.Enablelatching)
                throw new ProfileConstandException("Monitoring.Enablelatching");

            // Because ReadFromContainer takes LimitSuppressionEnabled from the first alert block,
            // this check is where a differing flag on any of the other fifteen blocks is detected.
            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
        }

        /// <summary>
        /// These are indexes into the arrays returned by AllocBlocks and GetAllocBlocks, not block
        /// addresses.
        /// </summary>
        private const int AlertOr = 0;
        /// <summary>
        /// The two logic-block indexes match the count of 2 passed to AllocBlocks: the alert OR is
        /// allocated first and the danger OR second.
        /// </summary>
        private const int DangerOr = 1;
        /// <summary>
        /// Indexes 0 to 7 select the alert monitoring blocks for bands 1 to 8, e.g. AlertBand5 is
        /// 4.
        /// </summary>
        private const int AlertBand1 = 0;
        private const int AlertBand2 = 1;
        private const int AlertBand3 = 2;
        private const int AlertBand4 = 3;
        private const int AlertBand5 = 4;
        private const int AlertBand6 = 5;
        private const int AlertBand7 = 6;
        private const int AlertBand8 = 7;
        /// <summary>
        /// Indexes 8 to 15 select the danger blocks; each equals its band's alert index plus 8,
        /// e.g. DangerBand5 is 12 and AlertBand5 is 4. The metadata loop in
        /// WriteMetaDataToContainer computes this as 8 + i instead of using these constants, so
        /// both must agree.
        /// </summary>
        private const int DangerBand1 = 8;
        private const int DangerBand2 = 9;
        private const int DangerBand3 = 10;
        private const int DangerBand4 = 11;
        private const int DangerBand5 = 12;
        private const int DangerBand6 = 13;
        private const int DangerBand7 = 14;
        private const int DangerBand8 = 15;
        /// <summary>
        /// This is the system-status block whose monitoring and logic status arrays provide the
        /// alarm states published as metadata.
        /// </summary>
        private DravaRia.AtgCommunication.BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Enabled outputs get the full block set plus live metadata. Outputs that are available
        /// but disabled get only placeholder metadata at priority 2. When the function is not
        /// available, nothing at all is written, not even the Enabled flag.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // This BasisInfo block at (10, 1) is the same one ReadFromContainer opens, and it
            // holds the per-output enable key.
            var basis = container.GetBlock<BasisInfo>(10, 1);

            if (FunctionAvailable && FunctionEnabled)
            {
                // ReadFromContainer uses this BasisInfo path to restore FunctionEnabled, so the
                // key format "EIBL-DOut" + Number + ".Enabled" must stay the same on both sides.
                basis.SetValue("EIBL-DOut" + Number + ".Enabled", true);
                // Both logic blocks and monitoring blocks carry this output's tag.
                // ReadFromContainer finds them again by that tag only, so two outputs must never
                // share a tag value.
                var logicBlks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 2, x => x.Tag = tag);
                // The OR blocks are picked by position, so the order of allocation is part of the
                // container format that ReadFromContainer relies on.
                var alertOr = logicBlks[AlertOr];
                var dangerOr = logicBlks[DangerOr];

                // The sixteen monitoring blocks are laid out as eight alert blocks followed by
                // eight danger blocks. The AlertBandN and DangerBandN constants index into this
                // array, and the metadata loop relies on a danger index being the alert index plus
                // 8, e.g. band 3 uses 2 and 10.
                var monitoringBlks = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 16, x => x.Tag = tag);
                var alertBlk1 = monitoringBlks[AlertBand1];
                var alertBlk2 = monitoringBlks[AlertBand2];
                var alertBlk3 = monitoringBlks[AlertBand3];
                var alertBlk4 = monitoringBlks[AlertBand4];
                var alertBlk5 = monitoringBlks[AlertBand5];
                var alertBlk6 = monitoringBlks[AlertBand6];
                var alertBlk7 = monitoringBlks[AlertBand7];
                var alertBlk8 = monitoringBlks[AlertBand8];
                var dangerBlk1 = monitoringBlks[DangerBand1];
                var dangerBlk2 = monitoringBlks[DangerBand2];
                var dangerBlk3 = monitoringBlks[DangerBand3];
                var dangerBlk4 = monitoringBlks[DangerBand4];
                var dangerBlk5 = monitoringBlks[DangerBand5];
                var dangerBlk6 = monitoringBlks[DangerBand6];
                var dangerBlk7 = monitoringBlks[DangerBand7];
                var dangerBlk8 = monitoringBlks[DangerBand8];

                // All blocks use zero hysteresis and the shared MeasurementNotOkSource as status
                // source. The alert and danger blocks of a band watch the same data source and
                // differ only in their threshold.
                SetMonitoring(alertBlk1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(alertBlk8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0, LimitSuppressionEnabled);

                SetMonitoring(dangerBlk1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(dangerBlk8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0, LimitSuppressionEnabled);

                // The alert output is the OR of all eight alert blocks, without inversion, so any
                // single band above its alert limit raises the combined alert.
                LogicBlockHelper.SetOr(alertOr,
                                       LogicBlockHelper.InversionEnum.None,
                                       alertBlk1.Address.GetValueAddr(1),
                                       alertBlk2.Address.GetValueAddr(1),
                                       alertBlk3.Address.GetValueAddr(1),
                                       alertBlk4.Address.GetValueAddr(1),
                                       alertBlk5.Address.GetValueAddr(1),
                                       alertBlk6.Address.GetValueAddr(1),
                                       alertBlk7.Address.GetValueAddr(1),
                                       alertBlk8.Address.GetValueAddr(1));

                // The danger OR mirrors the alert OR over the eight danger blocks; value address 1
                // of each monitoring block is used as its output, the same address index the OR
                // blocks expose below.
                LogicBlockHelper.SetOr(dangerOr,
                                       LogicBlockHelper.InversionEnum.None,
                                       dangerBlk1.Address.GetValueAddr(1),
                                       dangerBlk2.Address.GetValueAddr(1),
                                       dangerBlk3.Address.GetValueAddr(1),
                                       dangerBlk4.Address.GetValueAddr(1),
                                       dangerBlk5.Address.GetValueAddr(1),
                                       dangerBlk6.Address.GetValueAddr(1),
                                       dangerBlk7.Address.GetValueAddr(1),
                                       dangerBlk8.Address.GetValueAddr(1));

                // These addresses are the outputs the digital output consumes. ReadFromContainer
                // sets them the same way.
                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);
                // The metadata call comes after AlertSource and DangerSource are set and receives
                // the allocated blocks, so the data sources it creates point at these exact
                // blocks; the priority takes its default of 1.
                WriteMetaDataToContainer(container, monitoringBlks, alertOr, dangerOr);
            }
            else if (FunctionAvailable)
                WriteMetaDataToContainer(container, null, null, null, 2);
        }

        /// <summary>
        /// When monitoringBlks is null, alertOr and dangerOr are null too, and every branch that
        /// would dereference them is guarded by the monitoringBlks null check. The priority value
        /// defaults to 1 for the enabled case.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer container, Monitoring[] monitoringBlks, LogicBlock alertOr,
                                              LogicBlock dangerOr, int priority = 1)
        {
            // Every SetElement call below writes into this local block; none of it reaches the
            // container until SetStatusMetaData at the end of the method.
            var basisBlock = ProfileHelper.GetStatusMetaData(container);
            // All per-band UI widget entries live under this widget path, while the analysis
            // entries further down use feeder.MetaDataDataPath instead.
            var metaDataResultPath = feeder.MetaDataGuiPath + ".Widgets.EnergyInBandLimits";

            // Provides _STATUS_MON_IS_NOK, which every per-band state data source below receives
            // together with the value 2.
            MonitorStateConst c = new PelraVia.GeneratedCode.MonitorStateConst();
            // The widget is registered with the priority passed in, so the enabled and the
            // placeholder cases differ here only in that number.
            BG.SetUiWidget(basisBlock, metaDataResultPath, priority,
                GenericUIModule.WidgetDescription.GuiWidgetOrder.ANALYSIS_BAND_LIMITS,
                "lblEnergyInBands");
            // Range bounds and unit are written as constants from the feeder at the time of
            // writing, so they are refreshed only when metadata is written again.
            basisBlock.SetElement(metaDataResultPath + ".MeasRangeMax.C", feeder.BandMeasuringRangeMax);
            basisBlock.SetElement(metaDataResultPath + ".MeasRangeMin.C", feeder.BandMeasuringRangeMin);
            basisBlock.SetElement(metaDataResultPath + ".Unit.C", feeder.EnergyInBandUnitId);
            // Band result validity is published as a data source in both the enabled and the
            // disabled case, so it does not depend on whether monitoring blocks exist.
            basisBlock.SetElement(metaDataResultPath + ".IsBandResultValid.DS", feeder.MeasurementNotOkBlockDataSource);
            basisBlock.SetElement(metaDataResultPath + ".IsBandResultValid.I", true);
            // Each band gets the same three entries: a value data source and the two frequency
            // range bounds as constants. Bands 2 to 8 repeat this pattern with their own feeder
            // properties.
            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("1") + ".DS", feeder.Band1BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("1") + ".C", feeder.Band1RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("1") + ".C", feeder.Band1RangeMax);

            // The i18n manager is resolved from the global service locator, so a locator must be
            // configured before metadata is written.
            var ci18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            if (monitoringBlks != null)
            {
                // The alarm state is not a field of the monitoring block itself; it is read from
                // the shared system-status block at ba_SystemState, whose _MonitoringStatus array
                // is indexed by the block's one-based Index, hence the minus one. The same pattern
                // repeats for every band below.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("1") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand1].Index - 1], 2, c._STATUS_MON_IS_NOK));
                // The threshold shown in the UI is read from the monitoring block's stored
                // _UpperLimitValue, not from the view-model property, so it reflects what is
                // actually in the container.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("1") + ".DS",
                    monitoringBlks[AlertBand1].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("1") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand1].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("1") + ".DS",
                    monitoringBlks[DangerBand1].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                // In the placeholder case the alarm states switch from the .DS suffix to the .C
                // suffix with false, and no threshold entries are written for the band at all.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("1") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("1") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("2") + ".DS", feeder.Band2BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("2") + ".DP", 0);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("2") + ".C", feeder.Band2RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("2") + ".C", feeder.Band2RangeMax);
            if (monitoringBlks != null)
            {
                // Band 2 uses AlertBand2 and DangerBand2 in both the state and the threshold
                // entries; a wrong constant here would show another band's state under band 2's
                // label.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("2") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand2].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("2") + ".DS",
                    monitoringBlks[AlertBand2].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("2") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand2].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("2") + ".DS",
                    monitoringBlks[DangerBand2].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("2") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("2") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("3") + ".DS", feeder.Band3BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("3") + ".C", feeder.Band3RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("3") + ".C", feeder.Band3RangeMax);
            // Bands 3 to 8 repeat the band 2 structure; only the band number string passed to the
            // BG path helpers and the band constants change.
            if (monitoringBlks != null)
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("3") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand3].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("3") + ".DS",
                    monitoringBlks[AlertBand3].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("3") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand3].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("3") + ".DS",
                    monitoringBlks[DangerBand3].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("3") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("3") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("4") + ".DS", feeder.Band4BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("4") + ".C", feeder.Band4RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("4") + ".C", feeder.Band4RangeMax);
            if (monitoringBlks != null)
            {
                // The Index - 1 lookup assumes the monitoring block's Index is one-based and
                // within the length of the system-status _MonitoringStatus array, as for every
                // band.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("4") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand4].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("4") + ".DS",
                    monitoringBlks[AlertBand4].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("4") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand4].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("4") + ".DS",
                    monitoringBlks[DangerBand4].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("4") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("4") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("5") + ".DS", feeder.Band5BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("5") + ".C", feeder.Band5RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("5") + ".C", feeder.Band5RangeMax);
            if (monitoringBlks != null)
            {
                // Band 5 uses AlertBand5 (4) and DangerBand5 (12), keeping the same plus-8
                // relation as the analysis loop below.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("5") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand5].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("5") + ".DS",
                    monitoringBlks[AlertBand5].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("5") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand5].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("5") + ".DS",
                    monitoringBlks[DangerBand5].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("5") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("5") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("6") + ".DS", feeder.Band6BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("6") + ".C", feeder.Band6RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("6") + ".C", feeder.Band6RangeMax);
            if (monitoringBlks != null)
            {
                // The lambdas capture monitoringBlks itself, so each data source resolves the
                // block's Index from the same array that WriteToContainer allocated.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("6") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand6].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("6") + ".DS",
                    monitoringBlks[AlertBand6].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("6") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand6].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("6") + ".DS",
                    monitoringBlks[DangerBand6].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("6") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("6") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("7") + ".DS", feeder.Band7BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("7") + ".C", feeder.Band7RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("7") + ".C", feeder.Band7RangeMax);
            if (monitoringBlks != null)
            {
                // Band 7 follows the same state and threshold pattern; both threshold data sources
                // read _UpperLimitValue from the band's own block.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("7") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand7].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("7") + ".DS",
                    monitoringBlks[AlertBand7].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("7") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand7].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("7") + ".DS",
                    monitoringBlks[DangerBand7].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("7") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("7") + ".C", false);
            }

            basisBlock.SetElement(metaDataResultPath + BG.BAND_VALUE("8") + ".DS", feeder.Band8BlockDataSource);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MIN("8") + ".C", feeder.Band8RangeMin);
            basisBlock.SetElement(metaDataResultPath + BG.BAND_FREQUECY_RANGE_MAX("8") + ".C", feeder.Band8RangeMax);
            if (monitoringBlks != null)
            {
                // Band 8 is the last of the widget entries; after it only the suppression metadata
                // and the analysis entries remain.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("8") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[AlertBand8].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_THRESHOLD("8") + ".DS",
                    monitoringBlks[AlertBand8].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));

                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("8") + ".DS",
                    ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                        blk._MonitoringStatus[monitoringBlks[DangerBand8].Index - 1], 2, c._STATUS_MON_IS_NOK));
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_THRESHOLD("8") + ".DS",
                    monitoringBlks[DangerBand8].Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue));
            }
            else
            {
                // The disabled case again writes false constants for both alarm states, keeping
                // the same keys present as in the enabled case.
                basisBlock.SetElement(metaDataResultPath + BG.BAND_ALERT_ALARM_STATE("8") + ".C", false);
                basisBlock.SetElement(metaDataResultPath + BG.BAND_DANGER_ALARM_STATE("8") + ".C", false);
            }

            // Only the first monitoring block, the alert block of band 1, is passed as the
            // representative for the suppression metadata.
            if (monitoringBlks != null && LimitSuppressionEnabled)
            {
                // This call uses feeder.MetaDataGuiPath rather than the EnergyInBandLimits widget
                // path, and it also receives the measure channel and this output's Number.
                LimitHelper.SetMetaDataLimitSuppressionAnalysis(basisBlock,
                                                                feeder.MetaDataGuiPath,
                                                                monitoringBlks[0],
                                                                feeder.MeasureChannel,
                                                                Number);
            }

            // Analysis entries live under the feeder's data path, separate from the GUI widget
            // path used above.
            var metaDataDataPath = feeder.MetaDataDataPath + ".Analysis";
            if (monitoringBlks != null)
            {
                basisBlock.SetElement(metaDataDataPath + ".AlarmEnabled.C", true);
                // Captured copies of i are taken because the lambdas are stored as data sources
                // and evaluated later. Capturing the loop variable directly is avoided, so each
                // closure keeps its own band index.
                for (int i = 0; i < 8; ++i)
                {
                    var alertBandIndex = i;
                    // This follows from the layout in which the eight danger blocks follow the
                    // eight alert blocks.
                    var dangerBandIndex = 8 + i;
                    // For i = 0 and a data path of X, the prefix becomes
                    // "X.Analysis.EnergyInBand1.", so band numbers in the keys run from 1 to 8.
                    var path = metaDataDataPath + ".EnergyInBand" + (i + 1) + ".";

                    basisBlock.SetElement(path + "AlertState.DS",
                        ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                            blk._MonitoringStatus[monitoringBlks[alertBandIndex].Index - 1], 2, c._STATUS_MON_IS_NOK));
                    basisBlock.SetElement(path + "AlertLimit.DS",
                        monitoringBlks[alertBandIndex].Address.CreateBlockDataSource<Monitoring, float>(
                            blk => blk._Threshold._UpperLimitValue));
                    // Unit entries go through the i18n manager's GetUnitId, whereas the widget's
                    // .Unit.C entry above stores EnergyInBandUnitId unchanged.
                    basisBlock.SetElement(path + "AlertLimit.U", ci18nManager.GetUnitId(feeder.EnergyInBandUnitId));

                    basisBlock.SetElement(path + "DangerState.DS",
                        ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                            blk._MonitoringStatus[monitoringBlks[dangerBandIndex].Index - 1], 2, c._STATUS_MON_IS_NOK));
                    // The danger limit data source reads the danger block's stored threshold, so
                    // it follows the block rather than Band(N)DangerLimit.
                    basisBlock.SetElement(path + "DangerLimit.DS",
                        monitoringBlks[dangerBandIndex].Address.CreateBlockDataSource<Monitoring, float>(blk =>
                            blk._Threshold._UpperLimitValue));
                    basisBlock.SetElement(path + "DangerLimit.U", ci18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                }

                // The combined alert and danger states are published only for outputs 1 and 2. Any
                // other Number gets the per-band entries but no EnergyInBandCombined entries. The
                // two cases differ only in their event ids.
                switch (Number)
                {
                    // For output 1 the combined states read _LogicStatus at the OR block's Index -
                    // 1 rather than _MonitoringStatus, with 2 and 32768 as the further arguments
                    // instead of the per-band values.
                    case 1:
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.DS",
                                              ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(
                                                  blk =>
                                                  blk._LogicStatus[alertOr.Index - 1],
                                                  2,
                                                  32768));
                        // Output 1 uses event ids 0x701 and 0x801 and output 2 uses 0x702 and
                        // 0x802, so each output's combined events get different ids.
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.EVT",
                                              EventIdHelper.GetIDEventID(0x701));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.IV", true);

                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.DS",
                                              ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(
                                                  blk =>
                                                  blk._LogicStatus[dangerOr.Index - 1],
                                                  2,
                                                  32768));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.EVT",
                                              EventIdHelper.GetIDEventID(0x801));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.IV", true);
                        // The IDA flag is set only on the danger state and not on the alert state;
                        // the IV flag is set on both.
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.IDA", true);
                        break;
                    // Output 2 writes the same keys as output 1; only the two event ids passed to
                    // GetIDEventID differ.
                    case 2:
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.DS",
                                              ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(
                                                  blk =>
                                                  blk._LogicStatus[alertOr.Index - 1],
                                                  2,
                                                  32768));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.EVT",
                                              EventIdHelper.GetIDEventID(0x702));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.AlertState.IV", true);

                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.DS",
                                              ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(
                                                  blk =>
                                                  blk._LogicStatus[dangerOr.Index - 1],
                                                  2,
                                                  32768));

                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.EVT",
                                              EventIdHelper.GetIDEventID(0x802));
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.IV", true);
                        basisBlock.SetElement(metaDataDataPath + ".EnergyInBandCombined.DangerState.IDA", true);
                        break;
                }
            }
            else
            {
                // In the disabled case constant values replace the data sources, so the UI shows
                // no alarm and zero limits, still with the band unit.
                basisBlock.SetElement(metaDataDataPath + ".AlarmEnabled.C", false);
                // The loop writes the same key set as the enabled loop, with constants in place of
                // data sources, so the UI finds every key in either case.
                for (int i = 0; i < 8; ++i)
                {
                    var path = metaDataDataPath + ".EnergyInBand" + (i + 1) + ".";
                    basisBlock.SetElement(path + "AlertState.C", false);
                    basisBlock.SetElement(path + "AlertLimit.C", 0f);
                    basisBlock.SetElement(path + "AlertLimit.U", ci18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                    basisBlock.SetElement(path + "DangerState.C", false);
                    basisBlock.SetElement(path + "DangerLimit.C", 0f);
                    basisBlock.SetElement(path + "DangerLimit.U", ci18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                }
            }

            // The collected metadata takes effect only once it is written back here.
            ProfileHelper.SetStatusMetaData(container, basisBlock);
        }

        #endregion

        #region read from container

        public override void ReadFromContainer(AtgContainer container)
        {
            // Opens the same BasisInfo block at (10, 1) that WriteToContainer writes the enable
            // key into.
            var basis = container.GetBlock<BasisInfo>(10, 1);

            // A missing key counts as disabled, so older containers without this entry load with
            // default limits.
            FunctionEnabled = false;
            // For Number 1 the key read here is "EIBL-DOut1.Enabled"; when the key exists its
            // stored value replaces the false set above.
            if (basis.PathExist("EIBL-DOut" + Number + ".Enabled"))
                FunctionEnabled = basis.GetValue<bool>("EIBL-DOut" + Number + ".Enabled");

            // A disabled output gets limits derived from the current measuring range. Enabled
            // outputs instead keep what is read from the blocks below.
            if (!FunctionEnabled)
                SetDefaultLimits();

            // Blocks are looked up only when the output is both enabled and available. An enabled
            // flag on an unavailable function leaves the limits as they stood before.
            if (FunctionEnabled && FunctionAvailable)
            {
                // Blocks are found again by tag alone, so the order returned here must match the
                // allocation order in WriteToContainer: index 0 is the alert OR and index 1 the
                // danger OR. The same holds for the sixteen monitoring blocks that follow.
                var logicBlks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, x => x.Tag == tag);
                var alertOr = logicBlks[AlertOr];
                var dangerOr = logicBlks[DangerOr];

                // Block type 6 and the tag filter match the AllocBlocks call in WriteToContainer,
                // so the same sixteen blocks come back in the same positions.
                var monitoringBlks = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == tag);
                var alertBlk1 = monitoringBlks[AlertBand1];
                var alertBlk2 = monitoringBlks[AlertBand2];
                var alertBlk3 = monitoringBlks[AlertBand3];
                var alertBlk4 = monitoringBlks[AlertBand4];
                var alertBlk5 = monitoringBlks[AlertBand5];
                var alertBlk6 = monitoringBlks[AlertBand6];
                var alertBlk7 = monitoringBlks[AlertBand7];
                var alertBlk8 = monitoringBlks[AlertBand8];
                var dangerBlk1 = monitoringBlks[DangerBand1];
                var dangerBlk2 = monitoringBlks[DangerBand2];
                var dangerBlk3 = monitoringBlks[DangerBand3];
                var dangerBlk4 = monitoringBlks[DangerBand4];
                var dangerBlk5 = monitoringBlks[DangerBand5];
                var dangerBlk6 = monitoringBlks[DangerBand6];
                var dangerBlk7 = monitoringBlks[DangerBand7];
                var dangerBlk8 = monitoringBlks[DangerBand8];

                // Only the first alert block is consulted for the suppression flag. This works
                // because WriteToContainer writes the same LimitSuppressionEnabled value to all
                // sixteen blocks, and the CheckMonitoring calls below then throw if any block
                // disagrees.
                LimitSuppressionEnabled = alertBlk1.Enablelimitsuppr;

                // The limits are taken from the blocks before they are checked. CheckMonitoring
                // therefore compares each threshold with itself and cannot fail on
                // Upperlimitvalue; only the fixed fields, sources and suppression flag are really
                // verified.
                Band1AlertLimit = alertBlk1.Threshold.Upperlimitvalue;
                Band2AlertLimit = alertBlk2.Threshold.Upperlimitvalue;
                Band3AlertLimit = alertBlk3.Threshold.Upperlimitvalue;
                Band4AlertLimit = alertBlk4.Threshold.Upperlimitvalue;
                Band5AlertLimit = alertBlk5.Threshold.Upperlimitvalue;
                Band6AlertLimit = alertBlk6.Threshold.Upperlimitvalue;
                Band7AlertLimit = alertBlk7.Threshold.Upperlimitvalue;
                Band8AlertLimit = alertBlk8.Threshold.Upperlimitvalue;
                Band1DangerLimit = dangerBlk1.Threshold.Upperlimitvalue;
                Band2DangerLimit = dangerBlk2.Threshold.Upperlimitvalue;
                Band3DangerLimit = dangerBlk3.Threshold.Upperlimitvalue;
                Band4DangerLimit = dangerBlk4.Threshold.Upperlimitvalue;
                Band5DangerLimit = dangerBlk5.Threshold.Upperlimitvalue;
                Band6DangerLimit = dangerBlk6.Threshold.Upperlimitvalue;
                Band7DangerLimit = dangerBlk7.Threshold.Upperlimitvalue;
                Band8DangerLimit = dangerBlk8.Threshold.Upperlimitvalue;

                // The CheckMonitoring and CheckOr calls throw ProfileConstandException on the
                // first mismatch. Properties already assigned above keep their read values, and
                // SetOriginals at the end is skipped.
                CheckMonitoring(alertBlk1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(alertBlk8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0, LimitSuppressionEnabled);

                CheckMonitoring(dangerBlk1, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk2, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk3, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk4, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk5, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk6, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk7, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(dangerBlk8, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0, LimitSuppressionEnabled);

                // CheckOr receives the same inversion and the same inputs in the same order as
                // SetOr in WriteToContainer, so any rewiring of the OR inputs is detected.
                LogicBlockHelper.CheckOr(alertOr,
                                         LogicBlockHelper.InversionEnum.None,
                                         alertBlk1.Address.GetValueAddr(1),
                                         alertBlk2.Address.GetValueAddr(1),
                                         alertBlk3.Address.GetValueAddr(1),
                                         alertBlk4.Address.GetValueAddr(1),
                                         alertBlk5.Address.GetValueAddr(1),
                                         alertBlk6.Address.GetValueAddr(1),
                                         alertBlk7.Address.GetValueAddr(1),
                                         alertBlk8.Address.GetValueAddr(1));

                LogicBlockHelper.CheckOr(dangerOr,
                                         LogicBlockHelper.InversionEnum.None,
                                         dangerBlk1.Address.GetValueAddr(1),
                                         dangerBlk2.Address.GetValueAddr(1),
                                         dangerBlk3.Address.GetValueAddr(1),
                                         dangerBlk4.Address.GetValueAddr(1),
                                         dangerBlk5.Address.GetValueAddr(1),
                                         dangerBlk6.Address.GetValueAddr(1),
                                         dangerBlk7.Address.GetValueAddr(1),
                                         dangerBlk8.Address.GetValueAddr(1));

                // The sources are rebuilt from the blocks read here, exactly as WriteToContainer
                // derives them, so the digital output points at the loaded OR blocks.
                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);
            }

            // This resets the change baseline so that values just loaded do not count as user
            // changes.
            _changeDetector.SetOriginals();
        }

        #endregion

        /// <summary>
        /// The tag is set before blocks are ever allocated or searched, and the change detector
        /// records its first originals from the default field values.
        /// </summary>
        public EnergyInBandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, int number)
            : base(feeder, number)
        {
            // The display name is taken from the localized "lblEnergyInBandLimits" text of the
            // CommonProfileModule resources.
            DisplayName = PropertyHelper.GetLocalizedString("lblEnergyInBandLimits", "CommonProfileModule");
            // The tag must be set before InitChangeDetector and before any container access, since
            // both block allocation and block lookup depend on it.
            InitBlockAddresses();

            InitChangeDetector();

            // Range changes on the feeder are re-raised under this view model's own property
            // names, so that bindings and the range validators that reference
            // BandMeasuringRangeMin and BandMeasuringRangeMax refresh.
            if (this.feeder != null)
            {
                // The subscription uses this.feeder, the field set by the base constructor, rather
                // than the constructor parameter of the same name.
                this.feeder.PropertyChanged += feeder_PropertyChanged;
            }
        }

        private void feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two checks are independent, so each feeder range change re-raises exactly one
            // matching property name here.
            if (e.PropertyName == "BandMeasuringRangeMax")
                RaisePropertyChanged("BandMeasuringRangeMax");

            if (e.PropertyName == "BandMeasuringRangeMin")
                RaisePropertyChanged("BandMeasuringRangeMin");
        }

        /// <summary>
        /// Every user-editable value must be registered here, or editing it will not set
        /// HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            // The detector gets this instance and pushes its result into HasChanges through the
            // delegate set on the next line.
            _changeDetector = new ChangeDetector<EnergyInBandLimitsDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            // The enable flag is tracked alongside the sixteen limits and the suppression flag, so
            // toggling it alone marks the view model as changed.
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
            // The first baseline is taken from the field defaults: zero for all limits, false for
            // the enable flag unless the base class sets it otherwise, and true for suppression.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Only outputs 1 and 2 receive a tag. For any other Number the tag stays 0.
        /// </summary>
        private void InitBlockAddresses()
        {
            // Any Number other than 1 or 2 falls through with no case, leaving the tag at its
            // default.
            switch (Number)
            {
                case 1:
                    tag = 145;
                    break;
                case 2:
                    tag = 146;
                    break;
            }
        }

        /// <summary>
        /// The defaults are fractions of the upper range, e.g. a maximum of 10 gives danger 8 and
        /// alert 6, so danger stays above alert for any positive range. The lower range bound is
        /// not used.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // The product is computed in double and then cast to float, e.g. a maximum of 2.5
            // gives 2.0f for every danger limit.
            Band1DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band2DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band3DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band4DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band5DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band6DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band7DangerLimit = (float) (BandMeasuringRangeMax*0.8);
            Band8DangerLimit = (float) (BandMeasuringRangeMax*0.8);

            // All eight alert limits get the same value, e.g. a maximum of 2.5 gives 1.5f, so
            // every band starts with danger above alert when the range is positive.
            Band1AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band2AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band3AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band4AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band5AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band6AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band7AlertLimit = (float) (BandMeasuringRangeMax*0.6);
            Band8AlertLimit = (float) (BandMeasuringRangeMax*0.6);
        }

        /// <summary>
        /// Referenced by name through the Unit attributes as "!BandUnit"; without a feeder it
        /// returns an empty string instead of throwing.
        /// </summary>
        public string BandUnit
        {
            get
            {
                if (feeder == null)
                    return "";

                return feeder.EnergyInBandUnitId;
            }
        }

        /// <summary>
        /// The override adds only editor attributes; getter and setter pass straight through to the
        /// base. Order 1 puts the enable switch first in the BandLimits group.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("BandLimits")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }

        /// <summary>
        /// This returns a string, not a bool, because the Active attribute refers to it by name
        /// through "!limitMonitoringActive".
        /// </summary>
        public string limitMonitoringActive() 
        {
            // Each call reflects FunctionEnabled as it is now, so the Active attributes follow the
            // enable switch as soon as it changes.
            if (!FunctionEnabled)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        /// <summary>
        /// Order 2 places this right after the enable switch, and the Active attribute ties it to
        /// limitMonitoringActive like every limit field.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("BandLimits")]
        [Order(2)]
        [Active("!limitMonitoringActive")]
        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set
            {
                // The setter raises PropertyChanged on every assignment, including one that does
                // not change the value.
                _limitSuppressionEnabled = value;
                RaisePropertyChanged("LimitSuppressionEnabled");
            }
        }

        /// <summary>
        /// Referenced as "!BandMeasuringRangeMin" by every limit's RangeValidator; without a feeder
        /// the range falls back to 0.
        /// </summary>
        public double BandMeasuringRangeMin
        {
            get
            {
                if (feeder == null)
                    return 0;

                return feeder.BandMeasuringRangeMin;
            }
        }

        /// <summary>
        /// Serves as the upper bound of every RangeValidator and as the base of SetDefaultLimits;
        /// without a feeder it is 0, so the defaults become 0 as well.
        /// </summary>
        public double BandMeasuringRangeMax
        {
            get
            {
                if (feeder == null)
                    return 0;

                return feeder.BandMeasuringRangeMax;
            }
        }

        /// <summary>
        /// Limit suppression starts enabled for a new output, and ReadFromContainer overwrites it
        /// only when blocks are read.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        /// <summary>
        /// Backing fields start at 0 until SetDefaultLimits or ReadFromContainer assigns them.
        /// </summary>
        private float _band1AlertLimit;

        /// <summary>
        /// Alert limits use Order 20 times the band number, e.g. 80 for band 4, so each alert
        /// follows its band's danger field.
        /// </summary>
        [DisplayName("lblBand1AlertLimit")]
        [Group("BandLimits")]
        [Order(20)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1AlertLimit
        {
            get { return _band1AlertLimit; }
            set
            {
                _band1AlertLimit = value;
                RaisePropertyChanged("Band1AlertLimit");
            }
        }

        private float _band1DangerLimit;

        /// <summary>
        /// The danger limits carry lower Order values than the alert limits, e.g. 10 for band 1
        /// danger and 20 for band 1 alert, so each band shows danger before alert. The limits are
        /// validated only against the measuring range; their relation to each other is checked in
        /// CheckDangerGreaterAlertLimits.
        /// </summary>
        [DisplayName("lblBand1DangerLimit")]
        [Group("BandLimits")]
        [Order(10)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band1DangerLimit
        {
            get { return _band1DangerLimit; }
            set
            {
                _band1DangerLimit = value;
                RaisePropertyChanged("Band1DangerLimit");
            }
        }

        private float _band2AlertLimit;

        /// <summary>
        /// Band 2 alert uses Order 40, one step after band 2 danger at 30, keeping both fields of a
        /// band together.
        /// </summary>
        [DisplayName("lblBand2AlertLimit")]
        [Group("BandLimits")]
        [Order(40)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2AlertLimit
        {
            get { return _band2AlertLimit; }
            set
            {
                _band2AlertLimit = value;
                RaisePropertyChanged("Band2AlertLimit");
            }
        }

        private float _band2DangerLimit;

        /// <summary>
        /// Danger limits use Order 20 times the band number minus 10, e.g. 30 for band 2.
        /// </summary>
        [DisplayName("lblBand2DangerLimit")]
        [Group("BandLimits")]
        [Order(30)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2DangerLimit
        {
            get { return _band2DangerLimit; }
            set
            {
                _band2DangerLimit = value;
                RaisePropertyChanged("Band2DangerLimit");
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
            get { return _band3AlertLimit; }
            set
            {
                _band3AlertLimit = value;
                RaisePropertyChanged("Band3AlertLimit");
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
            get { return _band3DangerLimit; }
            set
            {
                _band3DangerLimit = value;
                RaisePropertyChanged("Band3DangerLimit");
            }
        }

        private float _band4AlertLimit;

        /// <summary>
        /// Band 4 follows the same Order rule: danger at 70, alert at 80.
        /// </summary>
        [DisplayName("lblBand4AlertLimit")]
        [Group("BandLimits")]
        [Order(80)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4AlertLimit
        {
            get { return _band4AlertLimit; }
            set
            {
                _band4AlertLimit = value;
                RaisePropertyChanged("Band4AlertLimit");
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
            get { return _band4DangerLimit; }
            set
            {
                _band4DangerLimit = value;
                RaisePropertyChanged("Band4DangerLimit");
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
            get { return _band5AlertLimit; }
            set
            {
                _band5AlertLimit = value;
                RaisePropertyChanged("Band5AlertLimit");
            }
        }

        private float _band5DangerLimit;

        /// <summary>
        /// Band 5 danger uses Order 90, just before band 5 alert at 100.
        /// </summary>
        [DisplayName("lblBand5DangerLimit")]
        [Group("BandLimits")]
        [Order(90)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5DangerLimit
        {
            get { return _band5DangerLimit; }
            set
            {
                _band5DangerLimit = value;
                RaisePropertyChanged("Band5DangerLimit");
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
            get { return _band6AlertLimit; }
            set
            {
                _band6AlertLimit = value;
                RaisePropertyChanged("Band6AlertLimit");
            }
        }

        private float _band6DangerLimit;

        /// <summary>
        /// Band 6 danger uses Order 110; its alert at 120 follows directly.
        /// </summary>
        [DisplayName("lblBand6DangerLimit")]
        [Group("BandLimits")]
        [Order(110)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6DangerLimit
        {
            get { return _band6DangerLimit; }
            set
            {
                _band6DangerLimit = value;
                RaisePropertyChanged("Band6DangerLimit");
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
            get { return _band7AlertLimit; }
            set
            {
                _band7AlertLimit = value;
                RaisePropertyChanged("Band7AlertLimit");
            }
        }

        private float _band7DangerLimit;

        /// <summary>
        /// Band 7 danger uses Order 130 and band 7 alert 140.
        /// </summary>
        [DisplayName("lblBand7DangerLimit")]
        [Group("BandLimits")]
        [Order(130)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7DangerLimit
        {
            get { return _band7DangerLimit; }
            set
            {
                _band7DangerLimit = value;
                RaisePropertyChanged("Band7DangerLimit");
            }
        }

        private float _band8AlertLimit;

        [DisplayName("lblBand8AlertLimit")]
        [Group("BandLimits")]
        [Order(160)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8AlertLimit
        {
            get { return _band8AlertLimit; }
            set
            {
                _band8AlertLimit = value;
                RaisePropertyChanged("Band8AlertLimit");
            }
        }

        private float _band8DangerLimit;

        /// <summary>
        /// Band 8 danger at Order 150 and alert at 160 close the group.
        /// </summary>
        [DisplayName("lblBand8DangerLimit")]
        [Group("BandLimits")]
        [Order(150)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8DangerLimit
        {
            get { return _band8DangerLimit; }
            set
            {
                _band8DangerLimit = value;
                RaisePropertyChanged("Band8DangerLimit");
            }
        }

        /// <summary>
        /// Equal limits pass; only a danger limit strictly below its alert limit is reported. Both
        /// properties of each failing band are added, and null means every band passes.
        /// </summary>
        [CrossCheckMethod]
        public CommonDAVFramework.Helper.CheckResult CheckDangerGreaterAlertLimits()
        {
            // The result object is always created, but it is returned only if at least one band
            // fails.
            var res = new CommonDAVFramework.Helper.CheckResult();
            // One shared message covers all failing bands, and string.Format with no arguments
            // returns the localized text unchanged.
            res.Message = string.Format(PropertyHelper.GetLocalizedString("lblDangerAlarmMustBeGreaterThanAlertAlarm",
                                                                          "CommonProfileModule"));

            // E.g. danger 5 and alert 6 add both band 1 properties; danger 6 and alert 6 pass. A
            // band's limits are never compared with another band's.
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

            // Any failing band makes the whole result non-null; with none, the method returns
            // null.
            if (res.PropertyInfos.Count > 0)
                return res;

            return null;
        }
    }
}
