/*
 * A wizard setup page for the static distance part. Its point id, sensor, converter and evaluation
 * properties are rendered from their attributes, and they read and write straight through to the
 * part's sensor input and measurement view models rather than keeping copies. Sensor and converter
 * are picked through a component selection dialog that the action-hook keys trigger. Choosing a
 * sensor resets the evaluation and adjusts the converter to the sensor's family. Construction
 * resolves services, wires the command and then applies the default sensor and converter,
 * overwriting the part's current selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.Dual.DistStat
{
    [CommonDAVFramework.Attributes.I18N("DixonProfileModule")]
	public class DistStatSingleChannelSetupViewModel : BindableBase, IWizardSubPage
    {
        #region Attribute
        /// <summary>
        /// Angeschlossene Parameter
        /// Diese Klasse enthält i.d.R. eine Instanz aller Subviewmodels.
        /// </summary>
        private DistStatSingleChannelPart _profile;
        /// <summary>
        /// Danach kann man bequem alle Parameter für Ihren Wizard zeigen.
        /// </summary>
        public DistStatSingleChannelPart Profile { get { return _profile; } }

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        protected IComponentSelectionService _componentSelectionService;
        protected IDatabase _componentDatabase;
        #endregion

        #region Konstruktor
        /// <summary>
        /// _profile must be assigned before SetPreselection, since every setter writes through
        /// Profile, and InitDependencies must run first because preselection reads
        /// _componentDatabase.
        /// </summary>
        public DistStatSingleChannelSetupViewModel(DistStatSingleChannelPart profile)
        {
            InitDependencies();
            _profile = profile;
            InitCommands();
            SetPreselection();
        }

        protected void InitCommands()
        {
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }
        #endregion

        #region Button Click

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        /// <summary>
        /// Was passiert, wenn man auf den Sensor- oder Konverter-Button klickt
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                SelectSensor();
            }
            if (actionHookEvent.ActionKey == "converterBtn")
            {
                SelectConverter();
            }
        }
        #endregion

        #region Sensor Button

        /// <summary>
        /// The filter passed to the sensor dialog; it accepts eddy current, inductive and LVDT
        /// sensors.
        /// </summary>
        protected Func<CommonDeviceInterfaces.ComponentsDatabase.SensorComponent, bool> SensorFilter
        {

            get
            {
                return x => x is EddyCurrentSensor || x is InductiveSensor
                 || x is LVDTSensor;
            }

        }
        public void SelectSensor()
        {
            // A null result from the dialog, such as after a cancel, keeps the current sensor.
            SensorComponent sel = _componentSelectionService.ShowSelectionDialog(SelectedSensor, SensorFilter);
            if (sel != null)
            {
                SelectedSensor = sel;
            }
        }

        public SensorComponent SelectedSensor
        {
            get
            {
                return Profile.SensorInput.SelectedSensor;
            }

            // After storing the sensor, the evaluation is reset to the first one available for it,
            // or null if there is none. Then a converter of the matching family is ensured, and
            // the derived Sensor and Converter display strings are refreshed.
            set
            {
                Profile.SensorInput.SelectedSensor = value;
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
                RaisePropertyChanged("AvailableEvaluations");
                RaisePropertyChanged("SelectedEvaluation");

                // The three type checks are independent; a sensor matching none of them leaves the
                // converter untouched.
                if ((object)SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.EddyCurrentSensor)
                {
                    UpdateConverter<ConverterComponent>();
                }
                if ((object)SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.InductiveSensor)
                {
                    UpdateConverter<ICONConverter>("A6500-LC 2/18V");
                }
                if ((object)SelectedSensor is CommonDeviceInterface.ComponentsDatabase.LVDTSensor)
                {
                    UpdateConverter<ICONConverter>("A6500-LC 2/18V");
                }
                RaisePropertyChanged("SelectedSensor");
                RaisePropertyChanged("Sensor");
                RaisePropertyChanged("Converter");

            }
        }      
        #endregion

        #region Converter Button
        /// <summary>
        /// The dialog type follows the sensor family. If the current converter is of another type,
        /// the "as" cast passes null as the preselection, and an unmatched sensor leaves sel null
        /// so nothing changes.
        /// </summary>
        public void SelectConverter()
        {
            AbstractConverterComponent sel = null;
            //CON 01x
            if ((object)SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.EddyCurrentSensor)
            {
                sel = _componentSelectionService.ShowSelectionDialog((SelectedConverter as ConverterComponent), null);
            }
            //Inductive Di09xx 002
            if ((object)SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.InductiveSensor)
            {
                sel = _componentSelectionService.ShowSelectionDialog((SelectedConverter as ICONConverter), null);
            }
            //LVDT DT100
            if ((object)SelectedSensor is CommonDeviceInterface.ComponentsDatabase.LVDTSensor)
            {
                sel = _componentSelectionService.ShowSelectionDialog((SelectedConverter as ICONConverter), null);
            }
            if (sel != null)
            {
                SelectedConverter = sel;
            }
        }

        public AbstractConverterComponent SelectedConverter
        {
            get { return Profile.SensorInput.SelectedConverter; }
            set
            {
                Profile.SensorInput.SelectedConverter = value;
                RaisePropertyChanged("SelectedConverter");
                RaisePropertyChanged("Converter");
            }
        }

        /// <summary>
        /// Behält den bisher ausgewählten Konverter, wenn er zum Konvertertyp passt,
        /// sonst wird der Default-Konverter des Typs gesetzt.
        /// </summary>
        protected virtual void UpdateConverter<Tconv>(string defaultConvName = "CON 011 -2/-18V")
            where Tconv : AbstractConverterComponent
        {
            if (_componentDatabase != null)
            {
                if (SelectedConverter == null || _componentDatabase.GetComponent<Tconv>(c => c.ID == SelectedConverter.ID).FirstOrDefault() == null)
                {
                    AbstractConverterComponent conv = _componentDatabase.DefaultComponent.DefaultConverter;
                    if (typeof (Tconv).IsAssignableFrom(typeof (ICONConverter)))
                    {
                        conv = _componentDatabase.DefaultComponent.DefaultICONConverterStatic;
                    }
                    SelectedConverter = conv;
                }
            }
        }
        #endregion

        #region Dependency Injection

        /// <summary>
        /// Any failure to resolve a service is swallowed and leaves that field null.
        /// </summary>
        protected virtual void InitDependencies()
        {
            try
            {
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch
            {
            }
        }
        /// <summary>
        /// The sensor setter may already choose a converter, but the converter is then overwritten
        /// with DefaultConverter.
        /// </summary>
        protected void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }
        #endregion

        #region IWizardSubPage Members

        public bool NextIsActive
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Setzt die Default-Grenzwerte der digitalen Ausgänge
        /// </summary>
        public void Apply()
        {
            Profile.DigitalOutputViewModel.SetDefaultLimits();
        }
        
        private object _content;
        /// <summary>
        /// The view is created on first access and then cached, so every later call returns the
        /// same instance bound to this view model.
        /// </summary>
        public object Content
        {
            get
            {
                if (_content == null)
                    _content = new DistStatSingleChannelSetupView() { DataContext = this };
                return _content;
            }
        }
        #endregion

        #region Eingabefelder-Properties
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(10)]
        public string PointId
        {
            get
            {
                return Profile.SensorInput.PointId;
            }
            set
            {
                Profile.SensorInput.PointId = value;
                RaisePropertyChanged("PointId");
            }
        }


        [DisplayName("lblSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        public string Sensor
        {
            get
            {
                // An unset sensor shows an empty string, while an unset converter returns null.
                return SelectedSensor == null ? "" : SelectedSensor.NameNew;
            }
        }

        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        public string Converter
        {
            get
            {
                return SelectedConverter==null?null: SelectedConverter.NameNew;
            }
        }
        #endregion

        #region Measurement-Properties

        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get
            {
                return Profile.MeasurementViewModel.AvailableEvaluations;
            }
        }
        /// <summary>
        /// Fehlermeldungen müssen entweder im ViewModel angezeigt werden oder hier.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "DixonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };
            }
            return null;
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Input")]
        [Order(40)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get
            {
                return Profile.MeasurementViewModel.SelectedEvaluation;
            }
            // Writes through to the measurement view model, which holds the actual selection.
            set
            {
                Profile.MeasurementViewModel.SelectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
            }
        }
        #endregion
    }
}
