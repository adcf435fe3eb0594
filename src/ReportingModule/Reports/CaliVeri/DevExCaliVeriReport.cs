/*
 * Declares the controls, bands, object data sources, styles, calculated fields and a parameter
 * held by a DevExpress XtraReport subclass, each as a private field. The constructor fills these
 * fields through InitializeComponent, so they hold nothing usable until construction has finished.
 * Dispose releases the component container before passing control to the base report's disposal.
 */
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using System.ComponentModel;

namespace ReportingModule.Reports.CaliVeri
{
    public partial class DevExCaliVeriReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Container whose contents are released in Dispose; it is checked for null there, so
        /// disposal still works when nothing was ever placed in it.
        /// </summary>
        private IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Object-binding data source; like the other ObjectDataSource fields, it supplies data to
        /// the report at run time rather than holding values itself.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource ReportItems;
        private XRControlStyle Title;
        private XRControlStyle FieldCaption;
        private XRControlStyle PageInfo;
        private XRControlStyle DataField;
        private PageHeaderBand PageHeader;
        private ObjectDataSource CustomImages;
        private XRSubreport xrSubreportPageHeader;
        private ObjectDataSource LanguageItems;
        private ReportFooterBand ReportFooter;
        /// <summary>
        /// Calculated fields are evaluated from their expressions while the report is generated, so
        /// no field in this class stores their results.
        /// </summary>
        private CalculatedField DateTimeNow;
        private CalculatedField centerPointOk;
        /// <summary>
        /// Report parameter field; its value is read when the report is generated, not set by any
        /// member declared in this class.
        /// </summary>
        private DevExpress.XtraReports.Parameters.Parameter NotVisibleInSubreport;
        private XRLabel xrLabel2;
        private XRLabel xrLabelReferenceSensitivity;
        private XRLabel xrLabelDefaultValues;
        private XRLabel xrLabel20;
        private XRLabel xrLabelMeasuringRange;
        private XRLabel xrLabel3;
        private XRLabel xrLabelDesiredInitialAirGap;
        private XRLabel xrLabel40;
        private XRLabel xrLabelTargetMaterial;
        private XRLabel xrLabel42;
        private XRLabel xrLabelTargetShape;
        private XRLabel xrLabelSensorSerial;
        private XRLabel xrLabel45;
        private XRLabel xrLabelSensorType;
        private XRLabel xrLabel43;
        private XRLabel xrLabelConverterSerial;
        private XRLabel xrLabel53;
        private XRLabel xrLabel52;
        private XRLabel xrLabelConverterType;
        private XRLabel xrLabel50;
        private XRLabel xrLabelConverterFw;
        private XRLabel xrLabel48;
        private XRLabel xrLabelCalibrationType;
        private XRLabel xrLabelDetune;
        private XRLabel xrLabel69;
        private XRLabel xrLabelOutputVoltageStart;
        private XRLabel xrLabel67;
        private XRLabel xrLabelVerificationToolBrandModel;
        private XRLabel xrLabel65;
        private XRLabel xrLabel64;
        private XRLabel xrLabelVerificationToolSerial;
        private XRLabel xrLabelConfigurationValues;
        private XRLabel xrLabel33;
        private XRLabel xrLabelCenterPointTolerance;
        private XRLabel xrLabelDesiredCenterPoint;
        private XRLabel xrLabel28;
        private XRLabel xrLabelAcceptableDslToleranceProcent;
        private XRLabel xrLabel11;
        private XRLabel xrLabelAcceptableIsfValue;
        private XRLabel xrLabelAcceptableIsfToleranceProcent;
        private XRLabel xrLabelAcceptableDslToleranceMicro;
        private XRLabel xrLabel34;
        /// <summary>
        /// Chart controls draw series from the report's data at generation time; the subreport
        /// fields that follow embed separate report instances inside this one.
        /// </summary>
        private XRChart xrChart1;
        private XRSubreport xrSubVoltageValues;
        private XRSubreport xrSubIsfError;
        private XRLabel xrLabel61;
        private XRLabel xrLabel75;
        private XRLabel xrLabelSensitivityResult;
        private XRLabel xrLabel36;
        private XRLabel xrLabelDifferenceRef;
        private XRLabel xrLabelResultCalibration;
        private XRLabel xrLabelMachineStudioVersion;
        private XRLabel xrLabel10;
        private XRLabel xrLabel23;
        private XRLabel xrLabelExtendedRangeFactor;
        private XRSubreport xrSubreportScale1;
        private XRChart xrChart2;
        private XRSubreport xrSubreportScale2;
        private XRLine xrLine1;

        private XRLabel xrLabelMaxPositivIsfValue;
        private XRLabel xrLabelMaxPosIsf;
        private XRLabel xrLabelMaxNegativIsfValue;
        private XRLabel xrLabelPassedNegativeIsf;
        private XRLabel xrLabelMaxNegIsf;
        private XRLabel xrLabelPassedPositiveIsf;
        private XRLabel xrLabelPassedNegativDslPercent;
        private XRLabel xrLabel8;
        private XRLabel xrLabelMaxPosDslMicro;
        private XRLabel xrLabelPassedPositiveDslMicro;
        private XRLabel xrLabel24;
        private XRLabel xrLabelPassedNegativeDslMicro;
        private XRLabel xrLabelMaxNegDslMicro;
        private XRLabel xrLabelMaxNegDsl;
        private XRLabel xrLabel32;
        private XRLabel xrLabelMaxPosDslPercent;
        private XRLabel xrLabel5;
        private XRLabel xrLabelPassedPositiveDslPercent;
        private XRLabel xrLabel21;
        private XRLabel xrLabelCenterOfMr;
        private XRLabel xrLabelPassedCenterPoint;
        private XRLabel xrLabelPassed;
        private XRLabel xrLabelCaibrationResults;
        private XRLabel xrLabelCalibrationResult;
        private XRLabel xrLabelCableType;
        private XRLabel xrLabelCableSerial;
        private XRLabel xrLabel15;
        private XRLabel xrLabel73;
        private XRLabel xrLabelSystemCableLength;
        private XRLabel xrLabel77;
        private XRLine xrLine2;
        private XRLabel xrLabelCalibrationVerificationEnv;
        /// <summary>
        /// Six calculated fields are grouped here, and each produces its value during report
        /// generation like the earlier ones.
        /// </summary>
        private CalculatedField maxPositiveDslPercent;
        private CalculatedField maxNegativeDslPercent;
        private CalculatedField maxPositiveDslMicro;
        private CalculatedField maxNegativeDslMicro;
        private CalculatedField maxPositiveIsf;
        private CalculatedField maxNegativeIsf;
        private XRLabel xrLabelCreatedOn;
        private XRLabel xrLabelCreatedBy;
        private XRLabel xrLabelSignature;
        private XRLabel xrLabelVersion;
        private XRLabel xrLabelCreatedOnVal;
        private XRLabel xrLabelCreatedByVal;
        /// <summary>
        /// Another calculated field, separate from the group above, likewise evaluated when the
        /// report runs.
        /// </summary>
        private CalculatedField caliPassedOrFailed;
        private XRLine xrLine4;
        private XRLine xrLine3;
        private XRLabel xrLabelRemarks;
        private XRLabel xrLabelRemarksValue;
        private XRSubreport xrSubreportScale3;
        private XRChart xrChart3;
        private XRLabel xrLabelDateLastChange;
        private XRLabel xrLabelUserLastChange;
        private XRLabel xrValueDateLastChange;
        private XRLabel xrValueUserLastChange;
        private XRLabel xrLabelConfigurationVersion;
        private XRLabel xrValueConfigurationVersion;
        private XRLabel xrLabelDateLastChangeUTC;
        private XRLabel xrValueDateLastChangeUTC;

        /// <summary>
        /// Parameterless constructor, which lets the report be created directly by code or by the
        /// designer.
        /// </summary>
        public DevExCaliVeriReport()
        {
            // Populates every declared field and wires up the bands, so it must run before any
            // band, control or data source is accessed.
            InitializeComponent();
        }
    
        /// <summary>
        /// Standard dispose pattern: disposing is true for an explicit Dispose call and false when
        /// called during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, because during
            // finalization they may already have been collected; the null check covers a container
            // that was never created.
            if (disposing && components != null)
                components.Dispose();
            // Runs in both cases so the XtraReport base can release its own resources after this
            // class's container has been handled.
            base.Dispose(disposing);
        }
    }
}
