/*
 * Base view model for the input group of a Speedy profile. Init points a value list view model at
 * this instance, filtered to the "Input" group. It then chains weak property-change handlers from
 * Profile to EditorDeviceContext to UpdateMS, which keep UpdateOfMSRequired in step with the
 * device. It also watches the basic view model so PointId can default to that model's Name.
 * RemoveAllHandler detaches the weak handlers and the visibility handler that Init and the profile
 * chain attach.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonUIInterface.AppHandling;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;


namespace SpeedyConverterModule.Profile
{
    [I18N("SpeedyConverterModule")]
    public abstract class AbstractSpeedyInputViewModel : AbstractSpeedyDAVViewModel
    {
        protected readonly ProfileConfigGroupNotification _sensorNotification;
        protected const string NOTIFICATION_ICON = "icoNeedsMaintenance";
        public AbstractSpeedyInputViewModel(AbstractSpeedyConfigProfile parent)
        {
            // The notification is created with the module name and empty text.
            _sensorNotification = new ProfileConfigGroupNotification("SpeedyConverterModule", "");

            // The "Profile" handler is only registered later in Init, so this assignment does not
            // reach Profile_PropertyChanged through it.
            this.Profile = parent;
        }

        protected SpeedyBasicViewModel BasicViewModel;
        private bool _basicViewModelNameHasChanged;
        private bool _hasChanges;
        private bool _hasChangesExt;
        private string _pointId;
        private string _sensorSerialNo;
        private string _getSensorIconName;

        protected abstract void InitChangeDetector();
        public abstract bool UpdateOfMSRequired { get; set; }
        public abstract float SystemCableLength { get; }

        protected void Init(AbstractSpeedyDAVViewModel feeder)
        {
            // The value list lists properties whose GroupAttribute is "Input", such as PointId
            // (order 10) and SensorSerialNo (order 30).
            ValueListViewModel = ((CommonDAVFramework.ViewModel.IValueListViewModel)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(CommonDAVFramework.ViewModel.IValueListViewModel)));
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "Input";

            // If feeder is any other type, the as cast leaves BasicViewModel null.
            BasicViewModel = feeder as SpeedyBasicViewModel;
            // Weak handlers react only to the named property, so other property changes on these
            // sources are ignored.
            PropertyChangedEventManager.AddHandler(BasicViewModel, BasicViewModel_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.AddHandler(this, Profile_PropertyChanged, "Profile");

            InitCommands();
            InitDefaults();
            // The first config group's UI visibility is what triggers the PointId default in
            // Ui_IsVisibleChanged.
            GetConfigGroups().FirstOrDefault().Ui.IsVisibleChanged += Ui_IsVisibleChanged;
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            // The handler ignores its arguments, so passing nulls copies the current CheckLevel to
            // the first group now rather than on the first change.
            ValueListViewModel_PropertyChanged(null, null);

            InitChangeDetector();
            // This is reset after InitChangeDetector, so the flag starts false even if a
            // HasChanges notification arrived during setup.
            BasicViewModelNameHasChanged = false;

            CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }

        /// <summary>
        /// This runs whenever the aggregator publishes DeveloperModeChangedEvent.
        /// </summary>
        private void OnDeveloperModeChanged(bool active)
        {
            DevModeActive = active;
        }

        protected override void RemoveAllHandler()
        {
            // Handlers come off from the innermost link of the chain to the outermost, mirroring
            // the order in which they were attached.
            PropertyChangedEventManager.RemoveHandler(Profile?.EditorDeviceContext, EditorDeviceContext_PropertyChanged, nameof(SpeedyDevice.UpdateMS));
            PropertyChangedEventManager.RemoveHandler(Profile, InitEditorDeviceContext_PropertyChanged, nameof(Profile.EditorDeviceContext));
            PropertyChangedEventManager.RemoveHandler(this, Profile_PropertyChanged, "Profile");
            PropertyChangedEventManager.RemoveHandler(BasicViewModel, BasicViewModel_PropertyChanged, "HasChanges");
            GetConfigGroups().FirstOrDefault().Ui.IsVisibleChanged -= Ui_IsVisibleChanged;
            PropertyChangedEventManager.RemoveHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
        }

        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Profile != null)
            {
                // This subscribes to context replacement and handles the current context
                // immediately, so a context that is already set is not missed.
                PropertyChangedEventManager.AddHandler(Profile, InitEditorDeviceContext_PropertyChanged, nameof(Profile.EditorDeviceContext));
                InitEditorDeviceContext_PropertyChanged(Profile, null);
            }
        }

        private void InitEditorDeviceContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Profile.EditorDeviceContext != null)
            {
                // Only UpdateMS changes on the context re-run the check below.
                PropertyChangedEventManager.AddHandler(Profile?.EditorDeviceContext, EditorDeviceContext_PropertyChanged, nameof(SpeedyDevice.UpdateMS));
                EditorDeviceContext_PropertyChanged(Profile.EditorDeviceContext, null);
            }
        }

        private void EditorDeviceContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With SpeedyDevice null this yields false, and with a device whose UpdateMS is true
            // it yields true.
            UpdateOfMSRequired = SpeedyDevice != null && SpeedyDevice.UpdateMS;
        }


        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var group = GetConfigGroups().FirstOrDefault();
            if (group != null)
            {
                // With no config groups, nothing is updated.
                group.CheckLevel = ValueListViewModel.CheckLevel;
            }
        }

        protected bool DevModeActive { get; set; }


        private void Ui_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This fires only when the group becomes visible, PointId is still empty, the basic
            // name has changed and this group has no changes of its own.
            if (e.Property.Name == "IsVisible" 
                && (bool)e.NewValue
                && string.IsNullOrEmpty(PointId)
                && BasicViewModelNameHasChanged
                && !HasChanges)
            {
                if (!string.IsNullOrEmpty(BasicViewModel?.Name))
                {
                    // The basic model's Name is copied into PointId once. Because PointId is then
                    // non-empty, later visibility changes leave it alone.
                    PointId = BasicViewModel?.Name;
                }
            }
        }

        private void BasicViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This is true only when both parts hold. For example, HasChanges true with Name ""
            // gives false.
            BasicViewModelNameHasChanged = BasicViewModel.HasChanges && !string.IsNullOrEmpty(BasicViewModel?.Name); 
        }


        /// <summary>
        /// This is a plain flag that raises no change notification, unlike HasChanges and
        /// HasChangesExt.
        /// </summary>
        public bool BasicViewModelNameHasChanged
        {
            get
            {
                return _basicViewModelNameHasChanged;
            }
            set
            {
                _basicViewModelNameHasChanged = value;
            }
        }

        /// <summary>
        /// Hat sich eine Variable dieser Gruppe geändert, die Online-Prüfungen benötigt
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                // The setter notifies even when the value is unchanged.
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// Hat sich eine Variable dieser Gruppe geändert, die keine Online-Prüfungen benötigt
        /// </summary>
        public bool HasChangesExt
        {
            get
            {
                return _hasChangesExt;
            }
            protected set
            {
                _hasChangesExt = value;
                RaisePropertyChanged(nameof(HasChangesExt));
            }
        }
        protected virtual void InitCommands()
        {
        }
        protected virtual void InitDefaults()
        {
        }
        public override string GroupNameId
        {
            get
            {
                // This resource key names the group in the UI.
                return "lblInput";
            }
        }

        public override List<CommonAdministrativeInterface.Reporting.ReportItem> GetReportItems(int hierarchie)
        {
            // DisplayName is used in both text positions, with "(Input)" as the suffix.
            return ReportItemCreator.GetReportItemList(this, DisplayName, "(Input)", DisplayName, 20, 100);
        }

        /// <summary>
        /// The base returns false, and subclasses may override it to recognise sensor cables from
        /// their labels.
        /// </summary>
        public virtual bool IsPR64XX(SubComponent<AbstractEZEddyCurrentSensor> sensorCable, string[] labels)
        {
            return false;
        }

        /// <summary>
        /// The base returns false, and subclasses may override it.
        /// </summary>
        public virtual bool IsSensor_Cable(SubComponent<AbstractEZEddyCurrentSensor> sensor)
        {
            return false;
        }

        /// <summary>
        /// The attributes place this property in the "Input" value list at order 10, with
        /// Cardinality(64, "ascii").
        /// </summary>
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [GroupAttribute("Input")]
        [Order(10)]
        [Cardinality(64, "ascii")]
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                _pointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }

        /// <summary>
        /// This property appears after PointId in the value list, with Cardinality(18, "ascii").
        /// </summary>
        [DisplayName("lblSerialnumber")]
        [Description("ttSerialnumber")]
        [GroupAttribute("Input")]
        [Order(30)]
        [Cardinality(18, "ascii")]
        public string SensorSerialNo
        {
            get
            {
                return _sensorSerialNo;
            }
            set
            {
                _sensorSerialNo = value;
                RaisePropertyChanged(nameof(SensorSerialNo));
            }
        }

        /// <summary>
        /// This is a settable icon name that notifies listeners on every assignment.
        /// </summary>
        public string GetSensorIconName
        {
            get
            {
                return _getSensorIconName;
            }
            set
            {
                _getSensorIconName = value;
                RaisePropertyChanged(nameof(GetSensorIconName));
            }
        }
    }
}
