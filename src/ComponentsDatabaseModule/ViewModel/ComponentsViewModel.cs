/*
 * Shows the components held in an IDatabase service for one chosen kind (sensor, converter, Ex
 * protection or material), keeps a current selection, adds new components through a wizard and
 * deletes components that are not read-only. OnSelectionChange is the central step: choosing a
 * kind, a database change event or a rollback each call it to refill ComponentsDatabase, reset the
 * selection and set the warning key that WarningLabel resolves. Init must resolve the services and
 * build the commands before that step runs, because it reads the database and the selection setter
 * uses the remove command.
 */
namespace ComponentsDatabaseModule.ViewModel
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using System.Linq;
    using System.Windows.Input;
    using CommonDeviceInterfaces;
    using CommonDeviceInterfaces.ComponentsDatabase;
    using CommonDeviceInterface.ComponentsDatabase;
    using CommonServiceLocator;
    using CommonUIInterfaces.I18n;
    using CommonUIInterface.Wizard;
    using log4net;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Events;
    using System.Windows;

    /// <summary>
    /// Bindable view model whose ComponentsDatabase list mirrors the stored components of the kind
    /// in ComponentTypeSelected.
    /// </summary>
    public class ComponentsViewModel : BindableBase
    {
        #region Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IDatabase database;
        private Ii18nManager _i18nManager;
        private string _warningLabelKey;
        private BaseComponent _selectedItem;
        /// <summary>
        /// Starts as SENSOR, so the first load lists sensors and shows the sensor warning.
        /// </summary>
        private ComponentTypesSelect _componentTypeSelected = ComponentTypesSelect.SENSOR;
        private ObservableCollection<ComponentTypesSelect> _componentTypes = new ObservableCollection<ComponentTypesSelect>();
        private ObservableCollection<BaseComponent> _componentsDatabase = new ObservableCollection<BaseComponent>();
        private ICommand _removeComponent;
        private ICommand _addComponentCommand;

        #endregion Fields


        #region Constructor

        public ComponentsViewModel()
        {
            Init();
        }

        #endregion Constructor

        #region Init

        /// <summary>
        /// The order matters: the database is resolved before OnSelectionChange queries it, and
        /// RemoveComponent is created before any SelectedItem assignment casts it to
        /// DelegateCommand. Any exception is caught and dropped, so every step after the failing
        /// one is skipped.
        /// </summary>
        private void Init()
        {
            try
            {
                database = ServiceLocator.Current.GetInstance<IDatabase>();
                // A weak handler keeps the view model from being held alive by the database; the
                // event name string must match the event declared on IDatabase.
                WeakEventManager<IDatabase, EventArgs>.AddHandler(database, "OnDatabaseChanged", Database_OnDatabaseChanged);

                _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

                ComponentTypes.Add(ComponentTypesSelect.SENSOR);
                ComponentTypes.Add(ComponentTypesSelect.CONVERTER);
                ComponentTypes.Add(ComponentTypesSelect.EXPROTECTION);
                ComponentTypes.Add(ComponentTypesSelect.MATERIAL);
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                // A culture change re-raises WarningLabel so the bound text is looked up again in
                // the new language.
                eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);

                AddComponentCommand = new DelegateCommand(Add_Component);
                // Remove is enabled only for a selected component that is not read-only; the
                // SelectedItem setter re-evaluates this.
                RemoveComponent = new DelegateCommand(Remove_Component, () => SelectedItem != null && !SelectedItem.IsReadOnly);
                OnSelectionChange();
                // OnSelectionChange has just selected the first item; this clears it, so the view
                // opens with nothing selected and Remove disabled.
                SelectedItem = null;
            }
            catch (Exception)
            {
            }
        }

        #endregion Init

        #region Events

        private void OnCurrentCultureChanged(string culture)
        {
            RaisePropertyChanged(nameof(WarningLabel));
        }

        /// <summary>
        /// Any database change reloads the list for the current kind and moves the selection to its
        /// first item.
        /// </summary>
        private void Database_OnDatabaseChanged(object sender, EventArgs e)
        {
            OnSelectionChange();
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Empty key gives an empty string; otherwise the key is read from the
        /// "SharedDictionaries_Gobal" dictionary, and a value that is not a string comes back as
        /// null.
        /// </summary>
        public string WarningLabel
        {
            get
            {
                if (!String.IsNullOrEmpty(_warningLabelKey))
                    return _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_warningLabelKey] as string;
                else
                    return "";
            }
        }

        public BaseComponent SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                // Raising CanExecuteChanged right after the change keeps the Remove button in step
                // with the new selection.
                RaisePropertyChanged(nameof(SelectedItem));
                ((DelegateCommand)RemoveComponent).RaiseCanExecuteChanged();
            }
        }

        public ComponentTypesSelect ComponentTypeSelected
        {
            get
            {
                return _componentTypeSelected;
            }
            set
            {
                _componentTypeSelected = value;
                RaisePropertyChanged(nameof(ComponentTypeSelected));
                OnSelectionChange();
            }
        }

        public ObservableCollection<ComponentTypesSelect> ComponentTypes
        {
            get
            {
                return _componentTypes;
            }
            set
            {
                _componentTypes = value;
                RaisePropertyChanged(nameof(ComponentTypes));
            }
        }

        /// <summary>
        /// Rebuilds the list from a type test, so subclasses of the tested type are included. Only
        /// SENSOR and MATERIAL set a warning key; for CONVERTER the key stays "", so WarningLabel
        /// returns "".
        /// </summary>
        private void OnSelectionChange()
        {
            ComponentsDatabase.Clear();
            IEnumerable<BaseComponent> componentsOfType = null;
            _warningLabelKey = "";
            switch (ComponentTypeSelected)
            {
                case ComponentTypesSelect.SENSOR:
                    componentsOfType = database.GetComponent<BaseComponent>(x => x is SensorComponent);
                    _warningLabelKey = "msgOnlyForATG";
                    break;
                case ComponentTypesSelect.CONVERTER:
                    componentsOfType = database.GetComponent<BaseComponent>(x => x is AbstractConverterComponent);
                    break;
                case ComponentTypesSelect.EXPROTECTION:
                    componentsOfType = database.GetComponent<BaseComponent>(x => x is ExProtectionComponent);
                    break;
                case ComponentTypesSelect.MATERIAL:
                    componentsOfType = database.GetComponent<BaseComponent>(x => x is MaterialComponent);
                    _warningLabelKey = "msgOnlyForEZ1000";
                    break;
            }

            foreach (var comp in componentsOfType)
            {
                ComponentsDatabase.Add(comp);
            }
            RaisePropertyChanged(nameof(WarningLabel));
            // Selects the first loaded component, or null when the kind has none.
            SelectedItem = ComponentsDatabase.FirstOrDefault();
        }

        public ObservableCollection<BaseComponent> ComponentsDatabase
        {
            get
            {
                return _componentsDatabase;
            }
        }

        private void Add_Component()
        {
            // The wizard opens at the type step preset to the current kind; a null result adds
            // nothing.
            var newComponent = ServiceLocator.Current.GetInstance<IWizardProvider>().ShowWizard<CommonDeviceInterfaces.ComponentsDatabase.BaseComponent>(new CreateNewComponentWizzard.SelectComponentTypeStep(ComponentTypeSelected), null, null);

            if (newComponent != null)
            {
                ComponentsDatabase.Add(newComponent);
                SelectedItem = newComponent;
                // The new item is shown and selected before it is written to the database.
                database.Update(new List<BaseComponent>() { newComponent }, true);
            }

        }

        public ICommand RemoveComponent
        {
            get
            {
                return _removeComponent;
            }
            set
            {
                _removeComponent = value;
                RaisePropertyChanged(nameof(RemoveComponent));
            }
        }

        /// <summary>
        /// Deletes from the database first, then from the list; the selection moves to the last
        /// remaining item, or null when the list is empty. The read-only check repeats the
        /// command's enable rule.
        /// </summary>
        private void Remove_Component()
        {
            if (!SelectedItem.IsReadOnly)
            {
                database.Delete(new List<BaseComponent>() { SelectedItem });
                ComponentsDatabase.Remove(SelectedItem);
                SelectedItem = ComponentsDatabase.LastOrDefault();
            }
        }

        public ICommand AddComponentCommand
        {
            get
            {
                return _addComponentCommand;
            }
            set
            {
                _addComponentCommand = value;
                RaisePropertyChanged(nameof(AddComponentCommand));
            }
        }

        /// <summary>
        /// Returns the chosen file path, or null when the dialog is not confirmed. An empty or null
        /// folder starts the dialog in the application base directory.
        /// </summary>
        private string GetFilePath(string defaultExt, string filter, string initialFolder = null)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = defaultExt; // Default file extension
            openFileDialog.Filter = filter; // Filter files by extension

            //set the initial folder
            openFileDialog.InitialDirectory = string.IsNullOrEmpty(initialFolder)
                ? AppDomain.CurrentDomain.BaseDirectory
                : Path.HasExtension(initialFolder)
                    ? Path.GetFileNameWithoutExtension(Path.GetFullPath(initialFolder))
                    : Path.GetFullPath(initialFolder);

            var result = openFileDialog.ShowDialog();

            // Process open file dialog box results
            if (!result.Value)
                return null;

            return openFileDialog.FileName;
        }


        /// <summary>
        /// Tries newName, then newName_1, newName_2 and so on. With "Sensor" and "Sensor_1" taken:
        /// i=0 tests "Sensor", i=1 tests "Sensor_1", i=2 tests "Sensor_2", which is free and
        /// returned.
        /// </summary>
        private string GetNextDefaultName(List<BaseComponent> database, string newName)
        {
            int i = 0;
            string helpName = newName;
            do
            {
                if (i > 0)
                    helpName = newName + "_" + i;
                i++;

            } while (!isUniqueName(database, helpName));

            return helpName;
        }

        private bool isUniqueName(List<BaseComponent> database, string name)
        {
            // Exact, case-sensitive match on Name.
            if (database.Any(x => x.Name.Equals(name))) return false;

            return true;
        }

        #endregion Properties

        #region Command / Method

        public void CommitAllChanges()
        {
            // Hands the pending additions and deletions to the database for commit.
            database.Commit();
        }

        public void RollBackAllChanges()
        {
            database.Rollback();
            // After the rollback the list is reloaded so it matches the restored database
            // contents.
            OnSelectionChange();
        }

        /// <summary>
        /// Returns the same fixed pattern string every time, independent of any state.
        /// </summary>
        public string SensorGroupFilter
        {
            get
            {
                return "^ComponentName$|";
            }
        }

        #endregion Command MEthods
    }
}
