/*
 * Gathers every localized caption a report layout needs into one LanguageItem, reading them from
 * the "ReportingModule" resource dictionary of the i18n manager. The caller picks the header key
 * through ReportType and may replace the sub-header key before reading ReportData. Each read of
 * ReportData repeats all lookups and appends bracketed unit suffixes to the measurement captions.
 * It returns a one-element list, so a report engine bound to it sees a single row of caption
 * fields.
 */
using CommonAdministrativeInterface.Reporting;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace ReportingModule
{
    /// <summary>
    /// Derives from BindableBase so it can serve as a binding source, but neither property setter
    /// raises a change notification. Bound views pick up new keys only when ReportData is read
    /// again.
    /// </summary>
    public class LanguageReportSource : BindableBase
    {
        #region fields
        /// <summary>
        /// Default sub-header resource key, used unless a caller assigns ReportSubHeaderKey first.
        /// </summary>
        private string _reportSubHeaderKey = "lblSubHeaderMonitorInformation";
        /// <summary>
        /// Resolved once when the object is constructed, so the service locator must already be
        /// configured. ReportData uses this instance only for unit names; captions come from a
        /// separately resolved instance.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        #endregion
        #region Properties

        /// <summary>
        /// Resource key of the report header, looked up as written. The same instance can produce
        /// different headers if this value changes between reads.
        /// </summary>
        public string ReportType { get; set; }

        public string ReportSubHeaderKey
        {
            get
            {
                return _reportSubHeaderKey;
            }

            set
            {
                _reportSubHeaderKey = value;
            }
        }

        public IEnumerable<LanguageItem> ReportData
        {
            get
            {
                // Resolved again on every read instead of reusing the i18nManager field.
                Ii18nManager man = ServiceLocator.Current.GetInstance<Ii18nManager>();

                var ri = new List<LanguageItem>();

                var language = new LanguageItem();
                // Every caption below comes from this one dictionary; the as-cast turns a
                // non-string entry into null instead of throwing.
                var rd = man.GetResourceDictionary("ReportingModule");
                language.Header = rd[ReportType] as string;
                language.SubHeader = rd[ReportSubHeaderKey] as string;
                language.CreatedBy = rd["lblCreatedBy"] as string;
                language.CreatedOn = rd["lblCreatedOn"] as string;
                language.UserName = rd["lblUser"] as string;
                language.LastChangeOnLocal = rd["lblDateLastChangeLocal"] as string;
                language.LastChangeOnUtc = rd["lblDateLastChangeUTC"] as string;
                language.ConfigurationVersion = rd["lblMachineStudioVersion"] as string;
                language.Description = rd["lblDescription"] as string;
                language.Unit = rd["lblUnit"] as string;
                language.Remarks = rd["lblRemarks"] as string;
                language.Date = rd["lblDate"] as string;
                language.Signature = rd["lblSignature"] as string;
                language.ReportVersion = rd["lblReportVersion"] as string;
                language.Value = rd["lblValue"] as string;
                language.TrueDescription = rd["lblRptTrueDescription"] as string;
                language.FalseDescription = rd["lblRptFalseDescription"] as string;
                language.TrueStringValue = rd["lblYes"] as string;
                language.FalseStringValue = rd["lblNo"] as string;
                language.Draft = rd["lblRptDraft"] as string;
                language.CustomLogoHint = rd["lblRptCustomLogoHint"] as string;
              
                language.MB_RegisterName = rd["lblRptMB_RegisterName"] as string;
                language.MB_RegisterNo = rd["lblRptMB_RegisterNot"] as string;
                language.MB_DataType = rd["lblRptMB_DataTypet"] as string;
                language.MB_DataSrc = rd["lblRptMB_DataSrc"] as string;
                language.MB_Info = rd["lblRptMB_Info"] as string;
                language.MB_Rack = rd["lblRptMB_Rack"] as string;
                language.MB_Slot = rd["lblRptMB_Slot"] as string;

                // Volt and percent suffixes are fixed text, while the micrometer, millimeter and
                // sensitivity names come from the i18n manager. For example, if
                // GetUnitName("unit_millimeter") returns mm, unitMm is " [mm]".
                string unitVolt = " [V]";
                string unitPercent = " [%]";
                string unitYmu = " [" + i18nManager.GetUnitName("unit_micrometer") + "]";
                string unitMm = " [" + i18nManager.GetUnitName("unit_millimeter") + "]";
                string unitRefSensitivity = " [" + i18nManager.GetUnitName("unit_millivolts_per_micrometer") + "]";

                // A caption with a unit is the label followed by the suffix. If the dictionary
                // holds X for this key, MeasuringRange becomes "X [mm]"; a null label leaves just
                // " [mm]", because string concatenation treats null as empty.
                language.MeasuringRange = rd["lblMessbereich"] as string + unitMm;
                language.Distance = rd["lblDistance"] as string;
                language.UOutVolt = rd["lblUOut"] as string + unitVolt;
                language.Measured = rd["lblMeasured"] as string;
                language.Desired = rd["lblDesired"] as string;

                language.ConfigurationValues = rd["lblConfigurationValues"] as string;
                language.SelectedCalibration = rd["lblSelectedCalibration"] as string;
                language.ConverterType = rd["lblKonvertertyp"] as string;
                language.ConverterFw = rd["lblConverterFw"] as string;
                language.ConverterSerial = rd["lblConverterSerial"] as string;
                language.SensorType = rd["lblSensorType"] as string;
                language.SensorSerial = rd["lblSensorSerial"] as string;
                language.SelectedDetuning = rd["lblSelectedDetuning"] as string;
                language.ExtendedRangeFactor = rd["lblMeasuringRangeMultiplierShort"] as string;
                language.CableType = rd["lblCable"] as string;
                language.CableSerial = rd["lblCableSerial"] as string;
                language.SystemCableLength = rd["lblSystemCableLength"] as string;
                language.OutputVoltageStart = rd["lblOutputVoltageStart"] as string;
                language.TargetMaterial = rd["lblTargetMaterial"] as string;
                language.TargetShape = rd["lblTargetShape"] as string;
                language.CalibrationVerificationEnv = rd["lblCalibrationVerificationEnv"] as string;
                language.IsfInPercent = rd["lblIsfInPercent"] as string;
                language.DslInPercentageDiagram = rd["lblDslInPercentageDiagram"] as string;
                language.DisplacementDiagramTitle = rd["lblDisplacementDiagramTitle"] as string;
                language.VerificationToolBrandAndModel = rd["lblVerificationToolBrandAndModel"] as string;
                language.VerificationToolSerial = rd["lblVerificationToolSerial"] as string;
                language.MachineStudioVersion = rd["lblMachineStudioVersion3"] as string;
                language.DefaultValues = rd["lblDefaultValues"] as string;
                language.NoFunction = rd["lblNoFunctionShort"] as string;
                language.Failed = rd["lblFailed"] as string;
                language.Passed = rd["lblPassed"] as string;
                // Reference sensitivity carries the compound millivolt-per-micrometer suffix; the
                // air-gap and center-point captions carry the millimeter one.
                language.ReferenceSensitivity = rd["lblReferenceSensitivity"] as string + unitRefSensitivity;
                language.DesiredAirGap = rd["lblDesiredAirGap"] as string + unitMm;
                language.DesiredCenterPoint = rd["lblDesiredCenterPoint"] as string + unitMm;
                language.CenterPointTolerance = rd["lblCenterPointTolerance"] as string + unitMm;
                language.DslToleranceAcceptablePercent = rd["lblDslToleranceAcceptablePercent"] as string;
                language.DslToleranceAcceptableMicro = rd["lblDslToleranceAcceptableMicro"] as string + unitYmu;
                language.IsfToleranceAcceptable = rd["lblIsfToleranceAcceptable"] as string;
                language.CalibrationResults = rd["lblCalibrationResults"] as string;
                language.CenterPointMr = rd["lblCenterPointMr"] as string + unitMm;
                // The maximum positive and negative DSL captions are each built twice from one
                // key, once with the micrometer suffix and once with the percent suffix. This
                // gives separate fields for the two units.
                language.MaxPosDslMicro = rd["lblMaxPosDsl"] as string + unitYmu;
                language.MaxNegDslMicro = rd["lblMaxNegDsl"] as string + unitYmu;
                language.MaxPosDslPercent = rd["lblMaxPosDsl"] as string + unitPercent;
                language.MaxNegDslPercent = rd["lblMaxNegDsl"] as string + unitPercent;
                language.MaxPosIsfPercent = rd["lblMaxPosIsf"] as string + unitPercent;
                language.MaxNegIsfPercent = rd["lblMaxNegIsf"] as string + unitPercent;
                language.SensitivityResult = rd["lblSensitivityResult"] as string;
                language.DifferenceRef = rd["lblDifferenceRef"] as string + unitPercent;
                language.OverallResult = rd["lblOverallResult"] as string;
                language.InspectedBy = rd["lblInspectedBy"] as string;
                language.RemarksForReport = rd["lblRemarksForReport"] as string;

                // Exactly one fully populated item per read. Nothing is cached, so each access
                // repeats every lookup and returns a new list.
                ri.Add(language);
                return ri;
            }
        }
        #endregion

    }

}
