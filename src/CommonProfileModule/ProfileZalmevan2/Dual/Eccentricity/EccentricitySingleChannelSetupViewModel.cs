using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Policy;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonDAVFramework.Attributes;
using System.ComponentModel;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using CommonProfileModule.Profile.Dual.Eccentricity;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity
{
    /// <summary>
    /// Wizard page pour l'excentricités
    /// </summary>
    [I18N("CommonProfileModule")]
    public class EccentricitySingleChannelSetupViewModel : BindableBase, IWizardSubPage
    {
        private EccentricitySingleChannelPart _profile;

        public EccentricitySingleChannelPart Profile
        {
            get { return _profile; }
        }

        /// <summary>
        /// Constructeur de classe 
        /// Définit Profile 
        /// </summary>
        /// <param name="profile"> Partie de profil qui détient les sous-profils  des paramètres de configuration</param>
        public EccentricitySingleChannelSetupViewModel(EccentricitySingleChannelPart profile)
        {
            // Dependencies must be resolved, and the profile assigned, before SetPreselection,
            // because preselection reads _componentDatabase and writes through
            // Profile.SensorInput.
            InitDependencies();
            _profile = profile;
            InitCommands();
            
            // The defaults go through the property setters, so they are stored in the profile and
            // change notifications are raised.
            SetPreselection();
        }

        /// <summary>
        /// Cette méthode InitCommands.
        /// Un délégué de commande représente la méthode qui sera appelée lorsque la commande est invoquée.
        /// </summary>
        protected void InitCommands()
        {
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect);
        }

        /// <summary>
        /// Il s'agit d'importante propriété avec un détenteur et un setter de type DelegateCommand<ActionHookEvent>.
        /// </summary>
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
        /// Cette méthode teste selon le nom de l'actionHanler si l'utilisateur utilise la liaison du capteur ou du convertisseur. S'il existe un composant pour les données des capteurs, il est assigné et reconnu par la méthode NotifyPropertyChanged. Il en va de même pour le convertisseur.
        /// Le jeu de propriétés suivant le même modèle, mais fonctionne avec l'évaluation.
        /// </summary>
        /// <param name="actionHookEvent"></param>
        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // These keys must match the ActionHook keys on Sensor and Converter; any other key
            // does nothing.
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                SelectSensor();
            }
            if (actionHookEvent.ActionKey == "converterBtn")
            {
                SelectConverter();
            }
        }

        protected Func<SensorComponent, bool> SensorFilter
        {
            // Only eddy current sensors are offered in the sensor selection dialog.
            get { return x => x is EddyCurrentSensor; }
        }

        /// <summary>
        /// Cette méthode permet de faire apparaître la fenêtre du schéma de sélection avec le composant utilisé par le moment. Il s'agit de la SelectedSensor.
        /// S'il existe une nouvelle sélection pour le capteur, le nouveau capteur sera assigné à la vue. 
        /// </summary>
        public void SelectSensor()
        {
            var result = _componentSelectionService.ShowSelectionDialog(SelectedSensor, SensorFilter);
            // A null result leaves the current sensor unchanged.
            if (result != null)
            {
                SelectedSensor = result;
            }
        }

        /// <summary>
        /// Retourne le capteur sélectionné, changements d'attributs de valeur d'OnPropertyChanged de la vue, dans ce cas la valeur que nous déterminons comme nouveau capteur. Tous les autres détenteurs et setters font directement référence au nouvel attribut. De cette façon, chaque nouvelle sélection de composant sera identifiée et la page sera toujours à jour. Des règles de liaison sont également exportées à partir des capteurs sélectionnés. L'attribut SelectedSensor est mis à jour par la méthode RaisePropertyChanged.
        /// </summary>
        public SensorComponent SelectedSensor
        {
            // The selection lives in the profile, not in this view model, so it persists as long
            // as the profile does.
            get { return Profile.SensorInput.SelectedSensor; }
            set
            {
                Profile.SensorInput.SelectedSensor = value;
                RaisePropertyChanged("SelectedSensor");
                // Sensor is derived from SelectedSensor, so its display text must be refreshed
                // too.
                RaisePropertyChanged("Sensor");
            }
        }

        public void SelectConverter()
        {
            // Converters are offered without a filter, unlike sensors.
            var result = _componentSelectionService.ShowSelectionDialog(SelectedConverter);
            if (result != null)
            {
                SelectedConverter = result;
            }
        }

        public AbstractConverterComponent SelectedConverter
        {
            get { return Profile.SensorInput.SelectedConverter; }
            set
            {
                Profile.SensorInput.SelectedConverter = value;
                RaisePropertyChanged("SelectedConverter");
                // Converter is derived from SelectedConverter, so its display text must be
                // refreshed too.
                RaisePropertyChanged("Converter");
            }
        }

        /// <summary>
        /// Cette méthode retourne le sélecteur de composants et la base de données. Si une erreur survient elle continue.
        /// </summary>
        protected virtual void InitDependencies()
        {
            // Any resolution failure is swallowed, and the two fields then stay at whatever they
            // held before, which is null on first construction.
            try
            {
                _componentSelectionService = ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch
            {
                // ok so far
            }
        }

        /// <summary>
        /// Avec la méthode SetPreselection on détermine laquelle des bases de données récupérées par la méthode InitDependencies définit comme sélecteur correspondant indiqué.
        /// </summary>
        protected void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        /// <summary>
        /// NextIsActive retourne toujours une valeur de vrai et ne peut pas être définit par l'utilisateur, mais celui programme.
        /// </summary>
        public bool NextIsActive { get { return true; } }

        /// <summary>
        /// Avec la méthode Apply nous vérifions si la propriété MeasuringEnd dans la vue MeasurementViewModel est active. S'il y est nous assignons la valeur 200.
        /// Avec la méthode SetDefaultLimits on détermine dans quel mode les magasins analogiques seront activés.
        /// </summary>
        public void Apply()
        {
            // MeasuringEnd is forced to 200 only for peak-peak; for other evaluations it keeps its
            // current value.
            if (Profile.MeasurementViewModel.IsPeakPeakActive)
            {
                Profile.MeasurementViewModel.MeasuringEnd = 200;
            }
            Profile.DigitalOutputViewModel.SetDefaultLimits();
        }

        /// <summary>
        /// content retourne un nouvel EccentricitySingleChannelSetupView qui possède les ses propres composant.
        /// </summary>
        public object Content
        {
            get
            {
                // The view is built once and reused, and it is bound to this view model.
                if (_content == null)
                {
                    _content = new EccentricitySingleChannelSetupView {DataContext = this};
                }
                return _content;
            }
        }

        /// <summary>
        /// Classe pour entré l'identification des points de mesure qui se trouve dans le SensorInputStaticViewModel.
        /// </summary>
        [System.ComponentModel.DisplayName("lblPointId")]
        [System.ComponentModel.Description("ttPointId")]
        [CommonDAVFramework.Attributes.Cardinality(sizeof(byte)*8, "ascii")]
        [CommonDAVFramework.Attributes.Group("Input")]
        [CommonDAVFramework.Attributes.Order(10)]
        public string PointId
        {
            // The Cardinality attribute gives sizeof(byte)*8, which is 8, with "ascii"; the getter
            // and setter themselves do not limit the value.
            get { return _profile.SensorInput.PointId; }
            set
            {
                _profile.SensorInput.PointId = value;
                RaisePropertyChanged("PointId");
            }
        }

        /// <summary>
        /// Classe qui définit où le capteur sélectionné sera affiché.
        /// </summary>
        [DisplayName("lblSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        public string Sensor
        {
            // When no sensor is selected this returns an empty string, while Converter returns
            // null in the same case.
            get { return (SelectedSensor == null) ? "" : SelectedSensor.NameNew; }
        }

        /// <summary>
        /// Classe qui définit où le convertisseur sélectionné sera affiché.
        /// </summary>
        [DisplayName("lblConverter")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        public string Converter
        {
            get { return (SelectedConverter == null) ? null : SelectedConverter.NameNew; }
        }

        /// <summary>
        /// Retourne la propriété AvailableEvaluations qui contient l'accès à l'évaluation.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            // This reads the measurement view model each time, so it always reflects its current
            // list.
            get { return Profile.MeasurementViewModel.AvailableEvaluations; }
        }

        /// <summary>
        /// La méthode CheckSelectedEvaluation permet de vérifier que l'évaluation sélectionnée existe dans la liste et donc que la propriété fonctionne correctement. Sinon, le message est affiché et l'utilisateur a la possibilité de revenir à la sélection des options.
        /// Il est ignoré en utilisant la syntaxe SuppressMessageAttribute
        /// </summary>
        /// <returns></returns>
        [CrossCheckMethod]
        [SuppressMessage("ReSharper", "ConvertToLambdaExpression")]
        public CheckResult CheckSelectedEvaluation()
        {
            // A null result means the check passed. If nothing is selected, the check fails unless
            // the list itself contains null.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "CommonProfileModule"),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SelectedEvaluation) }
                };
            }
            return null;
        }

        /// <summary>
        /// Sélection d'un évaluation pour l'objectif poursuivit.
        /// </summary>
        [System.ComponentModel.DisplayName("lblEvaluation")]
        [System.ComponentModel.Description("ttEvaluation")]
        [CommonDAVFramework.Attributes.Group("Input")]
        [CommonDAVFramework.Attributes.Order(35)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return Profile.MeasurementViewModel.SelectedEvaluation; }
            set
            {
                // The value is written straight into the measurement view model of the profile.
                Profile.MeasurementViewModel.SelectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        protected IComponentSelectionService _componentSelectionService;
        protected IDatabase _componentDatabase;

        private object _content;

    }
}
