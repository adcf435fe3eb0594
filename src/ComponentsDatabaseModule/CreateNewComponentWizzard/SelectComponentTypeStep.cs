/*
 * First page of the new-component wizard, where the user chooses whether to create a sensor,
 * converter, ex protection or material. The constructor turns the passed enum value into one of
 * four flags. The view binds to these flags through the bool properties, with this page as its
 * DataContext. NextPage checks the flags in a fixed order and opens the sensor type selection for
 * sensors. For the other kinds it opens FillInComponentStep with a fresh component. Materials also
 * get two info label keys for that step.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using ComponentsDatabaseModule.ViewModel;
using Prism.Mvvm;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    public class SelectComponentTypeStep : AbstractWizardPage
    {
        private bool _isNewConverter = false;
        private bool _isNewExProtection = false;
        private bool _isNewMaterial = false;
        /// <summary>
        /// Sensor is the starting choice, so an enum value outside the four cases below leaves a
        /// sensor selected.
        /// </summary>
        private bool _isNewSensor = true;


        public SelectComponentTypeStep(ComponentTypesSelect selectedComponentType) : base("ComponentsDatabaseModule",
            "lblSelectComponentType")
        {
            // Each case sets exactly one flag to true, so the page opens with a single choice.
            switch (selectedComponentType)
            {
                case ComponentTypesSelect.SENSOR:
                    this._isNewSensor = true;
                    this._isNewConverter = false;
                    this._isNewExProtection = false;
                    this._isNewMaterial = false;
                    break;
                case ComponentTypesSelect.CONVERTER:
                    this._isNewSensor = false;
                    this._isNewConverter = true;
                    this._isNewExProtection = false;
                    this._isNewMaterial = false;
                    break;
                case ComponentTypesSelect.EXPROTECTION:
                    this._isNewSensor = false;
                    this._isNewConverter = false;
                    this._isNewExProtection = true;
                    this._isNewMaterial = false;
                    break;
                case ComponentTypesSelect.MATERIAL:
                    this._isNewSensor = false;
                    this._isNewConverter = false;
                    this._isNewExProtection = false;
                    this._isNewMaterial = true;
                    break;
            }

            HasNext = true;
            // Next is enabled at once, because NextPage always returns some page even when no flag
            // is set.
            NextIsActive = true;
        }

        protected override object CreateContent()
        {
            return new SelectComponentTypeStepView {DataContext = this};
        }

        /// <summary>
        /// The setters do not clear the other flags, so more than one may be true. The first true
        /// flag in the order sensor, converter, ex protection, material wins. For example, with
        /// both IsNewConverter and IsNewMaterial true, a converter is created.
        /// </summary>
        public override IWizardPage NextPage()
        {
            if (IsNewSensor)
            {
                return new SelectSensorTypeStep();
            }
            else if (IsNewConverter)
            {
                return new FillInComponentStep(new ConverterComponent());
            }
            else if (IsNewExProtection)
            {
                return new FillInComponentStep(new ExProtectionComponent());
            }
            else if (IsNewMaterial)
            {
                // The object initializer sets the keys after construction. FillInComponentStep
                // turns them into text through InfoLabel and InfoLabelLink.
                return new FillInComponentStep(new MaterialComponent())
                {
                    InfoLabelKey = "msgMaterialValuesPre",
                    InfoLabelLinkKey = "msgMaterialValuesLink"
                };
            }

            // Default
            return new SelectSensorTypeStep();
        }


        public bool IsNewSensor
        {
            get { return _isNewSensor; }
            // Setting a flag here does not reset the others. Only NextPage's order of checks
            // resolves overlaps.
            set
            {
                _isNewSensor = value;
                RaisePropertyChanged("IsNewSensor");
            }
        }

        public bool IsNewConverter
        {
            get { return _isNewConverter; }
            set
            {
                _isNewConverter = value;
                RaisePropertyChanged("IsNewConverter");
            }
        }

        public bool IsNewExProtection
        {
            get { return _isNewExProtection; }
            set
            {
                _isNewExProtection = value;
                RaisePropertyChanged("IsNewExProtection");
            }
        }

        public bool IsNewMaterial
        {
            get { return _isNewMaterial; }
            set
            {
                _isNewMaterial = value;
                RaisePropertyChanged("IsNewMaterial");
            }
        }
    }
}
