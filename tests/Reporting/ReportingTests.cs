/*
 * Tests fill DevExpress report designs (configuration, Modbus and calibration verification) from
 * in-memory report sources, the way the report classes fill them. Each test sets the data sources,
 * subreports and captions by control name. It then passes the report through
 * ReportMainWindowViewModel and checks the text lines of the built document. The checks match each
 * line by its prefix, and the listed rows must appear in the given order. Source() supplies the
 * configuration items to both the configuration tests and the Modbus test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonAdministrativeInterface.Reporting;
using DevExpress.XtraReports.UI;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ReportingModule.Reports;
using ReportingModule.Reports.CaliVeri;
using ReportingModule.Reports.Config;
using ReportingModule.Reports.Modbus;

namespace DeviceUtility.Tests.Reporting
{
    /// <summary>
    /// ReportingModule's report designs, filled from CommonAdministrativeInterface's report sources as the report classes fill them, and
    /// their document built by the report window's view model. The report classes themselves
    /// (ConfigReport.InnerShowReport ...) cannot run here: their resource dictionaries, language
    /// captions (LanguageReportSource), logos and ReportWindow are WPF types.
    /// </summary>
    [TestClass]
    public class ReportingTests
    {
        private static ReportItem Item(string group, string key, int groupOrder, int propsOrder, string description, string text, double? number = null, string unit = null)
        {
            // Text items pass null for text and give a number instead; the unit is optional and is
            // printed after the number.
            return new ReportItem { Group = group, GroupKey = key, GroupOrder = groupOrder, PropsOrder = propsOrder, Description = description, StringValue = text, NumericValue = number, Unit = unit };
        }

        /// <summary>
        /// DevExConfigReport filled as ConfigReport fills it: the sorted items, the first group in
        /// its subreport, the captions; the document is built by ReportMainWindowViewModel.
        /// </summary>
        private static DevExConfigReport ConfigReport(ConfigReportSource source)
        {
            // With Source(), this order yields Analog out (10), then Network (20) with Address
            // before Port, then Administration (90) last.
            var data = source.ReportData.OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder);
            var report = new DevExConfigReport { DataSource = data };
            var firstGroup = (XRSubreport)report.Bands["GroupHeader1"].FindControl("xrSubreportFirstGroup", true);
            // Only the "aaaFirstGroup" items go to the subreport; GroupKey.Equals throws if an
            // item has a null key.
            firstGroup.ReportSource.DataSource = data.Where(r => r.GroupKey.Equals("aaaFirstGroup"));
            // These captions stand in for the language captions that the report classes set, so
            // the tests can match them as plain text.
            firstGroup.ReportSource.FindControl("xrLabelSubHeader", false).Text = "Monitor";
            report.Bands["groupHeaderBand2"].Controls["xrLabelDescription"].Text = "Description";
            report.Bands["groupHeaderBand2"].Controls["xrLabelValue"].Text = "Value";
            var footer = (XRSubreport)report.Bands[BandKind.ReportFooter].FindControl("xrSubreportFooter", false);
            footer.ReportSource.FindControl("xrLabelRemarks", false).Text = "Remarks";
            // The cast requires that the report returned by the view model's Report is still a
            // DevExConfigReport.
            return (DevExConfigReport)new ReportMainWindowViewModel { Report = report }.Report;
        }

        private static ConfigReportSource Source()
        {
            return new ConfigReportSource(new List<ReportItem>
            {
                Item("Network", "lblNet", 20, 2, "Port", null, 502),
                Item("Administration", "aaaFirstGroup", 90, 1, "Serial number", "SN-4711"),
                Item("Network", "lblNet", 20, 1, "Address", "10.0.0.7"),
                Item("Analog out", "lblAnalogOut", 10, 1, "Range", null, 20, "mA"),
            });
        }

        [TestMethod]
        public void ConfigReport_HoldsTheSourceCaptionsAndValuesInOrder()
        {
            var lines = ConfigReport(Source()).PrintingSystem.Document.Lines;

            // Cells on a document line are separated by tabs: Port's number 502 prints as "502",
            // and Range prints its number and then its unit, "20\tmA".
            var rows = new[] { "Description\tValue", "Analog out", "Range\t20\tmA", "Network", "Address\t10.0.0.7", "Port\t502" };
            // For each expected prefix, this finds the first line that starts with it; -1 means
            // the row is missing.
            var at = rows.Select(r => lines.ToList().FindIndex(l => l.StartsWith(r))).ToList();
            // On failure, the message lists every document line.
            CollectionAssert.DoesNotContain(at, -1, string.Join(Environment.NewLine, lines));
            // The indices are already sorted only if the rows appear in the listed order, with the
            // column header first.
            CollectionAssert.AreEqual(at.OrderBy(i => i).ToList(), at);
            // The first group stands once, in its subreport under the sub-header, not again as a group.
            Assert.AreEqual(1, lines.Count(l => l.StartsWith("Serial number\tSN-4711")));
            Assert.IsTrue(lines.IndexOf("Monitor") < lines.IndexOf("Serial number\tSN-4711\t"));
            Assert.IsFalse(lines.Contains("Administration"));
        }

        [TestMethod]
        public void ConfigReport_WithoutItemsHasOnlyItsHeaderAndFooter()
        {
            // An empty source still has to produce a document.
            var lines = ConfigReport(new ConfigReportSource(new List<ReportItem>())).PrintingSystem.Document.Lines;

            CollectionAssert.Contains(lines.ToList(), "Remarks");
            // Lines starting with "xrLabelCreatedBy" are the uncaptioned creation labels. They,
            // the column header and the first group's sub-header must all be absent when there are
            // no items.
            Assert.IsFalse(lines.Any(l => l.StartsWith("Description") || l.StartsWith("xrLabelCreatedBy") || l == "Monitor"), string.Join(Environment.NewLine, lines));
        }

        /// <summary>
        /// ModbusReport embeds the device configuration (ModbusReportSource.ConfigData) as a
        /// DevExConfigReport with NotVisibleInSubreport: it shows its heading and table, not its
        /// page header, creation lines and footer.
        /// </summary>
        [TestMethod]
        public void ModbusReport_EmbedsTheConfigurationWithoutItsPageParts()
        {
            // The configuration items come from Source(), so the embedded table must show rows
            // such as "Port\t502".
            var source = new ModbusReportSource(new List<ReportModbusItem>
            {
                new ReportModbusItem { Register = "Input Register", RegisterNo = 11, Type = "Float", Rack = 1, Slot = 3, Channel = "Speed", Value = "rpm", GroupNumber = 1, RegisterMappingCategory = -1, RegisterMappingCategoryName = "Assigned", GroupName = "Machine 1" },
            }) { ConfigData = Source() };
            var report = new DevExModbusReport { DataSource = source.ReportData };
            var config = (XRSubreport)report.FindControl("xrConfigSubreport", true);
            config.ReportSource.DataSource = source.ConfigData.ReportData;
            // The parameter is given as the string "True", not as a bool.
            config.ReportSource.Parameters["NotVisibleInSubreport"].Value = "True";
            config.ReportSource.Bands["GroupHeader2"].Controls["xrLabelHeader"].Text = "Configuration";
            ((XRSubreport)report.Bands[BandKind.ReportFooter].FindControl("xrSubreportFooter", false)).ReportSource.FindControl("xrLabelRemarks", false).Text = "Remarks";

            var lines = new ReportMainWindowViewModel { Report = report }.Report.PrintingSystem.Document.Lines.ToList();

            // The expected order is the register category name, the group name, the register row,
            // the embedded configuration heading and one of its rows, then the footer.
            var at = new[] { "Assigned", "Machine 1", "Input Register\t11\tFloat\tSpeed\trpm", "Configuration", "Port\t502", "Remarks" }.Select(r => lines.FindIndex(l => l.StartsWith(r))).ToList();
            CollectionAssert.DoesNotContain(at, -1, string.Join(Environment.NewLine, lines));
            CollectionAssert.AreEqual(at.OrderBy(i => i).ToList(), at);
            // Only the outer footer's caption is set, so a single "Remarks" line shows that the
            // embedded report's footer stays hidden.
            Assert.AreEqual(1, lines.Count(l => l == "Remarks"));
            // Exactly one creation line appears, from the Modbus report itself.
            Assert.AreEqual(1, lines.Count(l => l.StartsWith("xrLabelCreatedBy")));
        }

        /// <summary>
        /// Each call varies one input: dslPercent sets the first voltage's DSL percentage (its
        /// micrometre value is 20 times that), isf is the only ISF value, and centerPoint is the
        /// measured centre.
        /// </summary>
        private static CaliVeriReportSource CaliVeri(double dslPercent, byte isfMode, double isf, double centerPoint = 1.52)
        {
            var header = new CaliVeriHeaderInformation { MeasuringRange = 2, ExpectedInitialAirGap = 0.5f, IsfValidationMode = isfMode, ReferenceSensitivity = 8 };
            var tools = new CaliVeriTools
            {
                MeasuredCenterPoint = centerPoint, PositiveCenterPointTolerance = 0.05, NegativeCenterPointTolerance = -0.05,
                PositiveLinearityTolerance = 1, NegativeLinearityTolerance = -1, IsfTolerance = 5,
                MeasuredVoltages = new ObservableCollection<VoltageValue>
                {
                    new VoltageValue(0.5, -2.1, -2, false) { DSL_Percentage = dslPercent, DSL_Micrometer = dslPercent * 20 },
                    new VoltageValue(1.5, -10, -10, true) { DSL_Percentage = -0.5, DSL_Micrometer = -10 },
                    new VoltageValue(2.5, -18, -18, false),
                },
            };
            return new CaliVeriReportSource(header, tools, new List<ReportDoubleValue> { new ReportDoubleValue(isf) });
        }

        /// <summary>
        /// The verdicts that CaliVeriReport reads from DevExCaliVeriReport's calculated fields: the
        /// calibration fails when a result is out of its tolerance; the ISF counts only when ISF
        /// validation is on.
        /// </summary>
        [TestMethod]
        public void CaliVeriReport_FailsWhenAResultIsOutOfTolerance()
        {
            // The report is built over a one-row list, and the calculated field is read for that
            // current row.
            bool Failed(CaliVeriReportSource s) => (bool)new DevExCaliVeriReport { DataSource = new List<CaliVeriReportSource> { s } }.GetCurrentColumnValue("caliPassedOrFailed");

            // DSL 0.8 lies within the linearity tolerance of ±1, ISF 2 lies within 5, and the
            // centre is 1.52, so the calibration passes.
            Assert.IsFalse(Failed(CaliVeri(0.8, 1, 2)));
            // A DSL of 1.2 exceeds the linearity tolerance of 1.
            Assert.IsTrue(Failed(CaliVeri(1.2, 1, 2)));
            // An ISF of 7 exceeds its tolerance of 5 while validation mode is 1.
            Assert.IsTrue(Failed(CaliVeri(0.8, 1, 7)));
            // With validation mode 0, the same ISF of 7 no longer fails the calibration.
            Assert.IsFalse(Failed(CaliVeri(0.8, 0, 7)));
            // With tolerances of +0.05 and -0.05, a centre of 1.6 fails where 1.52 passes.
            Assert.IsTrue(Failed(CaliVeri(0.8, 1, 2, centerPoint: 1.6)));
        }
    }
}
