/*
 * Builds the Dixon3 digital-output page: six regular outputs on channels 1 to 6, ten Modbus
 * outputs on channels 7 to 16, the config view, and the configuration report rows. Regular outputs
 * receive every feeder measurement and the CJC view model. Modbus outputs receive the measurements
 * without any ChannelOKScalarMeasurement, and no CJC view model. GetReportItems walks Outputs,
 * adding one header row for limit suppression and then a group of rows per output. Which rows
 * appear depends on the selected source and on which limits are active.
 */
namespace QuariLix.Profile
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using CommonAdministrativeInterface.Reporting;
    using CommonDeviceInterface.Profile;
    using GalveTo.Profile;
    using WendyProfileModule.Interfaces;

    public class Dixon3DigitalOutViewModel : DigitalOutViewModel
    {
        /// <summary>
        /// The feeders go to the base; the factory methods below read _feederMeasurements and
        /// feederCjcViewModel from it.
        /// </summary>
        public Dixon3DigitalOutViewModel(IEnumerable<IScalarMeasurement> _feederMeasurements, TempProcDigitalInViewModel _feederDI, TempProcCJCViewModel cjcViewModel)
            : base(_feederMeasurements, _feederDI, cjcViewModel)
        {        
        }

        /// <summary>
        /// Each output gets its own array from ToArray, so no two outputs share an array instance.
        /// </summary>
        protected override List<DigitalOutDataObject> GetDigitalOutputDataObjects()
        {
            return new List<DigitalOutDataObject>
            {
                new Dixon3DigitalOutDataObject(1, _feederMeasurements.ToArray(), feederCjcViewModel),
                new Dixon3DigitalOutDataObject(2, _feederMeasurements.ToArray(), feederCjcViewModel),
                new Dixon3DigitalOutDataObject(3, _feederMeasurements.ToArray(), feederCjcViewModel),
                new Dixon3DigitalOutDataObject(4, _feederMeasurements.ToArray(), feederCjcViewModel),
                new Dixon3DigitalOutDataObject(5, _feederMeasurements.ToArray(), feederCjcViewModel),
                new Dixon3DigitalOutDataObject(6, _feederMeasurements.ToArray(), feederCjcViewModel)
            };
        }

        /// <summary>
        /// The Where filter runs again for each output and drops ChannelOKScalarMeasurement
        /// entries. No CJC view model is passed, so the constructor default of null applies.
        /// Channel numbers continue from 7, after the six regular outputs.
        /// </summary>
        protected override List<DigitalOutDataObject> GetDigitalOutputModbusDataObjects()
        {
            return new List<DigitalOutDataObject>
            {
                new Dixon3DigitalOutModbusDataObject(7, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(8, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(9, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(10, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(11, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(12, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(13, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(14, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(15, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray()),
                new Dixon3DigitalOutModbusDataObject(16, _feederMeasurements.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray())
            };
        }

        protected override FrameworkElement GetTempProcDigitalOutConfigView(object objectThis)
        {
            // A new view is created on each call, with objectThis as its DataContext.
            return new Dixon3TempProcDigitalOutConfigView { DataContext = objectThis};
        }

        /// <summary>
        /// Builds one header row for limit suppression, then one group per
        /// Dixon3DigitalOutDataObject. PropsOrder is ChannelNo * 10 plus an offset; for channel 2
        /// the header is 20 and the source is 21.
        /// </summary>
        protected override List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> reportItems = new List<ReportItem>();
            // Every label comes from the QuariLix resource dictionary; an entry that is not a
            // string becomes null through the as cast.
            string lblSource = i18nManager.GetResourceDictionary("QuariLix")["lblSelectedSource"] as string;
            string lblFct = i18nManager.GetResourceDictionary("QuariLix")["lblSelectedFunction"] as string;
            string lblLimitA = i18nManager.GetResourceDictionary("QuariLix")["lblLimitA"] as string;
            string lblLimitB = i18nManager.GetResourceDictionary("QuariLix")["lblLimitB"] as string;
            string lblHysteresis = i18nManager.GetResourceDictionary("QuariLix")["lblHysteresis"] as string;
            string lblDelay = i18nManager.GetResourceDictionary("QuariLix")["lblDelay"] as string;
            string lblCircuitMode = i18nManager.GetResourceDictionary("QuariLix")["lblCircuitMode"] as string;
            string lblLimitSuppression = i18nManager.GetResourceDictionary("QuariLix")["lblLimitSuppression"] as string;
            // The limit-suppression value shows lblEnabled when LimitSuppressionEnabled is true
            // and lblNoFunction otherwise.
            string lblLimitSuppressionValue = LimitSuppressionEnabled ? i18nManager.GetResourceDictionary("QuariLix")["lblEnabled"] as string : i18nManager.GetResourceDictionary("QuariLix")["lblNoFunction"] as string;

            string key = "lblDigitalOut";
            // Rows after the source take PropsOrder ChannelNo * 10 plus orderOffset, which starts
            // at 3 and grows by one after each use, so offset 2 is never used. It is declared
            // once, before the loop.
            int orderOffset = 3;
            int orderMuliplyer = 10;
            // This page header row uses the plain group key, the config group's own UiOrder and
            // PropsOrder 0, lower than any row for channels 1 to 16.
            reportItems.Add(new ReportItem
            {
                Group = cfgGroup.DisplayName,
                Description = lblLimitSuppression,
                StringValue = lblLimitSuppressionValue,
                GroupKey = key,
                GroupOrder = cfgGroup.UiOrder,
                PropsOrder = 0
            });
            // OfType skips any output that is not a Dixon3DigitalOutDataObject, which includes
            // the Modbus outputs, so those are not in the report.
            foreach (Dixon3DigitalOutDataObject out_chn in Outputs.OfType<Dixon3DigitalOutDataObject>())
            {
                // OfType also matches Dixon3DigitalOutModbusDataObject, because that class derives
                // from Dixon3DigitalOutDataObject. Each matched output gets its own key, such as
                // lblDigitalOut7, and GroupOrder cfgGroup.UiOrder plus its channel number.
                key = "lblDigitalOut" + out_chn.ChannelNo;
                // The channel header row carries the output's Header with an empty value, at
                // PropsOrder ChannelNo * 10, for example 70 for channel 7.
                reportItems.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = out_chn.Header,
                    StringValue = "",
                    GroupKey = key,
                    GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                    PropsOrder = out_chn.ChannelNo * orderMuliplyer
                });
                // The source text joins the measurement and source display names with a hyphen.
                reportItems.Add(new ReportItem
                {
                    Group = cfgGroup.DisplayName,
                    Description = lblSource,
                    StringValue = string.Format("{0}-{1}", out_chn.SelectedDataSource.Item1.DisplayName, out_chn.SelectedDataSource.Item2.DisplayName),
                    GroupKey = key,
                    GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                    PropsOrder = out_chn.ChannelNo * orderMuliplyer + 1
                });
                // Function, limit, hysteresis and delay rows appear only for a
                // NumericScalarSource. For other sources the channel shows just its header, its
                // source and possibly its circuit mode.
                if (out_chn.SelectedDataSource.Item2 is NumericScalarSource)
                {
                    reportItems.Add(new ReportItem
                    {
                        Group = cfgGroup.DisplayName,
                        Description = lblFct,
                        StringValue = out_chn.SelectedFunction.DisplayName,
                        GroupKey = key,
                        GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                        PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                    });

                    // Each of these rows is added only when its Active flag is set. Limits and
                    // hysteresis carry the source's unit, while the delay uses the seconds unit
                    // name.
                    if (out_chn.LimitAActive)
                    {
                        reportItems.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblLimitA,
                            StringValue = out_chn.LimitANum.Value,
                            GroupKey = key,
                            Unit = out_chn.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                            PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                        });
                    }
                    if (out_chn.LimitBActive)
                    {
                        reportItems.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblLimitB,
                            StringValue = out_chn.LimitBNum.Value,
                            GroupKey = key,
                            Unit = out_chn.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                            PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                        });
                    }
                    if (out_chn.HysteresisActive)
                    {
                        reportItems.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblHysteresis,
                            StringValue = out_chn.HysteresisNum.Value,
                            GroupKey = key,
                            Unit = out_chn.SelectedDataSource.Item2.Unit,
                            GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                            PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                        });
                    }
                    if (out_chn.AlarmDelayActive)
                    {
                        reportItems.Add(new ReportItem
                        {
                            Group = cfgGroup.DisplayName,
                            Description = lblDelay,
                            StringValue = out_chn.AlarmDelay.Value,
                            GroupKey = key,
                            Unit = i18nManager.GetUnitName("unit_second"),
                            GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                            PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                        });
                    }
                }
                // Circuit mode is reported unless the measurement is ScalarMeasurementOff. Its
                // group name comes from the first entry of ConfigGroups rather than cfgGroup,
                // while GroupKey and GroupOrder still place it with this channel.
                if (!(out_chn.SelectedDataSource.Item1 is WendyProfileModule.Interfaces.ScalarMeasurementOff)) {
                    reportItems.Add(new ReportItem
                    {
                        Group = ConfigGroups.FirstOrDefault().DisplayName,
                        Description = lblCircuitMode,
                        StringValue = out_chn.SelectedCircuitMode.DisplayName,
                        GroupKey = key,
                        GroupOrder = cfgGroup.UiOrder + out_chn.ChannelNo,
                        PropsOrder = out_chn.ChannelNo * orderMuliplyer + orderOffset++
                    });
                } 
            }
            // Rows are returned in the order they were added; the PropsOrder and GroupOrder values
            // carry the intended sort.
            return reportItems;
        }
    }
}
