/*
 * Edits the sensor input and evaluation of one eccentricity channel as a wizard page. The sensor,
 * converter, point ID and evaluation properties keep no state of their own and read and write
 * through Profile. The constructor resolves the selection service and component database from the
 * service locator, creates the command, and then preselects a default sensor and converter. The
 * ActionHook buttons on Sensor and Converter reach ConfigParaSelectCmd, which opens a selection
 * dialog, and each setter also announces its derived display-name property. Apply adjusts the
 * measurement settings, and CheckSelectedEvaluation tests the evaluation against the measurement's
 * current list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using WendyProfileModule;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.Dual.Eccentricity
{
    /// <summary>
    /// Wizard page for choosing sensor, converter and evaluation for one eccentricity channel; it
    /// writes straight into the channel part.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class EccentricitySingleChannelSetupViewModel : BindableBase, IWizardSubPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every edit on this page changes the
        /// part passed in.
        /// </summary>
        public EccentricitySingleChannelPart Profile { get; }

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        /// <summary>
        /// These fields are filled by InitDependencies and stay null if resolution fails. They are
        /// protected so a subclass that overrides InitDependencies can supply them.
        /// </summary>
        protected IComponentSelectionService _componentSelectionService;
        protected CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;

        /// <summary>
        /// Holds the lazily created view that Content returns.
        /// </summary>
        private Object _content;

        /// <summary>
        /// Dependencies must be resolved before SetPreselection, which uses the component database.
        /// </summary>
        public EccentricitySingleChannelSetupViewModel(EccentricitySingleChannelPart profile)
        {
            // InitDependencies is virtual and called here, so a subclass override runs before that
            // subclass's own constructor body has run.
            this.InitDependencies();

            Profile = profile;
            this.InitCommands();

            // Throws if InitDependencies failed, because _componentDatabase is then null.
            this.SetPreselection();
        }

        protected void InitCommands()
        {
            this.ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(this.ExecuteconfigParaSelect);
        }

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return this._configParaSelectCmd; }
            // Raising the change lets a bound view pick up a command that is replaced after
            // construction.
            protected set
            {
                this._configParaSelectCmd = value;
                this.RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        /// <summary>
        /// Any action key other than the two handled below is ignored.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Action keys match the ActionHook attributes on Sensor and Converter.
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                this.SelectSensor();
            }
            else if (actionHookEvent.ActionKey == "converterBtn")
            {
                this.SelectConverter();
            }
        }

        protected Func<SensorComponent, Boolean> SensorFilter
        {
            get
            {
                // Only EddyCurrentSensor instances, including subclasses, pass this predicate. The
                // sensor dialog uses it, so sensors of any other type are left out.
                return x => (x is EddyCurrentSensor);
            }
        }

        public void SelectSensor()
        {
            // A cancelled dialog returns null, which leaves the current selection as it is.
            var selectedSensor = this._componentSelectionService.ShowSelectionDialog<SensorComponent>(this.SelectedSensor, this.SensorFilter);
            if (selectedSensor != null)
            {
                this.SelectedSensor = selectedSensor;
            }
        }

        public SensorComponent SelectedSensor
        {
            get { return Profile.SensorInput.SelectedSensor; }
            set
            {
                Profile.SensorInput.SelectedSensor = value;
                this.RaisePropertyChanged("SelectedSensor");
                // "Sensor" is raised as well because the display name shown is derived from
                // SelectedSensor.
                this.RaisePropertyChanged("Sensor");
            }
        }

        public void SelectConverter()
        {
            // No filter argument is passed here, unlike in SelectSensor, so the converter dialog
            // is not narrowed by this class.
            var selectedConverter = this._componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(this.SelectedConverter);
            if (selectedConverter != null)
            {
                this.SelectedConverter = selectedConverter;
            }
        }

        public AbstractConverterComponent SelectedConverter
        {
            get { return Profile.SensorInput.SelectedConverter; }
            set
            {
                Profile.SensorInput.SelectedConverter = value;
                this.RaisePropertyChanged("SelectedConverter");
                // Converter is derived from SelectedConverter, so both are announced.
                this.RaisePropertyChanged("Converter");
            }
        }

        protected virtual void InitDependencies()
        {
            try
            {
                // If the first lookup throws, the second is skipped, so both fields can end up
                // null.
                this._componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                this._componentDatabase = ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
            }
            catch
            { }
        }

        protected void SetPreselection()
        {
            // The wizard preselects the static eddy-current default, while the part itself starts
            // with the dynamic default.
            this.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            // These assignments go through the setters, so they overwrite what the part held
            // before and raise the matching change notifications.
            this.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
        }

        // IWizard

        public Boolean NextIsActive
        {
            get
            {
                // The page itself never blocks moving on.
                return true;
            }
        }

        public void Apply()
        {
            // With peak-peak evaluation, the measuring end becomes 200 before default limits are
            // recomputed from it.
            if (Profile.MeasurementViewModel.IsPeakPeakActive)
            {
                Profile.MeasurementViewModel.MeasuringEnd = 200;
            }
            // This runs whether or not peak-peak is active, and it runs after the measuring end
            // has been set.
            Profile.DigitalOutputViewModel.SetDefaultLimits();
        }

        public Object Content
        {
            get
            {
                // The view is created once and reused on every later access.
                if (this._content == null)
                {
                    // The view's DataContext is set to this instance, so its bindings resolve
                    // against this view model.
                    this._content = new EccentricitySingleChannelSetupView { DataContext = this };
                }

                return this._content;
            }
        }

        #region Sensor Eingabe
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(10)]
        public String PointId
        {
            get
            {
                return Profile.SensorInput.PointId;
            }
            set
            {
                // The value is stored in the part as given, with no length or character check in
                // this setter.
                Profile.SensorInput.PointId = value;
                this.RaisePropertyChanged("PointId");
            }
        }

        [DisplayName("lblSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...")]
        public string Sensor
        {
            get
            {
                // A missing sensor shows as empty text, but a missing converter shows as null.
                if (this.SelectedSensor == null)
                {
                    return "";
                }

                // The sensor shows as its NameNew value.
                return this.SelectedSensor.NameNew;
            }
        }

        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...")]
        public String Converter
        {
            get
            {
                if (this.SelectedConverter == null)
                {
                    return null;
                }

                return this.SelectedConverter.NameNew;
            }
        }

        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get
            {
                // The list is not cached: each read asks the measurement view model again, so the
                // check below uses whatever list is current.
                return Profile.MeasurementViewModel.AvailableEvaluations;
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // Flags the evaluation as invalid when it is not in the measurement's current list,
            // including when it is null.
            if (!this.AvailableEvaluations.Contains(this.SelectedEvaluation))
            {
                // The message is localized from the lblSelectEvaluation key. PropertyInfos gets
                // the SelectedEvaluation property, taken from an expression, so the result names
                // the property at fault.
                return new CheckResult() { Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "DixonProfileModule"), PropertyInfos = { PropertyHelper.GetProperty<Evaluation>(() => this.SelectedEvaluation) } };
            }

            // Returning null means the check passed.
            return null;
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Input")]
        [Order(35)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get
            {
                return Profile.MeasurementViewModel.SelectedEvaluation;
            }
            set
            {
                // The value is stored without being checked against AvailableEvaluations. An
                // invalid choice is reported only by CheckSelectedEvaluation.
                Profile.MeasurementViewModel.SelectedEvaluation = value;
                this.RaisePropertyChanged("SelectedEvaluation");
            }
        }
        #endregion
    }
}
