namespace ReportingModule.Reports.CaliVeri
{
    public partial class DevExCaliVeriReport
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrSubreportPageHeader = new DevExpress.XtraReports.UI.XRSubreport();
            xrLabelConfigurationValues = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCalibrationType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel48 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelConverterType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel52 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelConverterFw = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel50 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelConverterSerial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel53 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSensorType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel43 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSensorSerial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel45 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDetune = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel69 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelExtendedRangeFactor = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel23 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCableType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel15 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCableSerial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel73 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSystemCableLength = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel77 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelOutputVoltageStart = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel67 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDateLastChange = new DevExpress.XtraReports.UI.XRLabel();
            xrValueDateLastChange = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDateLastChangeUTC = new DevExpress.XtraReports.UI.XRLabel();
            xrValueDateLastChangeUTC = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelUserLastChange = new DevExpress.XtraReports.UI.XRLabel();
            xrValueUserLastChange = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelConfigurationVersion = new DevExpress.XtraReports.UI.XRLabel();
            xrValueConfigurationVersion = new DevExpress.XtraReports.UI.XRLabel();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            xrLabelCalibrationVerificationEnv = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelTargetMaterial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel40 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelTargetShape = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel42 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelVerificationToolBrandModel = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel65 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelVerificationToolSerial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel64 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMachineStudioVersion = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            xrLabelDefaultValues = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelReferenceSensitivity = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMeasuringRange = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel20 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDesiredInitialAirGap = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDesiredCenterPoint = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel28 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCenterPointTolerance = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel33 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelAcceptableDslToleranceProcent = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelAcceptableDslToleranceMicro = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel34 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelAcceptableIsfToleranceProcent = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelAcceptableIsfValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLine3 = new DevExpress.XtraReports.UI.XRLine();
            xrLabelCaibrationResults = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassed = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCenterOfMr = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel61 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedCenterPoint = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxPosDslPercent = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedPositiveDslPercent = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxNegDsl = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedNegativDslPercent = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxPosDslMicro = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel24 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedPositiveDslMicro = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxNegDslMicro = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel32 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedNegativeDslMicro = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxPosIsf = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxPositivIsfValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedPositiveIsf = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxNegIsf = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxNegativIsfValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelPassedNegativeIsf = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSensitivityResult = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel75 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDifferenceRef = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel36 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCalibrationResult = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelResultCalibration = new DevExpress.XtraReports.UI.XRLabel();
            xrLine4 = new DevExpress.XtraReports.UI.XRLine();
            xrSubVoltageValues = new DevExpress.XtraReports.UI.XRSubreport();
            xrSubIsfError = new DevExpress.XtraReports.UI.XRSubreport();
            xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
            chartTitle1 = new DevExpress.XtraCharts.ChartTitle();
            series1 = new DevExpress.XtraCharts.Series();
            series2 = new DevExpress.XtraCharts.Series();
            xrChart1 = new DevExpress.XtraReports.UI.XRChart();
            xrSubreportScale1 = new DevExpress.XtraReports.UI.XRSubreport();
            xyDiagram2 = new DevExpress.XtraCharts.XYDiagram();
            chartTitle2 = new DevExpress.XtraCharts.ChartTitle();
            series3 = new DevExpress.XtraCharts.Series();
            series4 = new DevExpress.XtraCharts.Series();
            series5 = new DevExpress.XtraCharts.Series();
            secondaryAxisY2 = new DevExpress.XtraCharts.SecondaryAxisY();
            xrChart2 = new DevExpress.XtraReports.UI.XRChart();
            xrSubreportScale2 = new DevExpress.XtraReports.UI.XRSubreport();
            xyDiagram3 = new DevExpress.XtraCharts.XYDiagram();
            chartTitle3 = new DevExpress.XtraCharts.ChartTitle();
            series6 = new DevExpress.XtraCharts.Series();
            series7 = new DevExpress.XtraCharts.Series();
            series8 = new DevExpress.XtraCharts.Series();
            xrChart3 = new DevExpress.XtraReports.UI.XRChart();
            xrSubreportScale3 = new DevExpress.XtraReports.UI.XRSubreport();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabelRemarks = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelRemarksValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOn = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOnVal = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedBy = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedByVal = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSignature = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelVersion = new DevExpress.XtraReports.UI.XRLabel();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            DateTimeNow = new DevExpress.XtraReports.UI.CalculatedField();
            centerPointOk = new DevExpress.XtraReports.UI.CalculatedField();
            maxPositiveDslPercent = new DevExpress.XtraReports.UI.CalculatedField();
            maxNegativeDslPercent = new DevExpress.XtraReports.UI.CalculatedField();
            maxPositiveDslMicro = new DevExpress.XtraReports.UI.CalculatedField();
            maxNegativeDslMicro = new DevExpress.XtraReports.UI.CalculatedField();
            maxPositiveIsf = new DevExpress.XtraReports.UI.CalculatedField();
            maxNegativeIsf = new DevExpress.XtraReports.UI.CalculatedField();
            caliPassedOrFailed = new DevExpress.XtraReports.UI.CalculatedField();
            ReportItems = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 150F;
            TopMargin.Name = "TopMargin";
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportPageHeader });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 325F;
            PageHeader.Name = "PageHeader";
            // 
            // xrSubreportPageHeader
            // 
            xrSubreportPageHeader.Dpi = 254F;
            xrSubreportPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportPageHeader.Name = "xrSubreportPageHeader";
            xrSubreportPageHeader.ReportSource = new ReportingModule.Reports.Relay.XtraPageHeaderReport();
            xrSubreportPageHeader.SizeF = new System.Drawing.SizeF(1812F, 275F);
            // 
            // xrLabelConfigurationValues
            // 
            xrLabelConfigurationValues.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelConfigurationValues.Dpi = 254F;
            xrLabelConfigurationValues.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelConfigurationValues.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelConfigurationValues.Name = "xrLabelConfigurationValues";
            xrLabelConfigurationValues.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabelConfigurationValues.Text = "xrLabelConfigurationValues";
            // 
            // xrLabelCalibrationType
            // 
            xrLabelCalibrationType.Dpi = 254F;
            xrLabelCalibrationType.LocationFloat = new DevExpress.Utils.PointFloat(0F, 70F);
            xrLabelCalibrationType.Name = "xrLabelCalibrationType";
            xrLabelCalibrationType.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCalibrationType.Text = "xrLabelCalibrationType";
            // 
            // xrLabel48
            // 
            xrLabel48.Dpi = 254F;
            xrLabel48.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.CalStateName]") });
            xrLabel48.LocationFloat = new DevExpress.Utils.PointFloat(900F, 70F);
            xrLabel48.Name = "xrLabel48";
            xrLabel48.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelConverterType
            // 
            xrLabelConverterType.Dpi = 254F;
            xrLabelConverterType.LocationFloat = new DevExpress.Utils.PointFloat(0F, 130F);
            xrLabelConverterType.Name = "xrLabelConverterType";
            xrLabelConverterType.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelConverterType.Text = "xrLabelConverterType";
            // 
            // xrLabel52
            // 
            xrLabel52.Dpi = 254F;
            xrLabel52.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.ConverterType]") });
            xrLabel52.LocationFloat = new DevExpress.Utils.PointFloat(900F, 130F);
            xrLabel52.Name = "xrLabel52";
            xrLabel52.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelConverterFw
            // 
            xrLabelConverterFw.Dpi = 254F;
            xrLabelConverterFw.LocationFloat = new DevExpress.Utils.PointFloat(0F, 190F);
            xrLabelConverterFw.Name = "xrLabelConverterFw";
            xrLabelConverterFw.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelConverterFw.Text = "xrLabelConverterFw";
            // 
            // xrLabel50
            // 
            xrLabel50.Dpi = 254F;
            xrLabel50.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.ConverterFw]") });
            xrLabel50.LocationFloat = new DevExpress.Utils.PointFloat(900F, 190F);
            xrLabel50.Name = "xrLabel50";
            xrLabel50.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelConverterSerial
            // 
            xrLabelConverterSerial.Dpi = 254F;
            xrLabelConverterSerial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 250F);
            xrLabelConverterSerial.Name = "xrLabelConverterSerial";
            xrLabelConverterSerial.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelConverterSerial.Text = "xrLabelConverterSerial";
            // 
            // xrLabel53
            // 
            xrLabel53.Dpi = 254F;
            xrLabel53.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.ConverterSerial]") });
            xrLabel53.LocationFloat = new DevExpress.Utils.PointFloat(900F, 250F);
            xrLabel53.Name = "xrLabel53";
            xrLabel53.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelSensorType
            // 
            xrLabelSensorType.Dpi = 254F;
            xrLabelSensorType.LocationFloat = new DevExpress.Utils.PointFloat(0F, 310F);
            xrLabelSensorType.Name = "xrLabelSensorType";
            xrLabelSensorType.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelSensorType.Text = "xrLabelSensorType";
            // 
            // xrLabel43
            // 
            xrLabel43.Dpi = 254F;
            xrLabel43.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.SensorName]") });
            xrLabel43.LocationFloat = new DevExpress.Utils.PointFloat(900F, 310F);
            xrLabel43.Name = "xrLabel43";
            xrLabel43.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelSensorSerial
            // 
            xrLabelSensorSerial.Dpi = 254F;
            xrLabelSensorSerial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 370F);
            xrLabelSensorSerial.Name = "xrLabelSensorSerial";
            xrLabelSensorSerial.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelSensorSerial.Text = "xrLabelSensorSerial";
            // 
            // xrLabel45
            // 
            xrLabel45.Dpi = 254F;
            xrLabel45.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.SensorSerial]") });
            xrLabel45.LocationFloat = new DevExpress.Utils.PointFloat(900F, 370F);
            xrLabel45.Name = "xrLabel45";
            xrLabel45.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelDetune
            // 
            xrLabelDetune.Dpi = 254F;
            xrLabelDetune.LocationFloat = new DevExpress.Utils.PointFloat(0F, 430F);
            xrLabelDetune.Name = "xrLabelDetune";
            xrLabelDetune.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDetune.Text = "xrLabelDetune";
            // 
            // xrLabel69
            // 
            xrLabel69.Dpi = 254F;
            xrLabel69.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.DetuneName]") });
            xrLabel69.LocationFloat = new DevExpress.Utils.PointFloat(900F, 430F);
            xrLabel69.Name = "xrLabel69";
            xrLabel69.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelExtendedRangeFactor
            // 
            xrLabelExtendedRangeFactor.Dpi = 254F;
            xrLabelExtendedRangeFactor.LocationFloat = new DevExpress.Utils.PointFloat(0F, 490F);
            xrLabelExtendedRangeFactor.Name = "xrLabelExtendedRangeFactor";
            xrLabelExtendedRangeFactor.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelExtendedRangeFactor.Text = "xrLabelExtendedRangeFactor";
            // 
            // xrLabel23
            // 
            xrLabel23.Dpi = 254F;
            xrLabel23.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.MeasuringRangeFactor]") });
            xrLabel23.LocationFloat = new DevExpress.Utils.PointFloat(900F, 490F);
            xrLabel23.Name = "xrLabel23";
            xrLabel23.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelCableType
            // 
            xrLabelCableType.Dpi = 254F;
            xrLabelCableType.LocationFloat = new DevExpress.Utils.PointFloat(0F, 550F);
            xrLabelCableType.Name = "xrLabelCableType";
            xrLabelCableType.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCableType.Text = "xrLabelCableType";
            // 
            // xrLabel15
            // 
            xrLabel15.Dpi = 254F;
            xrLabel15.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.CableType]") });
            xrLabel15.LocationFloat = new DevExpress.Utils.PointFloat(900F, 550F);
            xrLabel15.Name = "xrLabel15";
            xrLabel15.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelCableSerial
            // 
            xrLabelCableSerial.Dpi = 254F;
            xrLabelCableSerial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 610F);
            xrLabelCableSerial.Name = "xrLabelCableSerial";
            xrLabelCableSerial.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCableSerial.Text = "xrLabelCableSerial";
            // 
            // xrLabel73
            // 
            xrLabel73.Dpi = 254F;
            xrLabel73.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.CableSerial]") });
            xrLabel73.LocationFloat = new DevExpress.Utils.PointFloat(900F, 610F);
            xrLabel73.Name = "xrLabel73";
            xrLabel73.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelSystemCableLength
            // 
            xrLabelSystemCableLength.Dpi = 254F;
            xrLabelSystemCableLength.LocationFloat = new DevExpress.Utils.PointFloat(0F, 670F);
            xrLabelSystemCableLength.Name = "xrLabelSystemCableLength";
            xrLabelSystemCableLength.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelSystemCableLength.Text = "xrLabelSystemCableLength";
            // 
            // xrLabel77
            // 
            xrLabel77.Dpi = 254F;
            xrLabel77.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [HeaderInformation.SystemCableLength])") });
            xrLabel77.LocationFloat = new DevExpress.Utils.PointFloat(900F, 670F);
            xrLabel77.Name = "xrLabel77";
            xrLabel77.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelOutputVoltageStart
            // 
            xrLabelOutputVoltageStart.Dpi = 254F;
            xrLabelOutputVoltageStart.LocationFloat = new DevExpress.Utils.PointFloat(0F, 730F);
            xrLabelOutputVoltageStart.Name = "xrLabelOutputVoltageStart";
            xrLabelOutputVoltageStart.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelOutputVoltageStart.Text = "xrLabelOutputVoltageStart";
            // 
            // xrLabel67
            // 
            xrLabel67.Dpi = 254F;
            xrLabel67.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', Iif([HeaderInformation.UseApiOutputSensitivity], -2.13, -2.0))") });
            xrLabel67.LocationFloat = new DevExpress.Utils.PointFloat(900F, 730F);
            xrLabel67.Name = "xrLabel67";
            xrLabel67.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelDateLastChange
            // 
            xrLabelDateLastChange.Dpi = 254F;
            xrLabelDateLastChange.LocationFloat = new DevExpress.Utils.PointFloat(0F, 790F);
            xrLabelDateLastChange.Name = "xrLabelDateLastChange";
            xrLabelDateLastChange.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDateLastChange.Text = "xrLabelDateLastChange";
            // 
            // xrValueDateLastChange
            // 
            xrValueDateLastChange.Dpi = 254F;
            xrValueDateLastChange.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.LastConfiguredOnLocal]") });
            xrValueDateLastChange.LocationFloat = new DevExpress.Utils.PointFloat(900F, 790F);
            xrValueDateLastChange.Name = "xrValueDateLastChange";
            xrValueDateLastChange.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelDateLastChangeUTC
            // 
            xrLabelDateLastChangeUTC.Dpi = 254F;
            xrLabelDateLastChangeUTC.LocationFloat = new DevExpress.Utils.PointFloat(0F, 850F);
            xrLabelDateLastChangeUTC.Name = "xrLabelDateLastChangeUTC";
            xrLabelDateLastChangeUTC.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDateLastChangeUTC.Text = "xrLabelDateLastChangeUTC";
            // 
            // xrValueDateLastChangeUTC
            // 
            xrValueDateLastChangeUTC.Dpi = 254F;
            xrValueDateLastChangeUTC.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.LastConfiguredOnUTC]") });
            xrValueDateLastChangeUTC.LocationFloat = new DevExpress.Utils.PointFloat(900F, 850F);
            xrValueDateLastChangeUTC.Name = "xrValueDateLastChangeUTC";
            xrValueDateLastChangeUTC.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelUserLastChange
            // 
            xrLabelUserLastChange.Dpi = 254F;
            xrLabelUserLastChange.LocationFloat = new DevExpress.Utils.PointFloat(0F, 910F);
            xrLabelUserLastChange.Name = "xrLabelUserLastChange";
            xrLabelUserLastChange.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelUserLastChange.Text = "xrLabelUserLastChange";
            // 
            // xrValueUserLastChange
            // 
            xrValueUserLastChange.Dpi = 254F;
            xrValueUserLastChange.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.LastConfiguredBy]") });
            xrValueUserLastChange.LocationFloat = new DevExpress.Utils.PointFloat(900F, 910F);
            xrValueUserLastChange.Name = "xrValueUserLastChange";
            xrValueUserLastChange.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelConfigurationVersion
            // 
            xrLabelConfigurationVersion.Dpi = 254F;
            xrLabelConfigurationVersion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 970F);
            xrLabelConfigurationVersion.Name = "xrLabelConfigurationVersion";
            xrLabelConfigurationVersion.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelConfigurationVersion.Text = "xrLabelConfigurationVersion";
            // 
            // xrValueConfigurationVersion
            // 
            xrValueConfigurationVersion.Dpi = 254F;
            xrValueConfigurationVersion.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.ConfigurationVersion]") });
            xrValueConfigurationVersion.LocationFloat = new DevExpress.Utils.PointFloat(900F, 970F);
            xrValueConfigurationVersion.Name = "xrValueConfigurationVersion";
            xrValueConfigurationVersion.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1035F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(1812F, 10F);
            // 
            // xrLabelCalibrationVerificationEnv
            // 
            xrLabelCalibrationVerificationEnv.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelCalibrationVerificationEnv.Dpi = 254F;
            xrLabelCalibrationVerificationEnv.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCalibrationVerificationEnv.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1050F);
            xrLabelCalibrationVerificationEnv.Name = "xrLabelCalibrationVerificationEnv";
            xrLabelCalibrationVerificationEnv.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabelCalibrationVerificationEnv.Text = "xrLabelCalibrationVerificationEnv";
            // 
            // xrLabelTargetMaterial
            // 
            xrLabelTargetMaterial.Dpi = 254F;
            xrLabelTargetMaterial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1120F);
            xrLabelTargetMaterial.Name = "xrLabelTargetMaterial";
            xrLabelTargetMaterial.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelTargetMaterial.Text = "xrLabelTargetMaterial";
            // 
            // xrLabel40
            // 
            xrLabel40.Dpi = 254F;
            xrLabel40.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HeaderInformation.TargetMaterialName]") });
            xrLabel40.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1120F);
            xrLabel40.Name = "xrLabel40";
            xrLabel40.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelTargetShape
            // 
            xrLabelTargetShape.Dpi = 254F;
            xrLabelTargetShape.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1180F);
            xrLabelTargetShape.Name = "xrLabelTargetShape";
            xrLabelTargetShape.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelTargetShape.Text = "xrLabelTargetShape";
            // 
            // xrLabel42
            // 
            xrLabel42.Dpi = 254F;
            xrLabel42.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ToolInfo.TargetShape]") });
            xrLabel42.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1180F);
            xrLabel42.Name = "xrLabel42";
            xrLabel42.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelVerificationToolBrandModel
            // 
            xrLabelVerificationToolBrandModel.Dpi = 254F;
            xrLabelVerificationToolBrandModel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1240F);
            xrLabelVerificationToolBrandModel.Name = "xrLabelVerificationToolBrandModel";
            xrLabelVerificationToolBrandModel.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelVerificationToolBrandModel.Text = "xrLabelVerificationToolBrandModel";
            // 
            // xrLabel65
            // 
            xrLabel65.Dpi = 254F;
            xrLabel65.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ToolInfo.VerificationToolBrandAndModel]") });
            xrLabel65.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1240F);
            xrLabel65.Name = "xrLabel65";
            xrLabel65.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelVerificationToolSerial
            // 
            xrLabelVerificationToolSerial.Dpi = 254F;
            xrLabelVerificationToolSerial.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1300F);
            xrLabelVerificationToolSerial.Name = "xrLabelVerificationToolSerial";
            xrLabelVerificationToolSerial.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelVerificationToolSerial.Text = "xrLabelVerificationToolSerial";
            // 
            // xrLabel64
            // 
            xrLabel64.Dpi = 254F;
            xrLabel64.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ToolInfo.VerificationToolSerial]") });
            xrLabel64.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1300F);
            xrLabel64.Name = "xrLabel64";
            xrLabel64.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelMachineStudioVersion
            // 
            xrLabelMachineStudioVersion.Dpi = 254F;
            xrLabelMachineStudioVersion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1360F);
            xrLabelMachineStudioVersion.Name = "xrLabelMachineStudioVersion";
            xrLabelMachineStudioVersion.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMachineStudioVersion.Text = "xrLabelMachineStudioVersion";
            // 
            // xrLabel10
            // 
            xrLabel10.Dpi = 254F;
            xrLabel10.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[MachineStudioVersion]") });
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1360F);
            xrLabel10.Name = "xrLabel10";
            xrLabel10.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLine2
            // 
            xrLine2.Dpi = 254F;
            xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1425F);
            xrLine2.Name = "xrLine2";
            xrLine2.SizeF = new System.Drawing.SizeF(1812F, 10F);
            // 
            // xrLabelDefaultValues
            // 
            xrLabelDefaultValues.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelDefaultValues.Dpi = 254F;
            xrLabelDefaultValues.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelDefaultValues.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1440F);
            xrLabelDefaultValues.Name = "xrLabelDefaultValues";
            xrLabelDefaultValues.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabelDefaultValues.Text = "xrLabelDefaultValues";
            // 
            // xrLabelReferenceSensitivity
            // 
            xrLabelReferenceSensitivity.Dpi = 254F;
            xrLabelReferenceSensitivity.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1510F);
            xrLabelReferenceSensitivity.Name = "xrLabelReferenceSensitivity";
            xrLabelReferenceSensitivity.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelReferenceSensitivity.Text = "xrLabelReferenceSensitivity";
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [HeaderInformation.ReferenceSensitivity])") });
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1510F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelMeasuringRange
            // 
            xrLabelMeasuringRange.Dpi = 254F;
            xrLabelMeasuringRange.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1570F);
            xrLabelMeasuringRange.Name = "xrLabelMeasuringRange";
            xrLabelMeasuringRange.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMeasuringRange.Text = "xrLabelMeasuringRange";
            // 
            // xrLabel20
            // 
            xrLabel20.Dpi = 254F;
            xrLabel20.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}', [HeaderInformation.MeasuringRange])") });
            xrLabel20.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1570F);
            xrLabel20.Name = "xrLabel20";
            xrLabel20.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelDesiredInitialAirGap
            // 
            xrLabelDesiredInitialAirGap.Dpi = 254F;
            xrLabelDesiredInitialAirGap.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1630F);
            xrLabelDesiredInitialAirGap.Name = "xrLabelDesiredInitialAirGap";
            xrLabelDesiredInitialAirGap.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDesiredInitialAirGap.Text = "xrLabelDesiredInitialAirGap";
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}', [HeaderInformation.ExpectedInitialAirGap])") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1630F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelDesiredCenterPoint
            // 
            xrLabelDesiredCenterPoint.Dpi = 254F;
            xrLabelDesiredCenterPoint.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1690F);
            xrLabelDesiredCenterPoint.Name = "xrLabelDesiredCenterPoint";
            xrLabelDesiredCenterPoint.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDesiredCenterPoint.Text = "xrLabelDesiredCenterPoint";
            // 
            // xrLabel28
            // 
            xrLabel28.Dpi = 254F;
            xrLabel28.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}', [HeaderInformation.ExpectedInitialAirGap] + [HeaderInformation.MeasuringRange] / 2)") });
            xrLabel28.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1690F);
            xrLabel28.Name = "xrLabel28";
            xrLabel28.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelCenterPointTolerance
            // 
            xrLabelCenterPointTolerance.Dpi = 254F;
            xrLabelCenterPointTolerance.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1750F);
            xrLabelCenterPointTolerance.Name = "xrLabelCenterPointTolerance";
            xrLabelCenterPointTolerance.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCenterPointTolerance.Text = "xrLabelCenterPointTolerance";
            // 
            // xrLabel33
            // 
            xrLabel33.Dpi = 254F;
            xrLabel33.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3} / {1:n3}', [ToolInfo.PositiveCenterPointTolerance], [ToolInfo.NegativeCenterPointTolerance])") });
            xrLabel33.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1750F);
            xrLabel33.Name = "xrLabel33";
            xrLabel33.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelAcceptableDslToleranceProcent
            // 
            xrLabelAcceptableDslToleranceProcent.Dpi = 254F;
            xrLabelAcceptableDslToleranceProcent.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1810F);
            xrLabelAcceptableDslToleranceProcent.Name = "xrLabelAcceptableDslToleranceProcent";
            xrLabelAcceptableDslToleranceProcent.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelAcceptableDslToleranceProcent.Text = "xrLabelAcceptableDslToleranceProcent";
            // 
            // xrLabel11
            // 
            xrLabel11.Dpi = 254F;
            xrLabel11.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3} / {1:n3}', [ToolInfo.PositiveLinearityTolerance], [ToolInfo.NegativeLinearityTolerance])") });
            xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1810F);
            xrLabel11.Name = "xrLabel11";
            xrLabel11.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelAcceptableDslToleranceMicro
            // 
            xrLabelAcceptableDslToleranceMicro.Dpi = 254F;
            xrLabelAcceptableDslToleranceMicro.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1870F);
            xrLabelAcceptableDslToleranceMicro.Name = "xrLabelAcceptableDslToleranceMicro";
            xrLabelAcceptableDslToleranceMicro.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelAcceptableDslToleranceMicro.Text = "xrLabelAcceptableDslToleranceMicro";
            // 
            // xrLabel34
            // 
            xrLabel34.Dpi = 254F;
            xrLabel34.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n1} / {1:n1}', [ToolInfo.PositiveLinearityTolerance] * [HeaderInformation.MeasuringRange] * 10, [ToolInfo.NegativeLinearityTolerance] * [HeaderInformation.MeasuringRange] * 10)") });
            xrLabel34.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1870F);
            xrLabel34.Name = "xrLabel34";
            xrLabel34.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLabelAcceptableIsfToleranceProcent
            // 
            xrLabelAcceptableIsfToleranceProcent.Dpi = 254F;
            xrLabelAcceptableIsfToleranceProcent.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1930F);
            xrLabelAcceptableIsfToleranceProcent.Name = "xrLabelAcceptableIsfToleranceProcent";
            xrLabelAcceptableIsfToleranceProcent.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelAcceptableIsfToleranceProcent.Text = "xrLabelAcceptableIsfToleranceProcent";
            // 
            // xrLabelAcceptableIsfValue
            // 
            xrLabelAcceptableIsfValue.Dpi = 254F;
            xrLabelAcceptableIsfValue.LocationFloat = new DevExpress.Utils.PointFloat(900F, 1930F);
            xrLabelAcceptableIsfValue.Name = "xrLabelAcceptableIsfValue";
            xrLabelAcceptableIsfValue.SizeF = new System.Drawing.SizeF(912F, 60F);
            // 
            // xrLine3
            // 
            xrLine3.Dpi = 254F;
            xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1995F);
            xrLine3.Name = "xrLine3";
            xrLine3.SizeF = new System.Drawing.SizeF(1812F, 10F);
            // 
            // xrLabelCaibrationResults
            // 
            xrLabelCaibrationResults.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelCaibrationResults.Dpi = 254F;
            xrLabelCaibrationResults.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCaibrationResults.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2010F);
            xrLabelCaibrationResults.Name = "xrLabelCaibrationResults";
            xrLabelCaibrationResults.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelCaibrationResults.Text = "xrLabelCaibrationResults";
            // 
            // xrLabelPassed
            // 
            xrLabelPassed.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelPassed.Dpi = 254F;
            xrLabelPassed.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelPassed.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2010F);
            xrLabelPassed.Name = "xrLabelPassed";
            xrLabelPassed.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassed.Text = "xrLabelPassed";
            xrLabelPassed.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelCenterOfMr
            // 
            xrLabelCenterOfMr.Dpi = 254F;
            xrLabelCenterOfMr.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2080F);
            xrLabelCenterOfMr.Name = "xrLabelCenterOfMr";
            xrLabelCenterOfMr.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCenterOfMr.Text = "xrLabelCenterOfMr";
            // 
            // xrLabel61
            // 
            xrLabel61.Dpi = 254F;
            xrLabel61.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}', [ToolInfo.MeasuredCenterPoint])") });
            xrLabel61.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2080F);
            xrLabel61.Name = "xrLabel61";
            xrLabel61.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedCenterPoint
            // 
            xrLabelPassedCenterPoint.Dpi = 254F;
            xrLabelPassedCenterPoint.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2080F);
            xrLabelPassedCenterPoint.Name = "xrLabelPassedCenterPoint";
            xrLabelPassedCenterPoint.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedCenterPoint.Text = "xrLabelPassedCenterPoint";
            xrLabelPassedCenterPoint.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxPosDslPercent
            // 
            xrLabelMaxPosDslPercent.Dpi = 254F;
            xrLabelMaxPosDslPercent.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2140F);
            xrLabelMaxPosDslPercent.Name = "xrLabelMaxPosDslPercent";
            xrLabelMaxPosDslPercent.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxPosDslPercent.Text = "xrLabelMaxPosDslPercent";
            // 
            // xrLabel5
            // 
            xrLabel5.Dpi = 254F;
            xrLabel5.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [MaxPosDslPercent])") });
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2140F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedPositiveDslPercent
            // 
            xrLabelPassedPositiveDslPercent.Dpi = 254F;
            xrLabelPassedPositiveDslPercent.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2140F);
            xrLabelPassedPositiveDslPercent.Name = "xrLabelPassedPositiveDslPercent";
            xrLabelPassedPositiveDslPercent.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedPositiveDslPercent.Text = "xrLabelPassedPositiveDslPercent";
            xrLabelPassedPositiveDslPercent.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxNegDsl
            // 
            xrLabelMaxNegDsl.Dpi = 254F;
            xrLabelMaxNegDsl.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2200F);
            xrLabelMaxNegDsl.Name = "xrLabelMaxNegDsl";
            xrLabelMaxNegDsl.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxNegDsl.Text = "xrLabelMaxNegDsl";
            // 
            // xrLabel8
            // 
            xrLabel8.Dpi = 254F;
            xrLabel8.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [MaxNegDslPercent])") });
            xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2200F);
            xrLabel8.Name = "xrLabel8";
            xrLabel8.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedNegativDslPercent
            // 
            xrLabelPassedNegativDslPercent.Dpi = 254F;
            xrLabelPassedNegativDslPercent.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2200F);
            xrLabelPassedNegativDslPercent.Name = "xrLabelPassedNegativDslPercent";
            xrLabelPassedNegativDslPercent.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedNegativDslPercent.Text = "xrLabelPassedNegativDslPercent";
            xrLabelPassedNegativDslPercent.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxPosDslMicro
            // 
            xrLabelMaxPosDslMicro.Dpi = 254F;
            xrLabelMaxPosDslMicro.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2260F);
            xrLabelMaxPosDslMicro.Name = "xrLabelMaxPosDslMicro";
            xrLabelMaxPosDslMicro.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxPosDslMicro.Text = "xrLabelMaxPosDslMicro";
            // 
            // xrLabel24
            // 
            xrLabel24.Dpi = 254F;
            xrLabel24.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n1}', [MaxPosDslMicro])") });
            xrLabel24.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2260F);
            xrLabel24.Name = "xrLabel24";
            xrLabel24.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedPositiveDslMicro
            // 
            xrLabelPassedPositiveDslMicro.Dpi = 254F;
            xrLabelPassedPositiveDslMicro.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2260F);
            xrLabelPassedPositiveDslMicro.Name = "xrLabelPassedPositiveDslMicro";
            xrLabelPassedPositiveDslMicro.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedPositiveDslMicro.Text = "xrLabelPassedPositiveDslMicro";
            xrLabelPassedPositiveDslMicro.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxNegDslMicro
            // 
            xrLabelMaxNegDslMicro.Dpi = 254F;
            xrLabelMaxNegDslMicro.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2320F);
            xrLabelMaxNegDslMicro.Name = "xrLabelMaxNegDslMicro";
            xrLabelMaxNegDslMicro.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxNegDslMicro.Text = "xrLabelMaxNegDslMicro";
            // 
            // xrLabel32
            // 
            xrLabel32.Dpi = 254F;
            xrLabel32.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n1}', [MaxNegDslMicro])") });
            xrLabel32.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2320F);
            xrLabel32.Name = "xrLabel32";
            xrLabel32.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedNegativeDslMicro
            // 
            xrLabelPassedNegativeDslMicro.Dpi = 254F;
            xrLabelPassedNegativeDslMicro.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2320F);
            xrLabelPassedNegativeDslMicro.Name = "xrLabelPassedNegativeDslMicro";
            xrLabelPassedNegativeDslMicro.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedNegativeDslMicro.Text = "xrLabelPassedNegativeDslMicro";
            xrLabelPassedNegativeDslMicro.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxPosIsf
            // 
            xrLabelMaxPosIsf.Dpi = 254F;
            xrLabelMaxPosIsf.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2380F);
            xrLabelMaxPosIsf.Name = "xrLabelMaxPosIsf";
            xrLabelMaxPosIsf.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxPosIsf.Text = "xrLabelMaxPosIsf";
            // 
            // xrLabelMaxPositivIsfValue
            // 
            xrLabelMaxPositivIsfValue.Dpi = 254F;
            xrLabelMaxPositivIsfValue.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [MaxPosIsfPercent])") });
            xrLabelMaxPositivIsfValue.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2380F);
            xrLabelMaxPositivIsfValue.Name = "xrLabelMaxPositivIsfValue";
            xrLabelMaxPositivIsfValue.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedPositiveIsf
            // 
            xrLabelPassedPositiveIsf.Dpi = 254F;
            xrLabelPassedPositiveIsf.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2380F);
            xrLabelPassedPositiveIsf.Name = "xrLabelPassedPositiveIsf";
            xrLabelPassedPositiveIsf.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedPositiveIsf.Text = "xrLabelPassedPositiveIsf";
            xrLabelPassedPositiveIsf.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMaxNegIsf
            // 
            xrLabelMaxNegIsf.Dpi = 254F;
            xrLabelMaxNegIsf.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2440F);
            xrLabelMaxNegIsf.Name = "xrLabelMaxNegIsf";
            xrLabelMaxNegIsf.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelMaxNegIsf.Text = "xrLabelMaxNegIsf";
            // 
            // xrLabelMaxNegativIsfValue
            // 
            xrLabelMaxNegativIsfValue.Dpi = 254F;
            xrLabelMaxNegativIsfValue.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [MaxNegIsfPercent])") });
            xrLabelMaxNegativIsfValue.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2440F);
            xrLabelMaxNegativIsfValue.Name = "xrLabelMaxNegativIsfValue";
            xrLabelMaxNegativIsfValue.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelPassedNegativeIsf
            // 
            xrLabelPassedNegativeIsf.Dpi = 254F;
            xrLabelPassedNegativeIsf.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 2440F);
            xrLabelPassedNegativeIsf.Name = "xrLabelPassedNegativeIsf";
            xrLabelPassedNegativeIsf.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelPassedNegativeIsf.Text = "xrLabelPassedNegativeIsf";
            xrLabelPassedNegativeIsf.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelSensitivityResult
            // 
            xrLabelSensitivityResult.Dpi = 254F;
            xrLabelSensitivityResult.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2500F);
            xrLabelSensitivityResult.Name = "xrLabelSensitivityResult";
            xrLabelSensitivityResult.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelSensitivityResult.Text = "xrLabelSensitivityResult";
            // 
            // xrLabel75
            // 
            xrLabel75.Dpi = 254F;
            xrLabel75.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [SensitivityResult_VoltPerMm])") });
            xrLabel75.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2500F);
            xrLabel75.Name = "xrLabel75";
            xrLabel75.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelDifferenceRef
            // 
            xrLabelDifferenceRef.Dpi = 254F;
            xrLabelDifferenceRef.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2560F);
            xrLabelDifferenceRef.Name = "xrLabelDifferenceRef";
            xrLabelDifferenceRef.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelDifferenceRef.Text = "xrLabelDifferenceRef";
            // 
            // xrLabel36
            // 
            xrLabel36.Dpi = 254F;
            xrLabel36.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', ([SensitivityResult_VoltPerMm] - [HeaderInformation.ReferenceSensitivity]) / [HeaderInformation.ReferenceSensitivity] * 100)") });
            xrLabel36.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2560F);
            xrLabel36.Name = "xrLabel36";
            xrLabel36.SizeF = new System.Drawing.SizeF(412F, 60F);
            // 
            // xrLabelCalibrationResult
            // 
            xrLabelCalibrationResult.Dpi = 254F;
            xrLabelCalibrationResult.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCalibrationResult.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2620F);
            xrLabelCalibrationResult.Name = "xrLabelCalibrationResult";
            xrLabelCalibrationResult.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelCalibrationResult.Text = "xrLabelCalibrationResult";
            // 
            // xrLabelResultCalibration
            // 
            xrLabelResultCalibration.Dpi = 254F;
            xrLabelResultCalibration.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelResultCalibration.LocationFloat = new DevExpress.Utils.PointFloat(900F, 2620F);
            xrLabelResultCalibration.Name = "xrLabelResultCalibration";
            xrLabelResultCalibration.SizeF = new System.Drawing.SizeF(912F, 60F);
            xrLabelResultCalibration.Text = "xrLabelResultCalibration";
            xrLabelResultCalibration.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLine4
            // 
            xrLine4.Dpi = 254F;
            xrLine4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2685F);
            xrLine4.Name = "xrLine4";
            xrLine4.SizeF = new System.Drawing.SizeF(1812F, 10F);
            // 
            // xrSubVoltageValues
            // 
            xrSubVoltageValues.Dpi = 254F;
            xrSubVoltageValues.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2700F);
            xrSubVoltageValues.Name = "xrSubVoltageValues";
            xrSubVoltageValues.ReportSource = new ReportingModule.Reports.XtraCaliVeriSubReport();
            xrSubVoltageValues.SizeF = new System.Drawing.SizeF(1562F, 200F);
            // 
            // xrSubIsfError
            // 
            xrSubIsfError.Dpi = 254F;
            xrSubIsfError.LocationFloat = new DevExpress.Utils.PointFloat(1562F, 2700F);
            xrSubIsfError.Name = "xrSubIsfError";
            xrSubIsfError.ReportSource = new ReportingModule.Reports.XtraCaliVeriIsfSubReport();
            xrSubIsfError.SizeF = new System.Drawing.SizeF(250F, 200F);
            // 
            // chartTitle1
            // 
            chartTitle1.Text = "Displacement";
            // 
            // series1
            // 
            series1.ArgumentDataMember = "Distance";
            series1.Name = "Measured";
            series1.ValueDataMembersSerializable = "MeasuredVoltage";
            // 
            // series2
            // 
            series2.ArgumentDataMember = "Distance";
            series2.Name = "Desired";
            series2.ValueDataMembersSerializable = "DesiredVoltage";
            // 
            // xrChart1
            // 
            xrChart1.DataMember = "ToolInfo.MeasuredVoltages";
            xrChart1.Diagram = xyDiagram1;
            xrChart1.Dpi = 254F;
            xrChart1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 2920F);
            xrChart1.Name = "xrChart1";
            xrChart1.Series.AddRange(new DevExpress.XtraCharts.Series[] { series1, series2 });
            xrChart1.SizeF = new System.Drawing.SizeF(1812F, 700F);
            xrChart1.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] { chartTitle1 });
            // 
            // xrSubreportScale1
            // 
            xrSubreportScale1.Dpi = 254F;
            xrSubreportScale1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 3620F);
            xrSubreportScale1.Name = "xrSubreportScale1";
            xrSubreportScale1.ReportSource = new ReportingModule.Reports.XtraCaliVeriGraphScale();
            xrSubreportScale1.SizeF = new System.Drawing.SizeF(1812F, 90F);
            // 
            // xyDiagram2
            // 
            xyDiagram2.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] { secondaryAxisY2 });
            // 
            // chartTitle2
            // 
            chartTitle2.Text = "DSL";
            // 
            // series3
            // 
            series3.ArgumentDataMember = "Distance";
            series3.Name = "DSL";
            series3.ValueDataMembersSerializable = "DSL_Percentage";
            // 
            // series4
            // 
            series4.Name = "PositiveTolerance";
            // 
            // series5
            // 
            series5.Name = "NegativeTolerance";
            // 
            // xrChart2
            // 
            xrChart2.DataMember = "ToolInfo.MeasuredVoltages";
            xrChart2.Diagram = xyDiagram2;
            xrChart2.Dpi = 254F;
            xrChart2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 3730F);
            xrChart2.Name = "xrChart2";
            xrChart2.Series.AddRange(new DevExpress.XtraCharts.Series[] { series3, series4, series5 });
            xrChart2.SizeF = new System.Drawing.SizeF(1812F, 700F);
            xrChart2.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] { chartTitle2 });
            // 
            // xrSubreportScale2
            // 
            xrSubreportScale2.Dpi = 254F;
            xrSubreportScale2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 4430F);
            xrSubreportScale2.Name = "xrSubreportScale2";
            xrSubreportScale2.ReportSource = new ReportingModule.Reports.XtraCaliVeriGraphScale();
            xrSubreportScale2.SizeF = new System.Drawing.SizeF(1812F, 90F);
            // 
            // chartTitle3
            // 
            chartTitle3.Text = "ISF";
            // 
            // series6
            // 
            series6.Name = "ISF";
            // 
            // series7
            // 
            series7.Name = "PositiveTolerance";
            // 
            // series8
            // 
            series8.Name = "NegativeTolerance";
            // 
            // xrChart3
            // 
            xrChart3.Diagram = xyDiagram3;
            xrChart3.Dpi = 254F;
            xrChart3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 4540F);
            xrChart3.Name = "xrChart3";
            xrChart3.Series.AddRange(new DevExpress.XtraCharts.Series[] { series6, series7, series8 });
            xrChart3.SizeF = new System.Drawing.SizeF(1812F, 700F);
            xrChart3.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] { chartTitle3 });
            // 
            // xrSubreportScale3
            // 
            xrSubreportScale3.Dpi = 254F;
            xrSubreportScale3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 5240F);
            xrSubreportScale3.Name = "xrSubreportScale3";
            xrSubreportScale3.ReportSource = new ReportingModule.Reports.XtraCaliVeriGraphScale();
            xrSubreportScale3.SizeF = new System.Drawing.SizeF(1812F, 90F);
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelConfigurationValues, xrLabelCalibrationType, xrLabel48, xrLabelConverterType, xrLabel52, xrLabelConverterFw, xrLabel50, xrLabelConverterSerial, xrLabel53, xrLabelSensorType, xrLabel43, xrLabelSensorSerial, xrLabel45, xrLabelDetune, xrLabel69, xrLabelExtendedRangeFactor, xrLabel23, xrLabelCableType, xrLabel15, xrLabelCableSerial, xrLabel73, xrLabelSystemCableLength, xrLabel77, xrLabelOutputVoltageStart, xrLabel67, xrLabelDateLastChange, xrValueDateLastChange, xrLabelDateLastChangeUTC, xrValueDateLastChangeUTC, xrLabelUserLastChange, xrValueUserLastChange, xrLabelConfigurationVersion, xrValueConfigurationVersion, xrLine1, xrLabelCalibrationVerificationEnv, xrLabelTargetMaterial, xrLabel40, xrLabelTargetShape, xrLabel42, xrLabelVerificationToolBrandModel, xrLabel65, xrLabelVerificationToolSerial, xrLabel64, xrLabelMachineStudioVersion, xrLabel10, xrLine2, xrLabelDefaultValues, xrLabelReferenceSensitivity, xrLabel2, xrLabelMeasuringRange, xrLabel20, xrLabelDesiredInitialAirGap, xrLabel3, xrLabelDesiredCenterPoint, xrLabel28, xrLabelCenterPointTolerance, xrLabel33, xrLabelAcceptableDslToleranceProcent, xrLabel11, xrLabelAcceptableDslToleranceMicro, xrLabel34, xrLabelAcceptableIsfToleranceProcent, xrLabelAcceptableIsfValue, xrLine3, xrLabelCaibrationResults, xrLabelPassed, xrLabelCenterOfMr, xrLabel61, xrLabelPassedCenterPoint, xrLabelMaxPosDslPercent, xrLabel5, xrLabelPassedPositiveDslPercent, xrLabelMaxNegDsl, xrLabel8, xrLabelPassedNegativDslPercent, xrLabelMaxPosDslMicro, xrLabel24, xrLabelPassedPositiveDslMicro, xrLabelMaxNegDslMicro, xrLabel32, xrLabelPassedNegativeDslMicro, xrLabelMaxPosIsf, xrLabelMaxPositivIsfValue, xrLabelPassedPositiveIsf, xrLabelMaxNegIsf, xrLabelMaxNegativIsfValue, xrLabelPassedNegativeIsf, xrLabelSensitivityResult, xrLabel75, xrLabelDifferenceRef, xrLabel36, xrLabelCalibrationResult, xrLabelResultCalibration, xrLine4, xrSubVoltageValues, xrSubIsfError, xrChart1, xrSubreportScale1, xrChart2, xrSubreportScale2, xrChart3, xrSubreportScale3 });
            Detail.Dpi = 254F;
            Detail.HeightF = 5350F;
            Detail.Name = "Detail";
            // 
            // xrLabelRemarks
            // 
            xrLabelRemarks.Dpi = 254F;
            xrLabelRemarks.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelRemarks.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelRemarks.Name = "xrLabelRemarks";
            xrLabelRemarks.SizeF = new System.Drawing.SizeF(400F, 60F);
            xrLabelRemarks.Text = "xrLabelRemarks";
            // 
            // xrLabelRemarksValue
            // 
            xrLabelRemarksValue.Dpi = 254F;
            xrLabelRemarksValue.LocationFloat = new DevExpress.Utils.PointFloat(400F, 0F);
            xrLabelRemarksValue.Name = "xrLabelRemarksValue";
            xrLabelRemarksValue.SizeF = new System.Drawing.SizeF(1412F, 60F);
            xrLabelRemarksValue.Text = "xrLabelRemarksValue";
            // 
            // xrLabelCreatedOn
            // 
            xrLabelCreatedOn.Dpi = 254F;
            xrLabelCreatedOn.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCreatedOn.LocationFloat = new DevExpress.Utils.PointFloat(0F, 60F);
            xrLabelCreatedOn.Name = "xrLabelCreatedOn";
            xrLabelCreatedOn.SizeF = new System.Drawing.SizeF(400F, 60F);
            xrLabelCreatedOn.Text = "xrLabelCreatedOn";
            // 
            // xrLabelCreatedOnVal
            // 
            xrLabelCreatedOnVal.Dpi = 254F;
            xrLabelCreatedOnVal.LocationFloat = new DevExpress.Utils.PointFloat(400F, 60F);
            xrLabelCreatedOnVal.Name = "xrLabelCreatedOnVal";
            xrLabelCreatedOnVal.SizeF = new System.Drawing.SizeF(1412F, 60F);
            xrLabelCreatedOnVal.Text = "xrLabelCreatedOnVal";
            // 
            // xrLabelCreatedBy
            // 
            xrLabelCreatedBy.Dpi = 254F;
            xrLabelCreatedBy.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCreatedBy.LocationFloat = new DevExpress.Utils.PointFloat(0F, 120F);
            xrLabelCreatedBy.Name = "xrLabelCreatedBy";
            xrLabelCreatedBy.SizeF = new System.Drawing.SizeF(400F, 60F);
            xrLabelCreatedBy.Text = "xrLabelCreatedBy";
            // 
            // xrLabelCreatedByVal
            // 
            xrLabelCreatedByVal.Dpi = 254F;
            xrLabelCreatedByVal.LocationFloat = new DevExpress.Utils.PointFloat(400F, 120F);
            xrLabelCreatedByVal.Name = "xrLabelCreatedByVal";
            xrLabelCreatedByVal.SizeF = new System.Drawing.SizeF(1412F, 60F);
            xrLabelCreatedByVal.Text = "xrLabelCreatedByVal";
            // 
            // xrLabelSignature
            // 
            xrLabelSignature.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelSignature.Dpi = 254F;
            xrLabelSignature.LocationFloat = new DevExpress.Utils.PointFloat(0F, 200F);
            xrLabelSignature.Name = "xrLabelSignature";
            xrLabelSignature.SizeF = new System.Drawing.SizeF(900F, 60F);
            xrLabelSignature.Text = "xrLabelSignature";
            // 
            // xrLabelVersion
            // 
            xrLabelVersion.Dpi = 254F;
            xrLabelVersion.LocationFloat = new DevExpress.Utils.PointFloat(1212F, 200F);
            xrLabelVersion.Name = "xrLabelVersion";
            xrLabelVersion.SizeF = new System.Drawing.SizeF(600F, 60F);
            xrLabelVersion.Text = "xrLabelVersion";
            xrLabelVersion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // BottomMargin
            // 
            BottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelRemarks, xrLabelRemarksValue, xrLabelCreatedOn, xrLabelCreatedOnVal, xrLabelCreatedBy, xrLabelCreatedByVal, xrLabelSignature, xrLabelVersion });
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 270F;
            BottomMargin.Name = "BottomMargin";
            // 
            // DateTimeNow
            // 
            DateTimeNow.DisplayName = "DateTimeNow";
            DateTimeNow.Expression = "Now()";
            DateTimeNow.Name = "DateTimeNow";
            // 
            // centerPointOk
            // 
            centerPointOk.DisplayName = "centerPointOk";
            centerPointOk.Expression = "[ToolInfo.MeasuredCenterPoint] - ([HeaderInformation.ExpectedInitialAirGap] + [HeaderInformation.MeasuringRange] / 2) <= [ToolInfo.PositiveCenterPointTolerance] And [ToolInfo.MeasuredCenterPoint] - ([HeaderInformation.ExpectedInitialAirGap] + [HeaderInformation.MeasuringRange] / 2) >= [ToolInfo.NegativeCenterPointTolerance]";
            centerPointOk.Name = "centerPointOk";
            // 
            // maxPositiveDslPercent
            // 
            maxPositiveDslPercent.DisplayName = "maxPositiveDslPercent";
            maxPositiveDslPercent.Expression = "[MaxPosDslPercent] <= [ToolInfo.PositiveLinearityTolerance]";
            maxPositiveDslPercent.Name = "maxPositiveDslPercent";
            // 
            // maxNegativeDslPercent
            // 
            maxNegativeDslPercent.DisplayName = "maxNegativeDslPercent";
            maxNegativeDslPercent.Expression = "[MaxNegDslPercent] >= [ToolInfo.NegativeLinearityTolerance]";
            maxNegativeDslPercent.Name = "maxNegativeDslPercent";
            // 
            // maxPositiveDslMicro
            // 
            maxPositiveDslMicro.DisplayName = "maxPositiveDslMicro";
            maxPositiveDslMicro.Expression = "[MaxPosDslMicro] <= [ToolInfo.PositiveLinearityTolerance] * [HeaderInformation.MeasuringRange] * 10";
            maxPositiveDslMicro.Name = "maxPositiveDslMicro";
            // 
            // maxNegativeDslMicro
            // 
            maxNegativeDslMicro.DisplayName = "maxNegativeDslMicro";
            maxNegativeDslMicro.Expression = "[MaxNegDslMicro] >= [ToolInfo.NegativeLinearityTolerance] * [HeaderInformation.MeasuringRange] * 10";
            maxNegativeDslMicro.Name = "maxNegativeDslMicro";
            // 
            // maxPositiveIsf
            // 
            maxPositiveIsf.DisplayName = "maxPositiveIsf";
            maxPositiveIsf.Expression = "[MaxPosIsfPercent] <= [ToolInfo.IsfTolerance]";
            maxPositiveIsf.Name = "maxPositiveIsf";
            // 
            // maxNegativeIsf
            // 
            maxNegativeIsf.DisplayName = "maxNegativeIsf";
            maxNegativeIsf.Expression = "[MaxNegIsfPercent] >= -[ToolInfo.IsfTolerance]";
            maxNegativeIsf.Name = "maxNegativeIsf";
            // 
            // caliPassedOrFailed
            // 
            caliPassedOrFailed.DisplayName = "caliPassedOrFailed";
            caliPassedOrFailed.Expression = "Not ([centerPointOk] And [maxPositiveDslPercent] And [maxNegativeDslPercent] And [maxPositiveDslMicro] And [maxNegativeDslMicro] And Iif([HeaderInformation.IsfValidationMode] >= 1, [maxPositiveIsf] And [maxNegativeIsf], True))";
            caliPassedOrFailed.Name = "caliPassedOrFailed";
            // 
            // ReportItems
            // 
            ReportItems.DataSource = typeof(CommonAdministrativeInterface.Reporting.CaliVeriReportSource);
            ReportItems.Name = "ReportItems";
            // 
            // DevExCaliVeriReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, PageHeader, Detail, BottomMargin });
            CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] { DateTimeNow, centerPointOk, maxPositiveDslPercent, maxNegativeDslPercent, maxPositiveDslMicro, maxNegativeDslMicro, maxPositiveIsf, maxNegativeIsf, caliPassedOrFailed });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { ReportItems });
            DataSource = ReportItems;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(198F, 149F, 150F, 270F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraCharts.XYDiagram xyDiagram1;
        private DevExpress.XtraCharts.ChartTitle chartTitle1;
        private DevExpress.XtraCharts.Series series1;
        private DevExpress.XtraCharts.Series series2;
        private DevExpress.XtraCharts.XYDiagram xyDiagram2;
        private DevExpress.XtraCharts.ChartTitle chartTitle2;
        private DevExpress.XtraCharts.Series series3;
        private DevExpress.XtraCharts.Series series4;
        private DevExpress.XtraCharts.Series series5;
        private DevExpress.XtraCharts.SecondaryAxisY secondaryAxisY2;
        private DevExpress.XtraCharts.XYDiagram xyDiagram3;
        private DevExpress.XtraCharts.ChartTitle chartTitle3;
        private DevExpress.XtraCharts.Series series6;
        private DevExpress.XtraCharts.Series series7;
        private DevExpress.XtraCharts.Series series8;
        #endregion
    }
}
