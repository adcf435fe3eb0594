/*
 * Base for calibration wizard pages: it keeps the input and measurement view models passed in at
 * construction, exposes the sensor selected in the input view model, and fetches the configuration
 * database from the service locator on first access.
 */
using System.Windows;
using CommonDeviceInterface.ComponentsDatabase;
using CommonUIInterface.Wizard;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile;

namespace SpeedyBaseInterface.ProfileWizard
{
    public abstract class AbstractCalibrationWizardPage : AbstractWizardPage, ICalibrationWizardPage
    {
        protected ResourceDictionary strings;
        private ISpeedyCfgDatabase _speedyConfigDatabase;

        private readonly AbstractSpeedyInputViewModel _feederInput;
        private readonly AbstractSpeedyMeasurementViewModel _feederMeasurement;

        protected AbstractCalibrationWizardPage(string moduleId, string HeadlineId, AbstractSpeedyDAVViewModel _feederInput, AbstractSpeedyDAVViewModel _feederMeasurement) : base(moduleId, HeadlineId)
        {
            // Both `as` casts give a null field, not an exception, when an argument is not of the
            // expected subtype.
            this._feederInput = _feederInput as AbstractSpeedyInputViewModel;
            this._feederMeasurement = _feederMeasurement as AbstractSpeedyMeasurementViewModel;
        }

        /// <summary>
        /// Null when the input is not a SpeedyInputViewModel or its selected sensor is not this
        /// cable type.
        /// </summary>
        public EddyCurrentSensor_Cable SelectedSensor => (FeederInput as SpeedyInputViewModel)?.SelectedSensor as EddyCurrentSensor_Cable;
        public AbstractSpeedyInputViewModel FeederInput => _feederInput;
        public AbstractSpeedyMeasurementViewModel FeederMeasurement => _feederMeasurement;
        public ISpeedyCfgDatabase SpeedyConfigDatabase
        {
            get
            {
                // The instance is cached after the first lookup, but a null result means the
                // lookup runs again next time.
                if (_speedyConfigDatabase == null)
                    _speedyConfigDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>();


                return _speedyConfigDatabase;
            }
        }
    }
}
