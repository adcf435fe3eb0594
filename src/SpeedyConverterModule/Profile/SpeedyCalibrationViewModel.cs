/*
 * Picks the recommended calibration method for the current sensor, cable, material and measuring
 * range. It may also preselect that method. When a calibration method is selected, it writes the
 * method's data and its chosen calibration into a config container.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using DevExpress.Xpf.Core;
using CommonServiceLocator;
using SpeedyConverterModule.Profile.CalibrationMethods;

namespace SpeedyConverterModule.Profile
{
    [I18NAttribute("SpeedyConverterModule")]
    public class SpeedyCalibrationViewModel : AbstractSpeedyCalibrationViewModel
    {
        /// <summary>
        /// Used to tell whether the selected cable is a custom database component.
        /// </summary>
        private readonly IDatabase _database;


        public SpeedyCalibrationViewModel(AbstractSpeedyConfigProfile profile,
            AbstractSpeedyInputViewModel feederInput,
            AbstractSpeedyMeasurementViewModel feederMeasurement)
            : base(profile, feederInput, feederMeasurement)
        {
            _database = ServiceLocator.Current.GetInstance<IDatabase>();
        }

        /// <summary>
        /// FeederInput must be a SpeedyInputViewModel. Example: a ChameleonSensor8mm cable sensor
        /// with a 10 m system cable, material "1.7225" and range ONE gets the automatic method, and
        /// any other material gets manual. Other sensors get manual for a standard cable and
        /// multipoint for a custom cable. The Find calls return the first matching method, or null.
        /// </summary>
        protected override void SetRecommendedCalibrationMethod()
        {
            var model = FeederInput as SpeedyInputViewModel;
            var ezsensor = model.SelectedSensor as EddyCurrentSensor_Cable;
            if (ezsensor != null &&
                ezsensor.ParentComponent is ChameleonSensor8mm &&
                (model.SystemCableLength == 5.0f || model.SystemCableLength == 10.0f)
                )
            {
                if (FeederMeasurement.SelectedMaterial?.MaterialNumber == "1.7225" &&
                    FeederMeasurement.SelectedMeasuringRange == MeasuringRangeSelect.ONE)
                {
                    RecommendedCalibrationMethod = this.AvailableCalibrationMethods.Find(e =>
                        e is AutomaticCalibrationMethod);
                }
                else
                {
                    RecommendedCalibrationMethod = this.AvailableCalibrationMethods.Find(e =>
                        e is ManualCalibrationMethod);
                }
            }
            else
            {
                if (!_database.IsCustomComponent(model.SelectedCable.ID))
                {
                    // single cable
                    RecommendedCalibrationMethod = this.AvailableCalibrationMethods.Find(e =>
                        e is ManualCalibrationMethod);
                }
                else
                {// matched cable              
                    RecommendedCalibrationMethod = this.AvailableCalibrationMethods.Find(e =>
                       e is AbstractMultiPointCalibrationMethod);
                }
            }

            // A Bently sensor overrides the choice above with the multipoint method and forces it
            // as the selection.
            if (ezsensor is BentlyEddyCurrentSensor_Cable)
            {
                RecommendedCalibrationMethod = MultipointCalibrationMethod ;
                if (MultipointCalibrationMethod != SelectedCalibrationMethod)
                    SelectedCalibrationMethod = RecommendedCalibrationMethod;
            }

            // Fills an empty selection only for a known non-virtual device; a null device or key
            // leaves the selection empty.
            if (SelectedCalibrationMethod == null && SpeedyDevice?.Key?.IsVirtual == false)
            {         
                SelectedCalibrationMethod = RecommendedCalibrationMethod;
            }

            // Flags only the recommended instance; if the recommendation is null, no method is
            // flagged.
            foreach (var cal in AvailableCalibrationMethods)
            {
                cal.IsRecommended = cal == RecommendedCalibrationMethod;
            }
        }

        /// <summary>
        /// Nothing is written when no method is selected. The chosen calibration is stored under
        /// "Settings.ConfigRestore.SelectedCalibration" after the method writes its own data.
        /// </summary>
        protected override void WriteSelectedCalibration(AbstractSpeedyConfig config)
        {
            if (SelectedCalibrationMethod != null)
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("SelectedCalibrationMethod: {0}", SelectedCalibrationMethod.CalibrationDisplayName);

                SelectedCalibrationMethod.WriteToContainer(config);

                var selectedCalibrationString = "Settings.ConfigRestore";
                config.BSon.SetElement(selectedCalibrationString + ".SelectedCalibration", SelectedCalibrationMethod.SelectedCalibration);
            }
        }
    }
}
