/*
 * Edits the alert and danger limits for eight energy-in-band values and turns them into blocks of
 * a device container for one digital output. WriteToContainer allocates sixteen Monitoring blocks,
 * one alert and one danger per band, and two OR logic blocks whose results become AlertSource and
 * DangerSource. It also writes UI widget and OPC status metadata. ReadFromContainer reverses this:
 * it pulls the limits back out of the tagged blocks and throws if any fixed block field differs
 * from what WriteToContainer would have set. The constructor must set the tag, which both paths
 * use to find their blocks, before either runs. A change detector then records the loaded values
 * as the baseline for HasChanges.
 */
using DravaRia.AtgCommunication;
using Prism.Mvvm;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using IBandAnalysis = DixonProfileModule.Interfaces.IBandAnalysis;
using GenericUIModule.WidgetDescription;
using CommonUIInterfaces.I18n;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using CommonDeviceInterface.LogEvent;
using LimitHelper = DixonProfileModule.Common.LimitHelper;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// View model for one energy-in-band limits subpart of a digital output, fed by an
    /// IBandAnalysis and configured through IEnergyInBandLimitsSettings. Its Number, 1 or 2,
    /// selects the block tag and the event IDs it uses.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class EnergyInBandLimitsDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IBandAnalysis, IEnergyInBandLimitsSettings>
    {
        /// <summary>
        /// Tag stamped on every block this subpart allocates and used as the filter when reading
        /// them back. InitBlockAddresses sets it from Number; for any Number other than 1 or 2 it
        /// stays 0.
        /// </summary>
        protected ushort tag;

        protected const int AlertOr = 0;
        protected const int DangerOr = 1;

        /// <summary>
        /// Indices into the sixteen-element Monitoring array: alert band N sits at N-1 (0..7).
        /// WriteToContainer, ReadFromContainer and the metadata writers all assume this layout.
        /// </summary>
        protected const int AlertBand1 = 0;
        protected const int AlertBand2 = 1;
        protected const int AlertBand3 = 2;
        protected const int AlertBand4 = 3;
        protected const int AlertBand5 = 4;
        protected const int AlertBand6 = 5;
        protected const int AlertBand7 = 6;
        protected const int AlertBand8 = 7;
        /// <summary>
        /// Danger band N sits at 8+N-1 (8..15), directly after the eight alert blocks. For example,
        /// DangerBand3 is 10, the same block ApplyOPCMetaDataToContainer reaches with dangerI = 8 +
        /// 2.
        /// </summary>
        protected const int DangerBand1 = 8;
        protected const int DangerBand2 = 9;
        protected const int DangerBand3 = 10;
        protected const int DangerBand4 = 11;
        protected const int DangerBand5 = 12;
        protected const int DangerBand6 = 13;
        protected const int DangerBand7 = 14;
        protected const int DangerBand8 = 15;


        /// <summary>
        /// Tracks FunctionEnabled, all sixteen limits and LimitSuppressionEnabled against a stored
        /// baseline and pushes the result into HasChanges. The baseline is reset after each
        /// ReadFromContainer.
        /// </summary>
        private ChangeDetector<EnergyInBandLimitsDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// Label key for the display name parts; it is the same key as LocalizationLabels[0].
        /// </summary>
        public override string[] DisplayNameLblParts
        {
            get
            {
                return new[] { "lblEnergyInBandAnalysis" };
            }
        }

        /// <summary>
        /// Label keys by position: index 0 is the constructor's DisplayName, index 1 the widget
        /// label in WriteMetaDataToContainer, and index 3 the label handed to the limit-suppression
        /// metadata. Reordering this array changes all three.
        /// </summary>
        public virtual string[] LocalizationLabels
        {
            get
            {
                return new[]
                {
                "lblEnergyInBandAnalysis",
                "lblEnergyInBands",
                "lblEnergyInBandLimits",
                "lblEnergyInBandAnalysisAbbrev"
            };
            }
        }

        /// <summary>
        /// Written as a pattern with ^ and $ anchors around BandLimits, the group name carried by
        /// this class's property attributes.
        /// </summary>
        public override string Group
        {
            get
            {
                return "^BandLimits$";
            }
        }

        /// <summary>
        /// The function counts as available only while the feeder reports its energy-in-band
        /// analysis as active.
        /// </summary>
        protected override bool IsFunctionAvailable(IBandAnalysis feeder)
        {
            return feeder.EnergyInBandAnalysisActiv;
        }

        /// <summary>
        /// Relays the feeder's availability changes. This happens only when the feeder also
        /// implements INotifyPropertyChanged; otherwise a later change of EnergyInBandAnalysisActiv
        /// is not passed on. The handler stays attached for the feeder's lifetime.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IBandAnalysis feeder)
        {
            var feed = feeder as INotifyPropertyChanged;
            if (feed != null)
            {
                feed.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "EnergyInBandAnalysisActiv")
                    {
                        RaiseIsFunctionAvailableChanged();
                    }
                };
            }
        }

        /// <summary>
        /// Configures a Monitoring block as an upper-limit check on one band value. The lower side
        /// is pinned to float.MinValue with zero hysteresis, so only the upper threshold can trip.
        /// Every field set here has a matching test in CheckMonitoring, so changing a value here
        /// without changing it there makes ReadFromContainer throw on containers this class wrote
        /// itself.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // Fixed lower-side values. CheckMonitoring compares against these exact constants.
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            blk.Threshold.Processvaluemax = int.MaxValue;

            // The user's limit becomes the upper threshold. Callers always pass 0f for hysteresis,
            // so the block trips and clears at the same value.
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;

            // The data source is the band value under test. The status source is the feeder's
            // MeasurementNotOkSource, the same for all sixteen blocks.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            // Latching stays off and the reset-latch address is all zeros. CheckMonitoring rejects
            // a block where either differs.
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Validation counterpart of SetMonitoring, called while reading. It compares every field
        /// against the expected value and throws ProfileConstandException naming the first field
        /// that differs, so later fields are not checked once one fails.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            // When ProfileHelper.checkInactive() returns true, no comparison is made and the block
            // is accepted as it is.
            if (ProfileHelper.checkInactive())
                return;

            // Floats are compared with exact equality. This works because SetMonitoring stores the
            // same constants and caller-supplied values unchanged.
            if (blk.Threshold.Lowerhysteresisvalue != 0)
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");

            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");

            if (blk.Threshold.Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Threshold.Processvaluemax");

            if (blk.Threshold.Upperlimitvalue != threshold)
                throw new ProfileConstandException("Threshold.Upperlimitvalue");

            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");

            // BlockAddress values are compared with the != operator. For a changed data or status
            // source on the feeder, for example a band moved to another address, reading an older
            // container throws here.
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");

            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");

            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
                throw new ProfileConstandException("Monitoring.Resetlatchfct");

            if (blk.Enablelatching)
                throw new ProfileConstandException("Monitoring.Enablelatching");

            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
        }

        /// <summary>
        /// Three cases are handled. Available and enabled builds all blocks and full metadata.
        /// Available but disabled writes only placeholder metadata at priority 2. Unavailable
        /// writes nothing at all, not even the Enabled flag.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // ReadFromContainer fetches this same BasisInfo block with the same arguments. The
            // Enabled flag stored here is the value read back there.
            BasisInfo binfo = container.GetBlock<BasisInfo>(DangerBand3, 1);
            if (FunctionAvailable && FunctionEnabled)
            {
                // The key contains Number, so outputs 1 and 2 keep separate flags, for example
                // "EIBL-DOut1.Enabled". Only true is ever written here; a missing key reads back
                // as disabled.
                binfo.SetValue("EIBL-DOut" + Number + ".Enabled", true);

                // Event-capture block whose Datasource slots are filled below with the combined
                // alert and danger addresses.
                DataCaptureEvt dCapture = container.GetBlock<DataCaptureEvt>(97, 1);

                // Two OR blocks tagged for this output: element 0 collects the alert results,
                // element 1 the danger results. ReadFromContainer finds them by the same first
                // argument and tag, and expects the same order.
                LogicBlock[] lgOr = ProfileHelper.AllocBlocks<LogicBlock>(container, DangerBand6, 2, x => x.Tag = tag);
                LogicBlock alertOr = lgOr[0];
                LogicBlock dangerOr = lgOr[1];

                // Sixteen Monitoring blocks tagged for this output, laid out as described at the
                // AlertBand/DangerBand constants. ReadFromContainer looks them up with the same
                // first argument and tag.
                Monitoring[] monitoringBlks = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 16, x => x.Tag = tag);
                Monitoring monitoringAlert0 = monitoringBlks[0];
                Monitoring monitoringAlert1 = monitoringBlks[1];
                Monitoring monitoringAlert2 = monitoringBlks[2];
                Monitoring monitoringAlert3 = monitoringBlks[3];
                Monitoring monitoringAlert4 = monitoringBlks[4];
                Monitoring monitoringAlert5 = monitoringBlks[5];
                Monitoring monitoringAlert6 = monitoringBlks[6];
                Monitoring monitoringAlert7 = monitoringBlks[7];
                Monitoring monitoringDanger0 = monitoringBlks[8];
                Monitoring monitoringDanger1 = monitoringBlks[9];
                Monitoring monitoringDanger2 = monitoringBlks[10];
                Monitoring monitoringDanger3 = monitoringBlks[11];
                Monitoring monitoringDanger4 = monitoringBlks[12];
                Monitoring monitoringDanger5 = monitoringBlks[13];
                Monitoring monitoringDanger6 = monitoringBlks[14];
                Monitoring monitoringDanger7 = monitoringBlks[15];

                // Alert blocks 0..7 watch bands 1..8 against the alert limits. All of them share
                // MeasurementNotOkSource as status and the current LimitSuppressionEnabled
                // setting.
                SetMonitoring(monitoringAlert0, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert1, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert2, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert3, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert4, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert5, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert6, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringAlert7, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0f, LimitSuppressionEnabled);

                // Danger blocks 8..15 watch the same eight band sources as the alert blocks, each
                // against its danger limit.
                SetMonitoring(monitoringDanger0, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger1, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger2, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger3, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger4, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger5, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger6, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0f, LimitSuppressionEnabled);
                SetMonitoring(monitoringDanger7, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0f, LimitSuppressionEnabled);

                // The alert OR takes the eight alert results without inversion, so any single band
                // over its alert limit drives the combined alert.
                LogicBlockHelper.SetOr(alertOr, LogicBlockHelper.InversionEnum.None,
                        monitoringAlert0.Address.GetValueAddr(),
                        monitoringAlert1.Address.GetValueAddr(),
                        monitoringAlert2.Address.GetValueAddr(),
                        monitoringAlert3.Address.GetValueAddr(),
                        monitoringAlert4.Address.GetValueAddr(),
                        monitoringAlert5.Address.GetValueAddr(),
                        monitoringAlert6.Address.GetValueAddr(),
                        monitoringAlert7.Address.GetValueAddr());

                // Same for danger: any band above its danger limit sets the combined danger
                // result. CheckOr in ReadFromContainer expects exactly these inputs in this order.
                LogicBlockHelper.SetOr(dangerOr, LogicBlockHelper.InversionEnum.None,
                        monitoringDanger0.Address.GetValueAddr(),
                        monitoringDanger1.Address.GetValueAddr(),
                        monitoringDanger2.Address.GetValueAddr(),
                        monitoringDanger3.Address.GetValueAddr(),
                        monitoringDanger4.Address.GetValueAddr(),
                        monitoringDanger5.Address.GetValueAddr(),
                        monitoringDanger6.Address.GetValueAddr(),
                        monitoringDanger7.Address.GetValueAddr()
                    );

                // The two OR results become the subpart's published alert and danger sources,
                // which the event capture below and the rest of the output use.
                AlertSource = alertOr.Address.GetValueAddr();
                DangerSource = dangerOr.Address.GetValueAddr();

                // EventCapture
                switch (Number)
                {
                    // Each Number has its own pair of event IDs; EventIdHelper maps each ID to a
                    // slot in the capture's Datasource. ApplyOPCMetaDataToContainer uses the same
                    // IDs per Number. Any Number other than 1 or 2 leaves the capture untouched.
                    case 1:
                        dCapture.Datasource[EventIdHelper.GetIDEventIndex(769)] = AlertSource;
                        dCapture.Datasource[EventIdHelper.GetIDEventIndex(1025)] = DangerSource;
                        break;
                    case 2:
                        dCapture.Datasource[EventIdHelper.GetIDEventIndex(770)] = AlertSource;
                        dCapture.Datasource[EventIdHelper.GetIDEventIndex(1026)] = DangerSource;
                        break;
                }

                // Runs after AlertSource and DangerSource are set, so the log events added here
                // can see the new sources.
                AddLogEvents(container);

                // Full metadata, with the allocated blocks passed so that state and threshold
                // entries point at live block values.
                WriteMetaDataToContainer(container, monitoringBlks, alertOr, dangerOr);
            }
            else if (FunctionAvailable)
            {
                // Available but disabled: with null blocks the metadata shows constant false alarm
                // states. Priority 2 is used instead of the default 1.
                WriteMetaDataToContainer(container, null, null, null, priority: 2);
            }
        }

        /// <summary>
        /// Builds the GUI widget metadata for all eight bands. It then lets
        /// ApplyOPCMetaDataToContainer add the OPC part to the same document and writes the
        /// document back once. A null monitoringBlks selects the placeholder form; alertOr and
        /// dangerOr may then also be null.
        /// </summary>
        protected virtual void WriteMetaDataToContainer(AtgContainer container, Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr, int priority = 1)
        {
            // The status metadata document is read from the container, changed in memory, and
            // stored again by SetStatusMetaData at the end. Changes made after that final call
            // would be lost.
            var bsonMetaData = ProfileHelper.GetStatusMetaData(container);
            // Widget root under the feeder's GUI path, for example "<gui
            // path>.Widgets.EnergyInBandLimits". Every key below is appended to it.
            var path = feeder.MetaDataGuiPathAnalysisGap + ".Widgets.EnergyInBandLimits";
            // LocalizationLabels[1] supplies the widget's label.
            // GuiWidgetOrder.ANALYSIS_BAND_LIMITS places it among the analysis widgets.
            UIMetaDataBandsWidgetPaths.SetUiWidget(bsonMetaData, path, priority, GuiWidgetOrder.ANALYSIS_BAND_LIMITS, LocalizationLabels[1]);

            // The ".C" keys carry fixed values copied from the feeder now; the ".DS" keys carry
            // block data sources. Measuring range and unit are therefore fixed at write time.
            bsonMetaData.SetElement(path + ".MeasRangeMax.C", feeder.BandMeasuringRangeMax);
            bsonMetaData.SetElement(path + ".MeasRangeMin.C", feeder.BandMeasuringRangeMin);
            bsonMetaData.SetElement(path + ".Unit.C", feeder.EnergyInBandUnitId);
            // The validity entry gets both the feeder's data source and a true ".I" entry.
            bsonMetaData.SetElement(path + ".IsBandResultValid.DS", feeder.MeasurementNotOkBlockDataSource);
            bsonMetaData.SetElement(path + ".IsBandResultValid.I", true);

            // Band 1's measured value and frequency range are written in both modes. Only the
            // alarm entries depend on whether blocks exist. Bands 2..8 below repeat this pattern
            // with their own indices.
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("1") + ".DS", feeder.Band1BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("1") + ".C", feeder.Band1RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("1") + ".C", feeder.Band1RangeMax);

            // With blocks, the alarm state points at the monitoring block's not-OK result and the
            // threshold at its stored upper limit. The UI therefore shows the limit the device
            // actually holds, not the view model's copy.
            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand1].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand1].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand1].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("1") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand1].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                // Without blocks, both alarm states are fixed false and no threshold entries are
                // written for the band.
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("1") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("1") + ".C", false);
            }

            // Band 2 uses AlertBand2 (1) and DangerBand2 (9). Each following band shifts both
            // indices by one, up to 7 and 15 for band 8.
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("2") + ".DS", feeder.Band2BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("2") + ".C", feeder.Band2RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("2") + ".C", feeder.Band2RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand2].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand2].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand2].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("2") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand2].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("2") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("2") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("3") + ".DS", feeder.Band3BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("3") + ".C", feeder.Band3RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("3") + ".C", feeder.Band3RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand3].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand3].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand3].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("3") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand3].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("3") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("3") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("4") + ".DS", feeder.Band4BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("4") + ".C", feeder.Band4RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("4") + ".C", feeder.Band4RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand4].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand4].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand4].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("4") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand4].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("4") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("4") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("5") + ".DS", feeder.Band5BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("5") + ".C", feeder.Band5RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("5") + ".C", feeder.Band5RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand5].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand5].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand5].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("5") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand5].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("5") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("5") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("6") + ".DS", feeder.Band6BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("6") + ".C", feeder.Band6RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("6") + ".C", feeder.Band6RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand6].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand6].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand6].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("6") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand6].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("6") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("6") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("7") + ".DS", feeder.Band7BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("7") + ".C", feeder.Band7RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("7") + ".C", feeder.Band7RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand7].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand7].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand7].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("7") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand7].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("7") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("7") + ".C", false);
            }

            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_VALUE("8") + ".DS", feeder.Band8BlockDataSource);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MIN("8") + ".C", feeder.Band8RangeMin);
            bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_FREQUECY_RANGE_MAX("8") + ".C", feeder.Band8RangeMax);

            if (monitoringBlks != null)
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[AlertBand8].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_THRESHOLD("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[AlertBand8].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[DangerBand8].Index));
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_THRESHOLD("8") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[DangerBand8].Address, _Monitoring => _Monitoring._Threshold._UpperLimitValue));
            }
            else
            {
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_ALERT_ALARM_STATE("8") + ".C", false);
                bsonMetaData.SetElement(path + UIMetaDataBandsWidgetPaths.BAND_DANGER_ALARM_STATE("8") + ".C", false);
            }

            // Limit-suppression metadata is added only when blocks exist and suppression is on. It
            // is keyed to the alert block for band 1, whose Enablelimitsuppr is also the one
            // ReadFromContainer reads back.
            if (monitoringBlks != null && LimitSuppressionEnabled)
                LimitHelper.SetMetaDataLimitSuppression(bsonMetaData, feeder.MetaDataGuiPathAnalysisGap, UsedMeasureChannel, Number, monitoringBlks[0], LocalizationLabels[3]);

            // The OPC entries go into the same document before it is stored, so a single
            // SetStatusMetaData call saves both parts.
            ApplyOPCMetaDataToContainer(bsonMetaData, monitoringBlks, alertOr, dangerOr);

            ProfileHelper.SetStatusMetaData(container, bsonMetaData);
        }

        /// <summary>
        /// Writes OPC data-path entries for the eight bands plus the combined states into the given
        /// document; the caller saves it. Like the GUI metadata, a null monitoringBlks selects the
        /// constant form.
        /// </summary>
        protected virtual void ApplyOPCMetaDataToContainer(BsonDocument bson, Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr)
        {
            // Uses the feeder's data path rather than its GUI path, so these keys live in a
            // different subtree from the widget entries.
            string path = feeder.MetaDataDataPathAnalysisGap + ".Analysis";
            // The i18n manager is resolved from the global service locator on every call and used
            // only to map the feeder's unit ID.
            var _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            //Alarm
            // aktiving
            if (monitoringBlks != null) // Aktiv
            {
                bson.SetElement(path + ".AlarmEnabled.C", true);

                // Example for i = 2: keys under ".EnergyInBand3." point at alert block 2 and
                // danger block 10, matching AlertBand3 and DangerBand3.
                for (int i = 0; i < 8; i++)
                {
                    string tmpPath = path + ".EnergyInBand" + (i + 1) + ".";
                    int alertI = i;
                    int dangerI = 8 + i;

                    bson.SetElement(tmpPath + "AlertState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[alertI].Index));
                    bson.SetElement(tmpPath + "AlertLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[alertI].Address, blk => blk._Threshold._UpperLimitValue));
                    // Both limits carry the unit ID mapped by the i18n manager, so OPC readers get
                    // the unit next to each value.
                    bson.SetElement(tmpPath + "AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                    bson.SetElement(tmpPath + "DangerState.DS", MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[dangerI].Index));
                    bson.SetElement(tmpPath + "DangerLimit.DS", BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[dangerI].Address, blk => blk._Threshold._UpperLimitValue));
                    bson.SetElement(tmpPath + "DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                }

                // The combined states point at the OR results and reuse the event IDs from
                // WriteToContainer's capture switch for the same Number. Any Number other than 1
                // or 2 gets no combined entries.
                switch (Number)
                {
                    case 1:
                        // The alert pair has DS, EVT and IV entries; the danger pair below also
                        // gets IDA set to true.
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(769));
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.IV", true);

                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1025));
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.IV", true);
                        // IDA is set only on the danger state, never on the alert state.
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.IDA", true);
                        break;
                    case 2:
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.EVT", EventIdHelper.GetIDEventID(770));
                        bson.SetElement(path + ".EnergyInBandCombined.AlertState.IV", true);

                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.DS", LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1026));
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.IV", true);
                        bson.SetElement(path + ".EnergyInBandCombined.DangerState.IDA", true);
                        break;
                }
            }
            else // DeAktiv
            {
                // Inactive form: alarms are flagged disabled and each band gets constant false
                // states and 0.0f limits, while its units are still written.
                bson.SetElement(path + ".AlarmEnabled.C", false);

                for (int i = 0; i < 8; i++)
                {
                    string p = path + ".EnergyInBand" + (i + 1) + ".";

                    bson.SetElement(p + "AlertState.C", false);
                    // Unlike the widget metadata, which omits thresholds when blocks are absent,
                    // the OPC side always writes limit keys, here as constant 0.0f.
                    bson.SetElement(p + "AlertLimit.C", 0.0f);
                    bson.SetElement(p + "AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                    bson.SetElement(p + "DangerState.C", false);
                    bson.SetElement(p + "DangerLimit.C", 0.0f);
                    bson.SetElement(p + "DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
                }
            }
        }

        /// <summary>
        /// Restores the view model from a container. It reads the Enabled flag, loads defaults or
        /// the block contents, verifies the blocks against what WriteToContainer would build, and
        /// finally takes a new change-detector baseline. Any mismatch throws
        /// ProfileConstandException or, from CheckOr, whatever that helper throws.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // Same BasisInfo block and arguments as in WriteToContainer.
            BasisInfo binfo = container.GetBlock<BasisInfo>(DangerBand3, 1);

            // Reset first, so a container without this output's key counts as disabled.
            FunctionEnabled = false;

            // The key depends on Number, so output 1 never reads output 2's flag.
            if (binfo.PathExist("EIBL-DOut" + Number + ".Enabled"))
                FunctionEnabled = binfo.GetValue<bool>("EIBL-DOut" + Number + ".Enabled");

            // When disabled, all limits become defaults derived from the measuring range.
            // LimitSuppressionEnabled is not reset here and keeps its earlier value.
            if (!FunctionEnabled)
                SetDefaultLimits();

            // When enabled but not available, neither branch runs, so the limits keep whatever
            // values the view model already had.
            if (FunctionEnabled && FunctionAvailable)
            {
                // Finds the OR blocks by the same first argument and tag used in WriteToContainer.
                // Element 0 is taken as alert and element 1 as danger, the order they were
                // allocated in.
                LogicBlock[] lgOr = ProfileHelper.GetAllocBlocks<LogicBlock>(container, DangerBand6, x => x.Tag == tag);
                LogicBlock alertOr = lgOr[0];
                LogicBlock dangerOr = lgOr[1];

                // Indices 0..7 are taken as alert and 8..15 as danger, the layout WriteToContainer
                // uses. A container with fewer than sixteen tagged blocks fails on indexing.
                Monitoring[] monitoringBlks = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == tag);
                Monitoring monitoringAlert0 = monitoringBlks[0];
                Monitoring monitoringAlert1 = monitoringBlks[1];
                Monitoring monitoringAlert2 = monitoringBlks[2];
                Monitoring monitoringAlert3 = monitoringBlks[3];
                Monitoring monitoringAlert4 = monitoringBlks[4];
                Monitoring monitoringAlert5 = monitoringBlks[5];
                Monitoring monitoringAlert6 = monitoringBlks[6];
                Monitoring monitoringAlert7 = monitoringBlks[7];
                Monitoring monitoringDanger0 = monitoringBlks[8];
                Monitoring monitoringDanger1 = monitoringBlks[9];
                Monitoring monitoringDanger2 = monitoringBlks[10];
                Monitoring monitoringDanger3 = monitoringBlks[11];
                Monitoring monitoringDanger4 = monitoringBlks[12];
                Monitoring monitoringDanger5 = monitoringBlks[13];
                Monitoring monitoringDanger6 = monitoringBlks[14];
                Monitoring monitoringDanger7 = monitoringBlks[15];

                // Only the band 1 alert block's flag is read. The CheckMonitoring calls below then
                // require every other block to carry the same value.
                LimitSuppressionEnabled = monitoringAlert0.Enablelimitsuppr;
                // Limits come straight from each block's upper threshold. Any value written
                // through the setters raises its property-changed notification.
                Band1AlertLimit = monitoringAlert0.Threshold.Upperlimitvalue;
                Band2AlertLimit = monitoringAlert1.Threshold.Upperlimitvalue;
                Band3AlertLimit = monitoringAlert2.Threshold.Upperlimitvalue;
                Band4AlertLimit = monitoringAlert3.Threshold.Upperlimitvalue;
                Band5AlertLimit = monitoringAlert4.Threshold.Upperlimitvalue;
                Band6AlertLimit = monitoringAlert5.Threshold.Upperlimitvalue;
                Band7AlertLimit = monitoringAlert6.Threshold.Upperlimitvalue;
                Band8AlertLimit = monitoringAlert7.Threshold.Upperlimitvalue;

                Band1DangerLimit = monitoringDanger0.Threshold.Upperlimitvalue;
                Band2DangerLimit = monitoringDanger1.Threshold.Upperlimitvalue;
                Band3DangerLimit = monitoringDanger2.Threshold.Upperlimitvalue;
                Band4DangerLimit = monitoringDanger3.Threshold.Upperlimitvalue;
                Band5DangerLimit = monitoringDanger4.Threshold.Upperlimitvalue;
                Band6DangerLimit = monitoringDanger5.Threshold.Upperlimitvalue;
                Band7DangerLimit = monitoringDanger6.Threshold.Upperlimitvalue;
                Band8DangerLimit = monitoringDanger7.Threshold.Upperlimitvalue;

                // Each block is checked against the feeder's current sources, zero hysteresis and
                // the shared suppression flag. The threshold argument is the limit just read from
                // that block.
                CheckMonitoring(monitoringAlert0, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert1, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert2, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert3, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert4, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert5, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert6, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlert7, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8AlertLimit, 0, LimitSuppressionEnabled);

                CheckMonitoring(monitoringDanger0, feeder.Band1Source, feeder.MeasurementNotOkSource, Band1DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger1, feeder.Band2Source, feeder.MeasurementNotOkSource, Band2DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger2, feeder.Band3Source, feeder.MeasurementNotOkSource, Band3DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger3, feeder.Band4Source, feeder.MeasurementNotOkSource, Band4DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger4, feeder.Band5Source, feeder.MeasurementNotOkSource, Band5DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger5, feeder.Band6Source, feeder.MeasurementNotOkSource, Band6DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger6, feeder.Band7Source, feeder.MeasurementNotOkSource, Band7DangerLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDanger7, feeder.Band8Source, feeder.MeasurementNotOkSource, Band8DangerLimit, 0, LimitSuppressionEnabled);

                // Verifies that each OR still combines exactly the eight matching monitoring
                // results, without inversion, in this order.
                LogicBlockHelper.CheckOr(alertOr, LogicBlockHelper.InversionEnum.None,
                        monitoringAlert0.Address.GetValueAddr(),
                        monitoringAlert1.Address.GetValueAddr(),
                        monitoringAlert2.Address.GetValueAddr(),
                        monitoringAlert3.Address.GetValueAddr(),
                        monitoringAlert4.Address.GetValueAddr(),
                        monitoringAlert5.Address.GetValueAddr(),
                        monitoringAlert6.Address.GetValueAddr(),
                        monitoringAlert7.Address.GetValueAddr());

                LogicBlockHelper.CheckOr(dangerOr, LogicBlockHelper.InversionEnum.None,
                        monitoringDanger0.Address.GetValueAddr(),
                        monitoringDanger1.Address.GetValueAddr(),
                        monitoringDanger2.Address.GetValueAddr(),
                        monitoringDanger3.Address.GetValueAddr(),
                        monitoringDanger4.Address.GetValueAddr(),
                        monitoringDanger5.Address.GetValueAddr(),
                        monitoringDanger6.Address.GetValueAddr(),
                        monitoringDanger7.Address.GetValueAddr()
                    );

                // Republishes the OR outputs as this subpart's sources, the same as
                // WriteToContainer does.
                AlertSource = alertOr.Address.GetValueAddr();
                DangerSource = dangerOr.Address.GetValueAddr();
            }

            // Runs on every path, whether disabled or failed-available, so the values now present,
            // including defaults, become the unchanged baseline and HasChanges goes false.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Starts true, so a new subpart that was never read from a container has suppression on.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        /// <summary>
        /// The base constructor runs first. The tag and change detector are then set up here before
        /// any read or write can use them.
        /// </summary>
        public EnergyInBandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number)
            : base(feeder, configs, number)
        {
            // Display name from the first localization label in this module's resources.
            DisplayName = PropertyHelper.GetLocalizedString(LocalizationLabels[0], "DixonProfileModule");

            // Must run before ReadFromContainer or WriteToContainer, which find and stamp blocks
            // by tag.
            InitBlockAddresses();
            InitChangeDetector();

            // Relays range and unit changes from the base class's feeder field. With a null feeder
            // no handler is attached, and the range and unit properties return their fallback
            // values.
            if (this.feeder != null)
                this.feeder.PropertyChanged += Feeder_PropertyChanged;
        }

        /// <summary>
        /// Re-raises feeder changes under this view model's own property names, so bindings to
        /// BandMeasuringRangeMin/Max and BandUnit see them. Other feeder properties are ignored.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BandMeasuringRangeMin":
                    RaisePropertyChanged("BandMeasuringRangeMin");
                    break;
                case "BandMeasuringRangeMax":
                    RaisePropertyChanged("BandMeasuringRangeMax");
                    break;
                // The feeder's name differs from the exposed one: EnergyInBandUnitId surfaces as
                // BandUnit.
                case "EnergyInBandUnitId":
                    RaisePropertyChanged("BandUnit");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Registers every user-editable property with the detector. A property left out here never
        /// marks the view model as changed.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<EnergyInBandLimitsDigitalOutputSubpartViewModel>(this);
            // The detector reports through this callback rather than setting HasChanges directly.
            _changeDetector.SetHasChanges = x => HasChanges = x;
            // FunctionEnabled is tracked alongside the limits, so toggling the output alone counts
            // as a change.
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
            // The suppression flag is tracked too, even though it is stored only in the monitoring
            // blocks.
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            // Takes the initial baseline from the constructor's values. ReadFromContainer takes a
            // new one after loading.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Picks this output's block tag from Number: 1 gives 0x0091, 2 gives 0x0092, anything else
        /// leaves 0.
        /// </summary>
        private void InitBlockAddresses()
        {
            switch (Number)
            {
                case 1:
                    tag = 0x0091;
                    break;
                case 2:
                    tag = 0x0092;
                    break;
            }
        }

        /// <summary>
        /// Sets danger limits to 80 % and alert limits to 60 % of the feeder's maximum band range.
        /// For example, a maximum of 10 gives 8 for danger and 6 for alert, so the danger ≥ alert
        /// cross-checks pass. With no feeder the maximum reads 0 and every limit becomes 0.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // The product is computed in double and then narrowed to float.
            Band1DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band2DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band3DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band4DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band5DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band6DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band7DangerLimit = (float)(BandMeasuringRangeMax * 0.8);
            Band8DangerLimit = (float)(BandMeasuringRangeMax * 0.8);

            // Alert defaults stay below the danger defaults as long as the maximum is positive;
            // with a negative maximum, 0.6 × max would exceed 0.8 × max.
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
        /// The measure channel comes from the feeder. It is also passed to the limit-suppression
        /// metadata in WriteMetaDataToContainer.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel
        {
            get
            {
                return feeder.MeasureChannelAnalysisGap;
            }
        }

        /// <summary>
        /// Log event IDs for limit suppression switching on and off; this output uses the analysis
        /// variants.
        /// </summary>
        public override ushort EventIdLimitSupressionActive
        {
            get { return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS.Id; }
        }

        public override ushort EventIdLimitSupressionInactive
        {
            get { return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS.Id; }
        }

        /// <summary>
        /// Unit ID shown with each limit. It is an empty string when there is no feeder.
        /// </summary>
        public string BandUnit
        {
            get
            {
                if (feeder == null) return "";
                return feeder.EnergyInBandUnitId;
            }
        }

        /// <summary>
        /// Only forwards to the base class; the override exists so the display attributes can sit
        /// on this property.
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
        /// Returns the strings "true" and "false" rather than a bool; the Active attributes on the
        /// properties below refer to this method by name.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (!FunctionEnabled)
                return "false";
            return "true";
        }

        /// <summary>
        /// Stored locally and written into every monitoring block. The setter raises a change even
        /// when the value is the same.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("BandLimits")]
        [Order(2)]
        [Active("!limitMonitoringActive")]
        public override bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            // Changing this only updates the view model; the blocks change on the next
            // WriteToContainer.
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged("LimitSuppressionEnabled");
            }
        }

        /// <summary>
        /// Lower bound named by each limit's RangeValidator; 0 without a feeder.
        /// </summary>
        public double BandMeasuringRangeMin
        {
            get
            {
                if (feeder == null) return 0;
                return feeder.BandMeasuringRangeMin;
            }
        }

        /// <summary>
        /// Upper bound for the RangeValidators and the base for SetDefaultLimits; 0 without a
        /// feeder.
        /// </summary>
        public double BandMeasuringRangeMax
        {
            get
            {
                if (feeder == null) return 0;
                return feeder.BandMeasuringRangeMax;
            }
        }

        /// <summary>
        /// Order values interleave the bands: each band's danger limit takes an odd multiple of ten
        /// (10, 30, …) and its alert limit the next one (20, 40, …), so danger is listed before
        /// alert in every band.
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
            set { _band1AlertLimit = value; RaisePropertyChanged("Band1AlertLimit"); }
        }
        private float _band1AlertLimit;

        /// <summary>
        /// Band 1's danger limit at Order 10, listed just before its alert limit at Order 20.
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
            set { _band1DangerLimit = value; RaisePropertyChanged("Band1DangerLimit"); }
        }
        private float _band1DangerLimit;

        [DisplayName("lblBand2AlertLimit")]
        [Group("BandLimits")]
        [Order(40)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2AlertLimit
        {
            get { return _band2AlertLimit; }
            set { _band2AlertLimit = value; RaisePropertyChanged("Band2AlertLimit"); }
        }
        private float _band2AlertLimit;

        [DisplayName("lblBand2DangerLimit")]
        [Group("BandLimits")]
        [Order(30)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band2DangerLimit
        {
            get { return _band2DangerLimit; }
            set { _band2DangerLimit = value; RaisePropertyChanged("Band2DangerLimit"); }
        }
        private float _band2DangerLimit;

        [DisplayName("lblBand3AlertLimit")]
        [Group("BandLimits")]
        [Order(60)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3AlertLimit
        {
            get { return _band3AlertLimit; }
            set { _band3AlertLimit = value; RaisePropertyChanged("Band3AlertLimit"); }
        }
        private float _band3AlertLimit;

        [DisplayName("lblBand3DangerLimit")]
        [Group("BandLimits")]
        [Order(50)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band3DangerLimit
        {
            get { return _band3DangerLimit; }
            set { _band3DangerLimit = value; RaisePropertyChanged("Band3DangerLimit"); }
        }
        private float _band3DangerLimit;

        [DisplayName("lblBand4AlertLimit")]
        [Group("BandLimits")]
        [Order(80)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4AlertLimit
        {
            get { return _band4AlertLimit; }
            set { _band4AlertLimit = value; RaisePropertyChanged("Band4AlertLimit"); }
        }
        private float _band4AlertLimit;

        [DisplayName("lblBand4DangerLimit")]
        [Group("BandLimits")]
        [Order(70)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band4DangerLimit
        {
            get { return _band4DangerLimit; }
            set { _band4DangerLimit = value; RaisePropertyChanged("Band4DangerLimit"); }
        }
        private float _band4DangerLimit;

        [DisplayName("lblBand5AlertLimit")]
        [Group("BandLimits")]
        [Order(100)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5AlertLimit
        {
            get { return _band5AlertLimit; }
            set { _band5AlertLimit = value; RaisePropertyChanged("Band5AlertLimit"); }
        }
        private float _band5AlertLimit;

        [DisplayName("lblBand5DangerLimit")]
        [Group("BandLimits")]
        [Order(90)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band5DangerLimit
        {
            get { return _band5DangerLimit; }
            set { _band5DangerLimit = value; RaisePropertyChanged("Band5DangerLimit"); }
        }
        private float _band5DangerLimit;

        [DisplayName("lblBand6AlertLimit")]
        [Group("BandLimits")]
        [Order(120)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6AlertLimit
        {
            get { return _band6AlertLimit; }
            set { _band6AlertLimit = value; RaisePropertyChanged("Band6AlertLimit"); }
        }
        private float _band6AlertLimit;

        [DisplayName("lblBand6DangerLimit")]
        [Group("BandLimits")]
        [Order(110)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band6DangerLimit
        {
            get { return _band6DangerLimit; }
            set { _band6DangerLimit = value; RaisePropertyChanged("Band6DangerLimit"); }
        }
        private float _band6DangerLimit;

        [DisplayName("lblBand7AlertLimit")]
        [Group("BandLimits")]
        [Order(140)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7AlertLimit
        {
            get { return _band7AlertLimit; }
            set { _band7AlertLimit = value; RaisePropertyChanged("Band7AlertLimit"); }
        }
        private float _band7AlertLimit;

        [DisplayName("lblBand7DangerLimit")]
        [Group("BandLimits")]
        [Order(130)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band7DangerLimit
        {
            get { return _band7DangerLimit; }
            set { _band7DangerLimit = value; RaisePropertyChanged("Band7DangerLimit"); }
        }
        private float _band7DangerLimit;

        [DisplayName("lblBand8AlertLimit")]
        [Group("BandLimits")]
        [Order(160)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8AlertLimit
        {
            get { return _band8AlertLimit; }
            set { _band8AlertLimit = value; RaisePropertyChanged("Band8AlertLimit"); }
        }
        private float _band8AlertLimit;

        [DisplayName("lblBand8DangerLimit")]
        [Group("BandLimits")]
        [Order(150)]
        [RangeValidator(Min = "!BandMeasuringRangeMin", Max = "!BandMeasuringRangeMax")]
        [Unit("!BandUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float Band8DangerLimit
        {
            get { return _band8DangerLimit; }
            set { _band8DangerLimit = value; RaisePropertyChanged("Band8DangerLimit"); }
        }
        private float _band8DangerLimit;

        /// <summary>
        /// Shared cross-check. It evaluates both lambdas and returns null when danger ≥ alert,
        /// equality included. Otherwise it returns a result naming both properties and a localized
        /// message. Example: alert 6 and danger 5 give a result; alert 6 and danger 6 give null.
        /// </summary>
        public CheckResult CheckDangerGreaterAlertXLimits(Expression<Func<float>> alertPropertySource, Expression<Func<float>> dangerPropertySource)
        {
            // Compiling the expression trees lets the same arguments serve both as value getters
            // and, below, as property references.
            var alertCompiled = alertPropertySource.Compile();
            var dangerCompiled = dangerPropertySource.Compile();
            // A NaN on either side makes the comparison false, so no result is returned.
            if (dangerCompiled() < alertCompiled())
            {
                // Both property infos are added, alert first and danger second, so either field
                // can be marked.
                var checkRes = new CheckResult();

                var alertPropInfo = PropertyHelper.GetProperty(alertPropertySource);
                var dangerPropInfo = PropertyHelper.GetProperty(dangerPropertySource);
                checkRes.PropertyInfos.Add(alertPropInfo);
                checkRes.PropertyInfos.Add(dangerPropInfo);

                var nameAlert = PropertyHelper.GetDisplayName(alertPropertySource, "DixonProfileModule");
                var nameDanger = PropertyHelper.GetDisplayName(dangerPropertySource, "DixonProfileModule");

                // The format string gets the danger name first and the alert name second.
                checkRes.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "DixonProfileModule"), nameDanger, nameAlert);
                return checkRes;
            }

            // Null means the check passed.
            return null;
        }

        /// <summary>
        /// Each band has its own CrossCheckMethod wrapper, pairing that band's alert and danger
        /// properties for the shared check.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert1Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band1AlertLimit, () => Band1DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert2Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band2AlertLimit, () => Band2DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert3Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band3AlertLimit, () => Band3DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert4Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band4AlertLimit, () => Band4DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert5Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band5AlertLimit, () => Band5DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert6Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band6AlertLimit, () => Band6DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert7Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band7AlertLimit, () => Band7DangerLimit);
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlert8Limits()
        {
            return CheckDangerGreaterAlertXLimits(() => Band8AlertLimit, () => Band8DangerLimit);
        }

        /// <summary>
        /// The output is enabled by its settings entry's EnableEnergyInBandLimitsDigitalOutput
        /// flag.
        /// </summary>
        protected override bool IsFunctionEnabled(IEnergyInBandLimitsSettings config)
        {
            return config.EnableEnergyInBandLimitsDigitalOutput;
        }
    }
}
