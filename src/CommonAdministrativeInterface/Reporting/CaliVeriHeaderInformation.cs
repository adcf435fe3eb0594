/*
 * Plain data holder for the header of a calibration verification report, covering converter,
 * sensor and cable identifiers, calibration and detune state, target material, lengths, measuring
 * range and the last configuration details. Only Remarks raises change notification; every other
 * property is an automatic property that bindings read once.
 */
using Prism.Mvvm;
using System;

namespace CommonAdministrativeInterface.Reporting
{
    public class CaliVeriHeaderInformation : BindableBase
    {
        public String ConverterSerial { get; set; }
        public String SensorSerial { get; set; }
        public string CableSerial { get; set; }
        public string ConverterFw { get; set; }
        public int      CalState { get; set; }
        public string SensorNameId { get; set; }
        public string      SensorName { get; set; }
        public double      ReferenceSensitivity { get; set; }
        public string CableType { get; set; }
        public string ConverterType { get; set; }

        public string TargetMaterialNo { get; set; }

        public string TargetMaterialName { get; set; }

        public Guid TargetMaterialGuid { get; set; }

        public double MeasuringRange { get; set; }

        public int Detune { get; set; }

        public double SystemCableLength { get; set; }
        public double CableLength { get; set; }
        public double CableExtLength { get; set; }

        public double MeasuringRangeFactor { get; set; }

        public float ExpectedInitialAirGap { get; set; }

        private string _remarks;
        /// <summary>
        /// Because this setter raises PropertyChanged, an edit to the remarks updates the bound UI,
        /// while changes to the other properties made after binding do not show up.
        /// </summary>
        public string Remarks { get => _remarks; set { _remarks = value; RaisePropertyChanged("Remarks"); } }
        public string CalStateName { get; set; }
        public string DetuneName { get; set; }
        public byte IsfValidationMode { get; set; }
        public string InscpectedBy { get; set; }

        public bool CurrentVersionIsExported { get; set; }

        public bool CurrentVersionIsPrinted { get; set; }
        public bool UseSiUnitSystem { get; set; }

        public bool UseApiOutputSensitivity { get; set; }

        /// <summary>
        /// The local and UTC timestamps are stored as strings, so they are formatted before they
        /// are assigned here.
        /// </summary>
        public string LastConfiguredOnLocal { get; set; }

        public string LastConfiguredOnUTC { get; set; }

        public string LastConfiguredBy { get; set; }

        public string ConfigurationVersion { get; set; }
    }
}
