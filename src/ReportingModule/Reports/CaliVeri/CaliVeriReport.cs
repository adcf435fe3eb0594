/*
 * Fills a report template with the results of one calibration run and opens it in a report window.
 * InnerShowReport loads localized texts, wraps the single report source in a one-item data source,
 * then walks the template's bands, setting captions, pass/fail cells, chart titles, axis scales
 * and tolerance lines. Per-check results are read back from the report's current row after the
 * data source is bound, so binding must happen before those reads. Many steps look up controls by
 * name and cast them, so the template must contain every named control, or the cast or the
 * dereference throws. The window shown at the end must be assigned to reportWindow first.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonAdministrativeInterface.Reporting;
using CommonServiceLocator;
using DevExpress.XtraReports.UI;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using System.Windows.Ink;
using DevExpress.XtraCharts;

namespace ReportingModule.Reports.CaliVeri
{
    /// <summary>
    /// Report for printing the result of a performed calibration
    /// </summary>
    [Export(typeof(IReport))]
    public class CaliVeriReport : AbstractReport<CaliVeriReportSource>
    {
        /// <summary>
        /// Resource dictionary used only to look up the report icon.
        /// </summary>
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// Supplies localized unit names, such as the micrometer unit shown beside the DSL column.
        /// </summary>
        private readonly Ii18nManager i18nManager;

        /// <summary>
        /// Must be set by the caller before InnerShowReport runs, because the method dereferences
        /// it with the null-forgiving operator and then shows it.
        /// </summary>
        public ReportWindow? reportWindow;


        /// <summary>
        /// Resolves the i18n manager through the global service locator, so a locator must already
        /// be configured when the MEF container builds this export.
        /// </summary>
        public CaliVeriReport()
        {
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        /// <summary>
        /// Runs top to bottom with no early exit. Texts come from the first language item, images
        /// come from GetCustomImages, and values come from the single reportSource, which is also
        /// the report's only data row.
        /// </summary>
        public override void InnerShowReport(CaliVeriReportSource reportSource)
        {
            // The report source's header and sub-header keys select which localized text set
            // ReportData returns.
            LanguageReportSource languageReportSource = new LanguageReportSource
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey,
            };

            // Only the first language item is used for every caption below; an empty ReportData
            // makes First throw.
            var languageText = languageReportSource.ReportData.First();

            // Item1 is the passed-in source, Item2 the language data and Item3 the custom images.
            // Later code reads from these tuple items rather than from the original variables.
            var reportSources =
                new Tuple<CaliVeriReportSource, IEnumerable<LanguageItem>,
                    IEnumerable<CustomImageSource>>(reportSource,
                    languageReportSource.ReportData, GetCustomImages());

            // A list with one element, so the report renders exactly one detail record, and
            // GetCurrentColumnValue reads from that record.
            var dataSource = new List<CaliVeriReportSource> { reportSources.Item1 };
            
            // The DataSource is bound here, before any GetCurrentColumnValue calls further down,
            // which read the bound row's columns.
            var report = new DevExCaliVeriReport { DataSource = dataSource };

            // CUSTOM_LOGO_PAGE_HEADER

            var subreportPageHeader =
                report.Bands[BandKind.PageHeader].FindControl("xrSubreportPageHeader", true) as XRSubreport;

            // The page-header subreport is bound to the image list; the checks below look at its
            // first entry, so the list must not be empty.
            subreportPageHeader.ReportSource.DataSource = reportSources.Item3;

            // With the default image, the header text goes to xrLabel6 and a hint about custom
            // logos to xrLabel5. With a custom image, the header goes to xrLabel10. In both
            // layouts the remaining label is cleared to an empty string.
            if (reportSources.Item3.First().IsDefaultImage)
            {
                // FindControl with false searches only the subreport's direct controls, so these
                // labels must sit directly in that subreport.
                var customLogoText =
                    subreportPageHeader.ReportSource.FindControl("xrLabel6", false) as XRLabel;
                customLogoText.Text = languageText.Header;
                var customLogoTextHint =
                    subreportPageHeader.ReportSource.FindControl("xrLabel5", false) as XRLabel;
                customLogoTextHint.Text = languageText.CustomLogoHint;
                var customLogoTextMax =
                    subreportPageHeader.ReportSource.FindControl("xrLabel7", false) as XRLabel;
                customLogoTextMax.Text = "";
            }
            else
            {
                // Custom-logo layout: there is no hint label, only the header text and a cleared
                // label.
                var customLogoText =
                    subreportPageHeader.ReportSource.FindControl("xrLabel10", false) as XRLabel;
                customLogoText.Text = languageText.Header;
                var customLogoTextMax =
                    subreportPageHeader.ReportSource.FindControl("xrLabel11", false) as XRLabel;
                customLogoTextMax.Text = "";
            }

            //VOLTAGES

            var subVoltageValues =
                report.Bands["Detail"].FindControl("xrSubVoltageValues", true) as XRSubreport;

            // Each measured voltage becomes one row of the voltage table subreport.
            subVoltageValues.ReportSource.DataSource = reportSources.Item1.ToolInfo.MeasuredVoltages;

            var subIsfError = report.Bands["Detail"].FindControl("xrSubIsfError", true) as XRSubreport;

            // ISF error values feed their own subreport; its disabled label gets the no-function
            // text regardless of the validation mode.
            subIsfError.ReportSource.DataSource = reportSources.Item1.ISFErrorPercentage;

            var labelDisabled =
                subIsfError.ReportSource.FindControl("xrLabelDisabled", false) as XRLabel;
            labelDisabled.Text = languageText.NoFunction;

            var labelDistance =
                subVoltageValues.ReportSource.FindControl("xrLabelDistance", false) as XRLabel;
            labelDistance.Text = languageText.Distance;

            var labelUOutVolt =
                subVoltageValues.ReportSource.FindControl("xrLabelUOutVolt", false) as XRLabel;
            labelUOutVolt.Text = languageText.UOutVolt;

            var labelDslAbsolute =
                subVoltageValues.ReportSource.FindControl("xrLabelDsl", false) as XRLabel;
            // Fixed, untranslated captions such as DSL and ISF are written directly instead of
            // coming from the language data.
            labelDslAbsolute.Text = "DSL";

            var labelDslAbsoluteUnit =
                subVoltageValues.ReportSource.FindControl("xrLabelDslAbsoluteUnit", false) as XRLabel;
            // The unit name comes from the i18n manager rather than the language item, so it
            // follows the unit localization.
            labelDslAbsoluteUnit.Text = i18nManager.GetUnitName("unit_micrometer");

            var labelMeasured =
                subVoltageValues.ReportSource.FindControl("xrLabelMeasured", false) as XRLabel;
            labelMeasured.Text = languageText.Measured;

            var labelDesired =
                subVoltageValues.ReportSource.FindControl("xrLabelDesired", false) as XRLabel;
            labelDesired.Text = languageText.Desired;

            var labelIsf = subIsfError.ReportSource.FindControl("xrLabelIsf", false) as XRLabel;
            labelIsf.Text = "ISF";


            // CONFIGURATION INFORMATION
            XRControlCollection controls = report.Bands["Detail"].Controls;

            // Controls are fetched by name from the Detail band's own collection and hard-cast; a
            // missing name or a non-label control throws here.
            var controlLabelConfigurationInformation = (XRLabel)controls["xrLabelConfigurationValues"];
            controlLabelConfigurationInformation.Text = languageText.ConfigurationValues;

            var controlLabelCalibrationType = (XRLabel)controls["xrLabelCalibrationType"];
            controlLabelCalibrationType.Text = languageText.SelectedCalibration;

            var controlLabelConverterFirmwareVersion = (XRLabel)controls["xrLabelConverterFw"];
            controlLabelConverterFirmwareVersion.Text = languageText.ConverterFw;

            var controlLabelConverterType = (XRLabel)controls["xrLabelConverterType"];
            controlLabelConverterType.Text = languageText.ConverterType;

            var controlLabelConverterSerial = (XRLabel)controls["xrLabelConverterSerial"];
            controlLabelConverterSerial.Text = languageText.ConverterSerial;

            var controlLabelSensorType = (XRLabel)controls["xrLabelSensorType"];
            controlLabelSensorType.Text = languageText.SensorType;

            var controlLabelSensorSerial = (XRLabel)controls["xrLabelSensorSerial"];
            controlLabelSensorSerial.Text = languageText.SensorSerial;

            var controlLabelDetune = (XRLabel)controls["xrLabelDetune"];
            controlLabelDetune.Text = languageText.SelectedDetuning;

            var controlLabelExtendedRangeFactor = (XRLabel)controls["xrLabelExtendedRangeFactor"];
            controlLabelExtendedRangeFactor.Text = languageText.ExtendedRangeFactor;

            var controlLabelCableType = (XRLabel)controls["xrLabelCableType"];
            controlLabelCableType.Text = languageText.CableType;

            var controlLabelCableSerial = (XRLabel)controls["xrLabelCableSerial"];
            controlLabelCableSerial.Text = languageText.CableSerial;

            var controlLabelSystemCableLength = (XRLabel)controls["xrLabelSystemCableLength"];
            controlLabelSystemCableLength.Text = languageText.SystemCableLength;

            var controlLabelOutputVoltageStart = (XRLabel)controls["xrLabelOutputVoltageStart"];
            controlLabelOutputVoltageStart.Text = languageText.OutputVoltageStart;

            var controlLabelTargetMaterial = (XRLabel)controls["xrLabelTargetMaterial"];
            controlLabelTargetMaterial.Text = languageText.TargetMaterial;

            var controlLabelDateLastChangeOnLocal = (XRLabel)controls["xrLabelDateLastChange"];
            controlLabelDateLastChangeOnLocal.Text = languageText.LastChangeOnLocal;

            var controlLabelDateLastChangeOnUtc = (XRLabel)controls["xrLabelDateLastChangeUTC"];
            controlLabelDateLastChangeOnUtc.Text = languageText.LastChangeOnUtc;

            var controlLabelUserLastChange = (XRLabel)controls["xrLabelUserLastChange"];
            controlLabelUserLastChange.Text = languageText.UserName;

            var xrLabelConfigurationVersion = (XRLabel)controls["xrLabelConfigurationVersion"];
            xrLabelConfigurationVersion.Text = languageText.ConfigurationVersion;

            var xrLabelCalibrationVerificationEnv= (XRLabel)controls["xrLabelCalibrationVerificationEnv"];
            xrLabelCalibrationVerificationEnv.Text = languageText.CalibrationVerificationEnv;

            var xrLabelTargetShape= (XRLabel)controls["xrLabelTargetShape"];
            xrLabelTargetShape.Text = languageText.TargetShape;

            var xrLabelVerificationTool= (XRLabel)controls["xrLabelVerificationToolBrandModel"];
            xrLabelVerificationTool.Text = languageText.VerificationToolBrandAndModel;

            var xrLabelVerificationToolSerial= (XRLabel)controls["xrLabelVerificationToolSerial"];
            xrLabelVerificationToolSerial.Text = languageText.VerificationToolSerial;

            var xrLabelMachineStudioVersion= (XRLabel)controls["xrLabelMachineStudioVersion"];
            xrLabelMachineStudioVersion.Text = languageText.MachineStudioVersion;

            // DEFAULT

            var xrLabelDefaultValues = (XRLabel)controls["xrLabelDefaultValues"];
            xrLabelDefaultValues.Text = languageText.DefaultValues;

            var xrLabelReferenceSensitivity= (XRLabel)controls["xrLabelReferenceSensitivity"];
            xrLabelReferenceSensitivity.Text = languageText.ReferenceSensitivity;

            var xrLabelMeasuringRange= (XRLabel)controls["xrLabelMeasuringRange"];
            xrLabelMeasuringRange.Text = languageText.MeasuringRange;

            var xrLabelDesiredInitialAirGap= (XRLabel)controls["xrLabelDesiredInitialAirGap"];
            xrLabelDesiredInitialAirGap.Text = languageText.DesiredAirGap;

            var xrLabelDesiredCenterPoint= (XRLabel)controls["xrLabelDesiredCenterPoint"];
            xrLabelDesiredCenterPoint.Text = languageText.DesiredCenterPoint;

            var xrLabelDesiredCenterPointTolerance= (XRLabel)controls["xrLabelCenterPointTolerance"];
            xrLabelDesiredCenterPointTolerance.Text = languageText.CenterPointTolerance;

            var xrLabelAcceptableDslToleranceProcent = (XRLabel)controls["xrLabelAcceptableDslToleranceProcent"];
            xrLabelAcceptableDslToleranceProcent.Text = languageText.DslToleranceAcceptablePercent;

            var xrLabelAcceptableDslToleranceMicro= (XRLabel)controls["xrLabelAcceptableDslToleranceMicro"];
            xrLabelAcceptableDslToleranceMicro.Text = languageText.DslToleranceAcceptableMicro;

            var xrLabelAcceptableIsfToleranceProcent= (XRLabel)controls["xrLabelAcceptableIsfToleranceProcent"];
            xrLabelAcceptableIsfToleranceProcent.Text = languageText.IsfToleranceAcceptable;

            // IsfValidationMode 0 (or below) disables ISF checking in the report. A value of 1 or
            // more shows the tolerance with three decimals, for example 0.5 becomes "0.500".
            if (reportSources.Item1.HeaderInformation.IsfValidationMode >= 1)
            {
                var xrLabelAcceptableIsfToleranceValue= (XRLabel)controls["xrLabelAcceptableIsfValue"];
                xrLabelAcceptableIsfToleranceValue.Text = String.Format("{0:n3}", reportSources.Item1.ToolInfo.IsfTolerance);
            }
            else
            {
                // When ISF is off, the value cell shows the no-function text, centered on a light
                // gray background, matching the ISF pass cells below.
                var xrLabelAcceptableIsfToleranceValue= (XRLabel)controls["xrLabelAcceptableIsfValue"];
                xrLabelAcceptableIsfToleranceValue.Text = languageText.NoFunction;
                xrLabelAcceptableIsfToleranceValue.BackColor = System.Drawing.Color.LightGray;
                xrLabelAcceptableIsfToleranceValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            }

            // RESULTS

            var xrLabelResults= (XRLabel)controls["xrLabelCaibrationResults"];
            xrLabelResults.Text = languageText.CalibrationResults;

            var xrLabelPassed= (XRLabel)controls["xrLabelPassed"];
            xrLabelPassed.Text = languageText.Passed;

            var xrLabelCenterOfMr= (XRLabel)controls["xrLabelCenterOfMr"];
            xrLabelCenterOfMr.Text = languageText.CenterPointMr;

            var xrLabelMaxPositiveDslPercent = (XRLabel)controls["xrLabelMaxPosDslPercent"];
            xrLabelMaxPositiveDslPercent.Text = languageText.MaxPosDslPercent;

            var xrLabelMaxNegativeDslPercent = (XRLabel)controls["xrLabelMaxNegDsl"];
            xrLabelMaxNegativeDslPercent.Text = languageText.MaxNegDslPercent;

            var xrLabelMaxPositiveDslMicro= (XRLabel)controls["xrLabelMaxPosDslMicro"];
            xrLabelMaxPositiveDslMicro.Text = languageText.MaxPosDslMicro;

            var xrLabelMaxNegativeDslMicro= (XRLabel)controls["xrLabelMaxNegDslMicro"];
            xrLabelMaxNegativeDslMicro.Text = languageText.MaxNegDslMicro;

            var xrLabelMaxPositiveIsf= (XRLabel)controls["xrLabelMaxPosIsf"];
            xrLabelMaxPositiveIsf.Text = languageText.MaxPosIsfPercent;

            var xrLabelMaxNegativeIsf= (XRLabel)controls["xrLabelMaxNegIsf"];
            xrLabelMaxNegativeIsf.Text = languageText.MaxNegIsfPercent;

            // overview of calibration resulsts

            var xrLabelSensitivityResult= (XRLabel)controls["xrLabelSensitivityResult"];
            xrLabelSensitivityResult.Text = languageText.SensitivityResult;

            var xrLabelDifferenceRef= (XRLabel)controls["xrLabelDifferenceRef"];
            xrLabelDifferenceRef.Text = languageText.DifferenceRef;

            var xrLabelCalibrationResult= (XRLabel)controls["xrLabelCalibrationResult"];
            xrLabelCalibrationResult.Text = languageText.OverallResult;

            // color codes
            var colorFalse = System.Drawing.Color.Tomato;
            // Green marks a check whose column is true, and tomato red marks a false one, for each
            // pass/fail cell that follows.
            var colorTrue = System.Drawing.Color.MediumSeaGreen;

            var xrCenterPointOk = (XRLabel)controls["xrLabelPassedCenterPoint"];
            // Reads the value from the bound single row by column name and unboxes it to bool; the
            // column must exist and hold a bool, or the cast throws.
            var centerPoint = (bool)report.GetCurrentColumnValue("centerPointOk");
            xrCenterPointOk.Text = centerPoint ? languageText.TrueStringValue : languageText.FalseStringValue;
            xrCenterPointOk.BackColor = centerPoint ? colorTrue : colorFalse;

            var xrLabelPassedPosDsl= (XRLabel)controls["xrLabelPassedPositiveDslPercent"];
            var maxPositiveDslPercents = (bool)report.GetCurrentColumnValue("maxPositiveDslPercent");
            xrLabelPassedPosDsl.Text = maxPositiveDslPercents ? languageText.TrueStringValue : languageText.FalseStringValue;
            xrLabelPassedPosDsl.BackColor = maxPositiveDslPercents ? colorTrue : colorFalse;

            var xrLabelPassedNegDsl= (XRLabel)controls["xrLabelPassedNegativDslPercent"];
            var maxNegativeDslPercents = (bool)report.GetCurrentColumnValue("maxNegativeDslPercent");
            xrLabelPassedNegDsl.Text = maxNegativeDslPercents ? languageText.TrueStringValue : languageText.FalseStringValue;
            xrLabelPassedNegDsl.BackColor = maxNegativeDslPercents ? colorTrue : colorFalse;

            var xrLabelPassedPosDslMicro= (XRLabel)controls["xrLabelPassedPositiveDslMicro"];
            var maxPositiveDslMicro = (bool)report.GetCurrentColumnValue("maxPositiveDslMicro");
            xrLabelPassedPosDslMicro.Text = maxPositiveDslMicro ? languageText.TrueStringValue : languageText.FalseStringValue;
            xrLabelPassedPosDslMicro.BackColor = maxPositiveDslMicro ? colorTrue : colorFalse;
            
            var xrLabelPassedNegDslMicro= (XRLabel)controls["xrLabelPassedNegativeDslMicro"];
            var maxNegativeDslMicro = (bool)report.GetCurrentColumnValue("maxNegativeDslMicro");
            xrLabelPassedNegDslMicro.Text = (bool)report.GetCurrentColumnValue("maxNegativeDslMicro") ? languageText.TrueStringValue : languageText.FalseStringValue;
            xrLabelPassedNegDslMicro.BackColor = maxNegativeDslMicro ? colorTrue : colorFalse;

            var calibrationResultControl = (XRLabel)controls["xrLabelResultCalibration"];
            // The column value is inverted here. A caliPassedOrFailed of false shows the
            // upper-cased Passed text in green, and true shows the upper-cased Failed text in red.
            var caliPassedFailed = !(bool)report.GetCurrentColumnValue("caliPassedOrFailed");
            calibrationResultControl.Text = caliPassedFailed ? languageText.Passed.ToUpper() : languageText.Failed.ToUpper();
            calibrationResultControl.BackColor = caliPassedFailed ? colorTrue : colorFalse;
            
            // The ISF pass cells are evaluated only when ISF validation is on; otherwise both show
            // the no-function text in gray, and their columns are never read.
            if (reportSources.Item1.HeaderInformation.IsfValidationMode >= 1)
            {
                var xrLabelPassedPosIsf= (XRLabel)controls["xrLabelPassedPositiveIsf"];
                var maxPositiveIsf = (bool)report.GetCurrentColumnValue("maxPositiveIsf");
                xrLabelPassedPosIsf.Text = maxPositiveIsf ? languageText.TrueStringValue : languageText.FalseStringValue;
                xrLabelPassedPosIsf.BackColor = maxPositiveIsf ? colorTrue : colorFalse;

                var xrLabelPassedNegIsf= (XRLabel)controls["xrLabelPassedNegativeIsf"];
                var maxNegativeIsf = (bool)report.GetCurrentColumnValue("maxNegativeIsf");
                xrLabelPassedNegIsf.Text = maxNegativeIsf ? languageText.TrueStringValue : languageText.FalseStringValue;
                xrLabelPassedNegIsf.BackColor = maxNegativeIsf ? colorTrue : colorFalse;
            }
            else
            {
                // Disabled ISF: both cells get the same text and the same gray background, with no
                // green or red coloring.
                var xrLabelPassedPosIsf= (XRLabel)controls["xrLabelPassedPositiveIsf"];

                xrLabelPassedPosIsf.Text = languageText.NoFunction;
                

                var xrLabelPassedNegIsf= (XRLabel)controls["xrLabelPassedNegativeIsf"];
                
                xrLabelPassedNegIsf.Text = languageText.NoFunction;
                
                xrLabelPassedPosIsf.BackColor = System.Drawing.Color.LightGray;
                xrLabelPassedNegIsf.BackColor = System.Drawing.Color.LightGray;
            }
            

            // CHARTS

            var chart1 = report.Bands["Detail"].Controls["xrChart1"] as XRChart;
            // Series 0 and 1 of the first chart are renamed to the localized measured and desired
            // captions, so the template must define at least two series there.
            chart1.Titles[0].Text = languageText.DisplacementDiagramTitle;
            chart1.Series[0].Name = languageText.Measured;
            chart1.Series[1].Name = languageText.Desired;
            ((XYDiagram)chart1.Diagram).AxisY.Title.Text = languageText.UOutVolt;

            var chart2 = report.Bands["Detail"].Controls["xrChart2"] as XRChart;
            // The DSL chart has a primary axis in percent and a secondary axis in micrometers;
            // both are rescaled further down.
            chart2.Titles[0].Text = languageText.DslInPercentageDiagram;
            ((XYDiagram)chart2.Diagram).AxisY.Title.Text = "DSL [%]";
            ((XYDiagram)chart2.Diagram).SecondaryAxesY[0].Title.Text = "DSL [µm]";

            var chart3 = report.Bands["Detail"].Controls["xrChart3"] as XRChart;
            chart3.Titles[0].Text = languageText.IsfInPercent;
            ((XYDiagram)chart3.Diagram).AxisY.Title.Text = "ISF [%]";

            //scales data


            for (int i = 0; i < 3; i++)
            {
                // The three scale subreports xrSubreportScale1 to 3 get the same labels, one pair
                // per measured voltage.
                var subReportScale = report.Bands["Detail"].FindControl("xrSubreportScale" + (i + 1), true) as XRSubreport;
                // Label names are numbered from 1, so each subreport must contain xrLabelTopN and
                // xrLabelBottomN for every N up to the number of measured voltages.
                for (int j = 0; j < reportSources.Item1.ToolInfo.MeasuredVoltages.Count; j++)
                {
                    var distance = reportSources.Item1.ToolInfo.MeasuredVoltages[j].Distance;
                    var xrLabelTop = subReportScale.ReportSource.FindControl("xrLabelTop" + (j + 1), false) as XRLabel;
                    xrLabelTop.Text = distance.ToString();
                    var xrLabelBottom =
                        subReportScale.ReportSource.FindControl("xrLabelBottom" + (j + 1), false) as XRLabel;
                    // The bottom row shows the distance multiplied by 39.3700787402 and rounded to
                    // two places; for example, a distance of 0.5 gives 19.69.
                    xrLabelBottom.Text = Math.Round(distance * 39.3700787402, 2).ToString();
                }
            }

            // The first measured distance is taken as the start of the measuring range, so at
            // least one measured voltage is required here.
            double distanceToolInfo = reportSources.Item1.ToolInfo.MeasuredVoltages[0].Distance;
            // Despite its name, this variable holds one eighth of the measuring range and serves
            // as the grid step. For example, a range of 2 gives a step of 0.25, which yields eight
            // grid intervals.
            double measuringRange = reportSources.Item1.HeaderInformation.MeasuringRange / 8d;


            // All three charts share the same X grid: it starts at the first distance and steps by
            // one eighth of the range.
            for (int i = 0; i < 3; i++) // adjust scale grid to starting point and measuring range
            {
                XRChart chart;
                chart = report.Bands["Detail"].FindControl("xrChart" + (i + 1), true) as XRChart;
                ((XYDiagram)chart.Diagram).AxisX.NumericScaleOptions.GridOffset = distanceToolInfo;
                ((XYDiagram)chart.Diagram).AxisX.NumericScaleOptions.GridSpacing = measuringRange;
            }

            // adjust chart for tolerances
            var chartDsl = report.Bands["Detail"].FindControl("xrChart2", true) as XRChart;
            // Each tolerance line is a horizontal pair of points running from the start distance
            // to start plus the full measuring range, at a constant tolerance value.
            chartDsl.Series["PositiveTolerance"].Points.AddPoint(distanceToolInfo,
                reportSources.Item1.ToolInfo.PositiveLinearityTolerance);
            chartDsl.Series["PositiveTolerance"].Points.AddPoint(
                distanceToolInfo + reportSources.Item1.HeaderInformation.MeasuringRange,
                reportSources.Item1.ToolInfo.PositiveLinearityTolerance);
            chartDsl.Series["NegativeTolerance"].Points.AddPoint(distanceToolInfo,
                reportSources.Item1.ToolInfo.NegativeLinearityTolerance);
            chartDsl.Series["NegativeTolerance"].Points.AddPoint(
                distanceToolInfo + reportSources.Item1.HeaderInformation.MeasuringRange,
                reportSources.Item1.ToolInfo.NegativeLinearityTolerance);
            // The axis limit is the largest of the two measured DSL extremes, the positive
            // tolerance and the absolute negative tolerance, truncated to an int, plus 2 as
            // headroom. For example, values 1.3, 2.7, 1.0 and -1.0 give a maximum of 2.7,
            // truncated to 2, then 4. The axis then runs symmetrically from -4 to 4.
            var topAxisYRangeForDSL = (int)(new double[]
                {
                    reportSource.MaxNegDslPercent, reportSource.MaxPosDslPercent,
                    reportSources.Item1.ToolInfo.PositiveLinearityTolerance,
                    Math.Abs(reportSources.Item1.ToolInfo.NegativeLinearityTolerance)
                }.Max()) + 2;
            ((XYDiagram)chartDsl.Diagram).AxisY.VisualRange.MaxValue = topAxisYRangeForDSL;
            ((XYDiagram)chartDsl.Diagram).AxisY.VisualRange.MinValue = -topAxisYRangeForDSL;
            ((XYDiagram)chartDsl.Diagram).AxisY.WholeRange.MaxValue = topAxisYRangeForDSL;
            ((XYDiagram)chartDsl.Diagram).AxisY.WholeRange.MinValue = -topAxisYRangeForDSL;
            // The micrometer axis limit is the percent limit times 10 times the measuring range,
            // truncated to an int; for example, a limit of 4 with a range of 2 gives 80, so that
            // axis spans -80 to 80.
            var topAxisYRangeForDSLMuMeter =
                (int)(topAxisYRangeForDSL * 10 * reportSources.Item1.HeaderInformation.MeasuringRange);
            ((XYDiagram)chartDsl.Diagram).SecondaryAxesY[0].VisualRange.MaxValue = topAxisYRangeForDSLMuMeter;
            ((XYDiagram)chartDsl.Diagram).SecondaryAxesY[0].VisualRange.MinValue = -topAxisYRangeForDSLMuMeter;
            ((XYDiagram)chartDsl.Diagram).SecondaryAxesY[0].WholeRange.MaxValue = topAxisYRangeForDSLMuMeter;
            ((XYDiagram)chartDsl.Diagram).SecondaryAxesY[0].WholeRange.MinValue = -topAxisYRangeForDSLMuMeter;

            var chartIsf = report.Bands["Detail"].FindControl("xrChart3", true) as XRChart;
            // The ISF tolerance band is drawn symmetrically at plus and minus IsfTolerance across
            // the range, but only when ISF validation is on.
            if (reportSources.Item1.HeaderInformation.IsfValidationMode >= 1)
            {
                
                chartIsf.Series["PositiveTolerance"].Points.AddPoint(distanceToolInfo,
                    reportSources.Item1.ToolInfo.IsfTolerance);
                chartIsf.Series["PositiveTolerance"].Points.AddPoint(
                    distanceToolInfo + reportSources.Item1.HeaderInformation.MeasuringRange,
                    reportSources.Item1.ToolInfo.IsfTolerance);
                chartIsf.Series["NegativeTolerance"].Points.AddPoint(distanceToolInfo,
                    -reportSources.Item1.ToolInfo.IsfTolerance);
                chartIsf.Series["NegativeTolerance"].Points.AddPoint(
                    distanceToolInfo + reportSources.Item1.HeaderInformation.MeasuringRange,
                    -reportSources.Item1.ToolInfo.IsfTolerance);
            }

            // isf start and value
            var isfStart = reportSources.Item1.HeaderInformation.IsfValidationMode == 2 ? 1.5 : 0.5; 
            // The first ISF point sits 1.5 grid steps past the start in mode 2, and 0.5 steps past
            // it otherwise. For example, with a start of 0.5 and a step of 0.25, mode 1 gives
            // 0.625.
            var isfMeasureAt = distanceToolInfo + measuringRange * isfStart;

            // ISF points are added whether or not validation is on; each following value is one
            // grid step further. Continuing the example, the points fall at 0.625, 0.875, 1.125
            // and so on.
            for (int i = 0; i < reportSources.Item1.ISFErrorPercentage.Count; i++)
            {
                chartIsf.Series["ISF"].Points.AddPoint(isfMeasureAt + i * measuringRange, reportSources.Item1.ISFErrorPercentage[i].DoubleValue);
            }

            // SIGNATURE

            XRControlCollection controlsFooter = report.Bands[BandKind.BottomMargin].Controls;

            // The remarks, signature and creation labels sit in the bottom margin band, so they
            // are looked up in that band's controls rather than in Detail.
            var xrLabelRemarks = (XRLabel)controlsFooter["xrLabelRemarks"];
            xrLabelRemarks.Text = languageText.Remarks;

            var remarkValue = (XRLabel)controlsFooter["xrLabelRemarksValue"];
            remarkValue.Text = reportSources.Item1.HeaderInformation.Remarks;

            var signature = (XRLabel)controlsFooter["xrLabelSignature"];
            signature.Text = languageText.Signature;

            var version = (XRLabel)controlsFooter["xrLabelVersion"];
            // The report version shown is the localized caption followed by a fixed number written
            // into this line.
            version.Text = languageText.ReportVersion + " 1.3"; 

            var footerCreatedOn = (XRLabel)controlsFooter["xrLabelCreatedOn"];
            footerCreatedOn.Text = languageText.CreatedOn;
            var createdValue = (XRLabel)controlsFooter["xrLabelCreatedOnVal"];
            // The creation time is taken at the moment of building, in local time, and formatted
            // with the current UI culture.
            createdValue.Text = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture);

            var createdBy = (XRLabel)controlsFooter["xrLabelCreatedBy"];
            createdBy.Text = languageText.InspectedBy;
            var nameValue = (XRLabel)controlsFooter["xrLabelCreatedByVal"];
            nameValue.Text = reportSources.Item1.HeaderInformation.InscpectedBy;
            
            // Sets the window title, hands the finished report to the window's view model, stores
            // the window in the ReportWindow property, then shows it; the DataContext must be a
            // ReportMainWindowViewModel, or the cast throws.
            reportWindow!.Title = i18nString["titleReportWindow"] as string;
            ((ReportMainWindowViewModel)reportWindow.DataContext).Report = report;
            ReportWindow = reportWindow;
            reportWindow.Show();
        }

        /// <summary>
        /// The icon is looked up by key in the global resource dictionary; if the entry is missing
        /// or is not an ImageSource, the as-cast returns null.
        /// </summary>
        public override ImageSource Icon
        {
            get { return grd["ico_report_modbus"] as ImageSource; }
        }
    }
}
