/*
 * Lets the user pick a concrete sensor type. The constructor scans this assembly and every
 * assembly it references for non-abstract SensorComponent types and leaves out five listed types.
 * It creates one instance of each type found and selects the first. Selecting a type also looks up
 * a matching description from all AbstractComponentDescription instances the service locator
 * supplies. NextPage passes the selected instance itself to FillInComponentStep, which then edits
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using ComponentsDatabaseModule.CreateNewComponentWizzard.InfoTexte;
using Prism.Mvvm;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    public class SelectSensorTypeStep : AbstractWizardPage
    {
        private IEnumerable<AbstractComponentDescription> _allComponentDescription;
        private List<SensorComponent> _allSensorTypes;
        private SensorComponent _selectedSensorType;
        private AbstractComponentDescription _componentDescription;

        /// <summary>
        /// Fetched from the service locator on first access, which happens in the constructor
        /// through SelectedSensorType, and reused for every later selection.
        /// </summary>
        protected IEnumerable<AbstractComponentDescription> AllComponentDescription
        {
            get
            {
                if (_allComponentDescription == null)
                {
                    _allComponentDescription = ServiceLocator.Current.GetAllInstances<AbstractComponentDescription>();
                }

                return _allComponentDescription;
            }
        }

        public List<SensorComponent> AllSensorTypes
        {
            get { return _allSensorTypes; }
            set
            {
                _allSensorTypes = value;
                RaisePropertyChanged("AllSensorTypes");
            }
        }

        public SensorComponent SelectedSensorType
        {
            get { return _selectedSensorType; }
            set
            {
                _selectedSensorType = value;
                // The first description whose BelongsTo accepts the value wins, so the order of
                // the located instances decides when several match. With no match,
                // ComponentDescription becomes null.
                ComponentDescription = AllComponentDescription.FirstOrDefault(x => x.BelongsTo(value));
                RaisePropertyChanged("SelectedSensorType");
            }
        }

        public AbstractComponentDescription ComponentDescription
        {
            get { return _componentDescription; }
            private set
            {
                _componentDescription = value;
                RaisePropertyChanged("ComponentDescription");
            }
        }

        public SelectSensorTypeStep() : base("ComponentsDatabaseModule", "lblSelectSensorType")
        {
            HasNext = true;
            NextIsActive = true;

            AllSensorTypes = new List<SensorComponent>();

            // These types are SensorComponent types that never appear in the list, even though the
            // scan would otherwise find them.
            var forbiddenToCreate = new List<Type>
            {
                typeof(IvpSensor),
                typeof(EZ1000Sensor),
                typeof(ChameleonSensor5mm),
                typeof(BentlyEddyCurrentSensor),
                typeof(KistlerVoltageInputComponent)
            };

            // Lade Sensoren über Assembly.Load und Interface „SensorComponent“
            foreach (var entry in Assembly.GetExecutingAssembly().GetReferencedAssemblies().Append(Assembly.GetExecutingAssembly().GetName()))
            {
                // This assembly and the ones it references are scanned. Each matching type needs a
                // public parameterless constructor, or Activator.CreateInstance throws.
                var assembly = Assembly.Load(entry.ToString());
                // Each accepted type is instantiated right away, so the list holds ready component
                // objects in the order of the scanned assemblies and their types.
                AllSensorTypes.AddRange(assembly.GetTypes()
                    .Where(x => !x.IsAbstract && (typeof(SensorComponent).IsAssignableFrom(x)
                                                  && !forbiddenToCreate.Contains(x)))
                    .Select(x => (SensorComponent) Activator.CreateInstance(x)));
            }

            // Requires at least one sensor type, because First throws on an empty list. Setting
            // this here also loads ComponentDescription for the starting selection.
            SelectedSensorType = AllSensorTypes.First();
        }

        protected override object CreateContent()
        {
            return new SelectSensorTypeStepView {DataContext = this};
        }

        public override IWizardPage NextPage()
        {
            // The instance shown in the list is handed on, not a new one.
            return new FillInComponentStep(SelectedSensorType);
        }
    }
}
