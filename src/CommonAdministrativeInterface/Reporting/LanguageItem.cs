/*
 * Plain container of strings, one public read/write auto-property per entry, with no logic of its
 * own. Every property starts null and stays so until assigned, and no property is derived from or
 * checked against another. Blank lines split the entries into groups.
 */
namespace CommonAdministrativeInterface.Reporting
{
    public class LanguageItem
    {
        /// <summary>
        /// Header, SubHeader, CreatedBy and CreatedOn are plain strings; CreatedOn holds no date
        /// type, so any formatting is up to whoever fills it.
        /// </summary>
        public string Header { get; set; }
        public string SubHeader { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }

        public string UserName { get; set; }
        public string LastChangeOnLocal { get; set; }
        /// <summary>
        /// LastChangeOnLocal and LastChangeOnUtc are two separate strings; nothing here keeps them
        /// consistent with each other.
        /// </summary>
        public string LastChangeOnUtc { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string Remarks { get; set; }
        public string Date { get; set; }
        public string Signature { get; set; }
        public string ReportVersion { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// These four form true/false pairs that the class does not link, so a reader must not
        /// assume both halves of a pair are set.
        /// </summary>
        public string TrueDescription { get; set; }
        public string FalseDescription { get; set; }
        public string TrueStringValue { get; set; }
        public string FalseStringValue { get; set; }

        public string Draft { get; set; }
        public string CustomLogoHint { get; set; }
        /// <summary>
        /// The MB_ entries are used as named; each is an independent string like the rest.
        /// </summary>
        public string MB_RegisterName { get; set; }
        public string MB_RegisterNo { get; set; }
        public string MB_DataType { get; set; }
        public string MB_DataSrc { get; set; }
        public string MB_Info { get; set; }
        public string MB_Rack { get; set; }
        public string MB_Slot { get; set; }

        /// <summary>
        /// ConfigurationVersion stands alone as its own group between the MB_ entries and the
        /// larger block below.
        /// </summary>
        public string ConfigurationVersion { get; set; }

        public string InspectedBy { get; set; }
        public string RemarksForReport { get; set; }
        public string MeasuringRange { get; set; }
        public string Distance { get; set; }
        public string UOutVolt { get; set; }
        public string Measured { get; set; }
        public string Desired { get; set; }
        public string ConfigurationValues { get; set; }
        public string SelectedCalibration { get; set; }
        public string ConverterType { get; set; }
        public string ConverterFw { get; set; }
        public string ConverterSerial { get; set; }
        public string SensorType { get; set; }
        public string SensorSerial { get; set; }
        public string SelectedDetuning { get; set; }
        public string ExtendedRangeFactor { get; set; }
        public string CableType { get; set; }
        public string CableSerial { get; set; }
        public string SystemCableLength { get; set; }
        public string OutputVoltageStart { get; set; }
        public string TargetMaterial { get; set; }
        public string TargetShape { get; set; }
        public string CalibrationVerificationEnv { get; set; }
        public string IsfInPercent { get; set; }
        public string DslInPercentageDiagram { get; set; }
        public string DisplacementDiagramTitle { get; set; }
        public string VerificationToolBrandAndModel { get; set; }
        public string VerificationToolSerial { get; set; }
        public string MachineStudioVersion { get; set; }
        public string DefaultValues { get; set; }
        /// <summary>
        /// NoFunction, Failed and Passed are three separate strings; choosing which one to show is
        /// left to the caller.
        /// </summary>
        public string NoFunction { get; set; }
        public string Failed { get; set; }
        public string Passed { get; set; }
        public string ReferenceSensitivity { get; set; }
        public string DesiredAirGap { get; set; }
        public string DesiredCenterPoint { get; set; }
        public string CenterPointTolerance { get; set; }
        /// <summary>
        /// Tolerance and maximum values come as parallel Percent and Micro strings; no conversion
        /// between them happens here.
        /// </summary>
        public string DslToleranceAcceptablePercent { get; set; }
        public string DslToleranceAcceptableMicro { get; set; }
        public string IsfToleranceAcceptable { get; set; }
        public string CalibrationResults { get; set; }
        public string CenterPointMr { get; set; }
        public string MaxPosDslPercent { get; set; }
        public string MaxPosDslMicro { get; set; }
        public string MaxNegDslPercent { get; set; }
        public string MaxNegDslMicro { get; set; }
        public string MaxPosIsfPercent { get; set; }
        public string MaxNegIsfPercent { get; set; }
        public string SensitivityResult { get; set; }
        public string DifferenceRef { get; set; }
        /// <summary>
        /// OverallResult is a plain string like SensitivityResult and DifferenceRef above; no
        /// result is computed in this class.
        /// </summary>
        public string OverallResult { get; set; }
    }
}
